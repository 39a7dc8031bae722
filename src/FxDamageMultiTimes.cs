/*
 * Damage effect that fires onDelay several times, once for each entry in delayActionTimeArray.
 * Each entry is measured in scaled seconds from spawn. The spawn places the effect by DamageMode
 * as FxDamage does and builds fresh per-entry timers. OnUpdate replaces the base version: it
 * counts the lifetime down and ticks every pending timer while life remains.
 */
using UnityEngine;

public class FxDamageMultiTimes : FxBase
{
    public float[] delayActionTimeArray;  // 注：不是匹配帧序列
    protected float[] delayActionTimerArray;
    protected bool[] delayActionIsExcutedArray;


    public override void OnSpawn(params object[] param)
    {
        lifeTimer = lifeTime;

        //parent all ，scale=1  position=0 rotation=0
        MyTools.AddChild_ClearPosRot(this.transform, Singleton<FxManager>.Get().fxRoot);

        // The arrays are only built when delayAction is set, and OnUpdate reads them only then.
        if (delayAction)
        {

            delayActionTimer = delayActionTime;
            // The timers are copied from the array, so the serialized values stay intact and each
            // spawn restarts from them.
            delayActionTimerArray = new float[delayActionTimeArray.Length];
            for (int i = 0; i < delayActionTimerArray.Length; i++)
            {
                delayActionTimerArray[i] = delayActionTimeArray[i];
            }

            delayActionIsExcutedArray = new bool[delayActionTimeArray.Length];
        }


        //本类核心逻辑（in spawn）
        DamageMode mode = (DamageMode)param[0];
        switch (mode)
        {
            case DamageMode.DamageMode_FollowCamera:
                {
                    transform.position = (Vector3)param[1];
                    transform.rotation = Quaternion.LookRotation((Vector3)param[2]);
                    transform.eulerAngles += Vector3.right * 90;  // 由于这个爆炸特效给的是平着放的，所以要加上这一行，让它能面向摄像机
                    break;
                }
            case DamageMode.DamageMode_Translation:
                {
                    Vector3 v = (Vector3)param[1];
                    transform.position = new Vector3(v.x, 0, v.z);
                    transform.eulerAngles = Camera.main.transform.position.z > 0 ? Vector3.down * 180: Vector3.zero;
                    break;
                }
            case DamageMode.DamageMode_Still:
                {
                    break;
                }
            default: break;
        }

        OnSpawn();
    }

    // Update is called once per frame
    protected override void OnUpdate()
    {
        // There is no -1 check here, so a lifeTime of -1 or 0 hides on the first update.
        if (lifeTimer <= 0)
        {
            OnHide();
        }
        else
        {
            lifeTimer -= Time.deltaTime;

            if (delayAction)
            {
                // The timers advance only while lifeTimer is positive, so entries beyond lifeTime
                // never fire. Entries 0.2, 0.5 and 0.9 with lifeTime 0.6 fire only the first two.
                for (int i = 0; i < delayActionTimeArray.Length; i++)
                {
                    if (!delayActionIsExcutedArray[i])
                    {
                        delayActionTimerArray[i] -= Time.deltaTime;
                        if (delayActionTimerArray[i] <= 0)
                        {
                            delayActionIsExcutedArray[i] = true;
                            // Each entry fires once per spawn. If several entries reach zero in
                            // the same frame, each one invokes onDelay.
                            onDelay?.Invoke();
                        }
                    }
                }
            }


        }
    }
}
