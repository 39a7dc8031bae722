/*
 * Damage effect whose spawn takes a DamageMode first and places the effect by that mode. It
 * reparents under fxRoot, restarts the delay action, positions and orients itself by mode, then
 * re-enables emission through the parameterless OnSpawn. Lifetime and callbacks run through the
 * inherited OnUpdate.
 */
using UnityEngine;

/// <summary>
/// Placement rule for damage effects. FxDamage and FxDamageMultiTimes read it, and each DamageData
/// stores one.
/// </summary>
public enum DamageMode
{
    DamageMode_FollowCamera,
    DamageMode_Translation,
    DamageMode_Still
}

public class FxDamage : FxBase
{
    /// <summary>
    /// Replaces the base spawn: param[0] is a DamageMode, not a position, and loop timers are not
    /// reset.
    /// </summary>
    public override void OnSpawn(params object[] param)
    {
        isHiding = false;
        lifeTimer = lifeTime;

        //parent all ，scale=1  position=0 rotation=0
        MyTools.AddChild_ClearPosRot(this.transform, Singleton<FxManager>.Get().fxRoot);

        //本类结构特定表现（in spawn）
        if (delayAction)
        {
            delayActionTimer = delayActionTime;
            delayActionIsExcuted = false;
        }

        DamageMode mode = (DamageMode)param[0];
        switch (mode)
        {
            case DamageMode.DamageMode_FollowCamera:
                {
                    // FollowCamera mode reads param[1] as the position and param[2] as the facing
                    // direction, both boxed Vector3.
                    transform.position = (Vector3)param[1];
                    transform.rotation = Quaternion.LookRotation((Vector3)param[2]);
                    transform.eulerAngles += Vector3.right * 90;  // 由于这个爆炸特效给的是平着放的，所以要加上这一行，让它能面向摄像机
                    break;
                }
            case DamageMode.DamageMode_Translation:
                {
                    Vector3 v = (Vector3)param[1];
                    // Translation mode keeps only x and z of param[1], which drops the effect to y
                    // = 0. The effect turns half a turn about y when the main camera sits at
                    // positive z.
                    transform.position = new Vector3(v.x, 0, v.z);
                    transform.eulerAngles = Camera.main.transform.position.z > 0 ?  Vector3.down * 180 : Vector3.zero;
                    break;
                }
                // Still mode does no placement, so the effect keeps whatever transform the
                // reparenting left.
                case DamageMode.DamageMode_Still:
                {
                    break;
                }
            default: break;
        }

        OnSpawn();
    }

  

}
