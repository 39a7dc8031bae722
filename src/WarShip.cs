/*
 * Target ship whose HP is split across its mesh parts, one part per MeshRenderer under root/model.
 * Awake builds a property block per renderer. Start runs InitWarShip, which splits the HP and
 * allocates the per-part arrays that Update and TakeDamage index, so both depend on it having run.
 * TakeDamage picks parts by the weapon's DamageArea, subtracts HP and sets per-part targets and
 * timers; Update eases and fades those into shader properties each frame. When total HP reaches
 * zero, an explosion effect's onDelay sinks the ship and later shows the victory view.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class WarShip : MonoBehaviour
{
    [Header("最大血量")]public int maxHp;
    [Header("当前血量")]public int curHp;

    [Header("各模块最大血量")]public int[] maxPartHp;
    [Header("各模块当前血量")]public int[] curPartHp;

    private List<FxBase> fxList=new List<FxBase>();

    /// <summary>
    /// Seconds the _Damaging fade lasts after a hit. explosionTime is the length of the _Damage
    /// fade after a part is destroyed.
    /// </summary>
    private float takeDamageTime = 4;
    private float explosionTime = 2;

    private Transform root;
    private Transform modelRoot;

    private MeshRenderer[] meshRenderers;
    private MaterialPropertyBlock[] materialPropertyBlocks;

    private float totalHpRatio;
    /// <summary>
    /// Shown and target HP ratio per part. Update eases the shown ratio toward the target and
    /// writes it to _hp.
    /// </summary>
    private float[] curDamageRatio;
    private float[] targetDamageRatio;

    /// <summary>
    /// Per-part flags. While a flag is true, Update counts the matching timer down and refreshes
    /// the fade property.
    /// </summary>
    private bool[] takeDamageCoroutine;
    private float[] takeDamageTimer;
    private bool[] takeDamageMark;

    private bool[] explosionCoroutine;
    private float[] explosionTimer;

    void Awake()
    {
        root = transform.Find("root");
        modelRoot = root.Find("model");

        meshRenderers = modelRoot.GetComponentsInChildren<MeshRenderer>();
        materialPropertyBlocks = new MaterialPropertyBlock[meshRenderers.Length];
        for (int i = 0; i < materialPropertyBlocks.Length; i++)
        {
            materialPropertyBlocks[i] = new MaterialPropertyBlock();
            materialPropertyBlocks[i].SetFloat("_Damage", 1);
            meshRenderers[i].SetPropertyBlock(materialPropertyBlocks[i]);
        }
    }

    private void Start()
    {
        InitWarShip();
    }

    void Update()
    {
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            if (Mathf.Abs(curDamageRatio[i] - targetDamageRatio[i]) >= 0.005f)
            {
                // Lerping by deltaTime*2 closes about 3% of the gap per frame at 60 fps, and
                // easing stops once the values are within 0.005.
                curDamageRatio[i] = Mathf.Lerp(curDamageRatio[i], targetDamageRatio[i], Time.deltaTime * 2);
                materialPropertyBlocks[i].SetFloat("_hp", curDamageRatio[i]);
                // Sinks the ship 2 units across the full HP range, so at half HP y is -1. It is
                // only refreshed while some part is still easing.
                transform.localPosition =  Vector3.up * (1 - totalHpRatio)*-2;
            }









            if (takeDamageCoroutine[i])
            {

                takeDamageTimer[i] -= Time.deltaTime;
                if (takeDamageTimer[i] <= 0)
                {
                    takeDamageCoroutine[i] = false;
                }
                // Fades from 1 to 0 over takeDamageTime; with 1 s left the value is 0.25. A new
                // hit restarts the timer.
                materialPropertyBlocks[i].SetFloat("_Damaging", Mathf.Clamp01(takeDamageTimer[i] / takeDamageTime));
            }
            if (explosionCoroutine[i])
            {
                explosionTimer[i] -= Time.deltaTime;
                if (explosionTimer[i] <= 0)
                {
                    explosionCoroutine[i] = false;
                }
                // Goes from 0.75 to 0 over explosionTime; with 1 s left it is 0.375. The final
                // frame writes 0.
                materialPropertyBlocks[i].SetFloat("_Damage", Mathf.Clamp01(explosionTimer[i] / explosionTime)*0.75f);
            }
            // The block is applied every frame for every renderer, which also pushes out values
            // TakeDamage set on the blocks.
            meshRenderers[i].SetPropertyBlock(materialPropertyBlocks[i]);
        }
    }


    void InitWarShip()
    {
        // HP comes from the WarShipData entry indexed by DataManager's WarShip value.
        maxHp = Singleton<DataManager>.Get().WarShipDatas[Singleton<DataManager>.Get().WarShip].Hp;
        curHp = maxHp;

        maxPartHp = new int[meshRenderers.Length];
        curPartHp = new int[meshRenderers.Length];

        int remainHp = curHp;
        for (int i = 0; i < curPartHp.Length - 1; i++)
        {

            // Every part but the last gets an equal integer share, and the last part takes the
            // remainder, so the parts sum to maxHp. For example, 1000 HP over 3 parts gives 333,
            // 333 and 334. At least one MeshRenderer is required.
            maxPartHp[i] = curHp / curPartHp.Length;
            curPartHp[i] = maxPartHp[i];
            remainHp -= curPartHp[i];
        }
        maxPartHp[curPartHp.Length - 1] = remainHp;
        curPartHp[curPartHp.Length - 1] = remainHp;

        totalHpRatio = 1;
        targetDamageRatio = new float[meshRenderers.Length];
        curDamageRatio = new float[meshRenderers.Length];
        for (int i = 0; i < targetDamageRatio.Length; i++)
        {
            targetDamageRatio[i] = 1;
            curDamageRatio[i] = 1;
        }

        takeDamageCoroutine = new bool[meshRenderers.Length];
        takeDamageTimer = new float[meshRenderers.Length];
        takeDamageMark = new bool[meshRenderers.Length];
        explosionCoroutine = new bool[meshRenderers.Length];
        explosionTimer = new float[meshRenderers.Length];

        // An endless yoyo bobs root to y = -0.5 and rolls it 1 degree about z. The HP sink moves
        // this object, not root.
        root.DOLocalMoveY(-0.5f, 2).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        root.DOLocalRotate(Vector3.back, 4, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
    }

    



    public void TakeDamage(int part,int damageType,Vector3 hitPoint)
    {
        // A dead ship ignores any further hits.
        if (curHp == 0)
        {return;}

        List<int> partIndex=new List<int>();
        List<float> partDamageRatio=new List<float>();
        DamageArea area = Singleton<DataManager>.Get().DamageDatas[damageType].DamageArea;
        switch (area)
        {
            case DamageArea.DamageArea_All:
                {
                    for (int i = 0; i < meshRenderers.Length; i++)
                    {
                        partIndex.Add(i);
                        partDamageRatio.Add(1);
                    }
                    break;
                }
            case DamageArea.DamageArea_Area:
                {
                    partIndex.Add(part);
                    partDamageRatio.Add(1);
                    // The neighbour i+1 steps away on each side takes DamageAreaRatio[i]. Zero
                    // ratios and indices off either end are skipped. Part 2 of 5 with ratios 0.5
                    // and 0.2 gives parts 2, 1, 3, 0 and 4 at 1, 0.5, 0.5, 0.2 and 0.2.
                    for (int i = 0; i < Singleton<DataManager>.Get().DamageDatas[damageType].DamageAreaRatio.Length; i++)
                    {
                        float ratio = Singleton<DataManager>.Get().DamageDatas[damageType].DamageAreaRatio[i];
                        if (ratio != 0)
                        {
                            if (part - (i+1) >= 0)
                            {
                                partIndex.Add(part - (i+1));
                                partDamageRatio.Add(ratio);
                            }
                            if (part + (i + 1) <= meshRenderers.Length-1)
                            {
                                partIndex.Add(part + (i + 1));
                                partDamageRatio.Add(ratio);
                            }
                        }
                    }

                    break;
                }
            case DamageArea.DamageArea_Single:
                {
                    partIndex.Add(part);
                    partDamageRatio.Add(1);
                    break;
                }
        }

        int damage = Singleton<DataManager>.Get().DamageDatas[damageType].Damage;

        int curDamage = 0;
        for (int i = 0; i < partIndex.Count; i++)
        {
            // Destroyed parts take no damage, so they add nothing to curDamage.
            if (curPartHp[partIndex[i]] == 0)
            {
                continue;
            }

            // Truncated to int, so 25 damage at ratio 0.5 deals 12.
            int partDamage = (int)(damage * partDamageRatio[i]);

            // A killing hit is clamped to the part's remaining HP. It starts the part's explosion
            // fade and spawns DamageFx with the part's Transform as param[0]. The effect is kept
            // in fxList for DestroyWarShip.
            if (curPartHp[partIndex[i]] - partDamage <= 0)
            {
                partDamage = curPartHp[partIndex[i]];
                explosionCoroutine[partIndex[i]] = true;
                explosionTimer[partIndex[i]] = explosionTime;
                fxList.Add(Singleton<FxManager>.Get().SpawnFx(SingletonMonoBehaviour<GameManager>.Get().DamageFx, meshRenderers[partIndex[i]].transform));
            }
            curPartHp[partIndex[i]] -= partDamage;
            float partRatio = (float)curPartHp[partIndex[i]] / maxPartHp[partIndex[i]];


            takeDamageCoroutine[partIndex[i]] = true;
            takeDamageTimer[partIndex[i]] = takeDamageTime;
            // The curve lifts the shown ratio above linear: 0.5 HP left gives about 0.75.
            targetDamageRatio[partIndex[i]] = Mathf.Pow(partRatio, 0.42f);
            curDamage += partDamage;
            // _Damage is set to 0.75 once per part, the first time the part has lost a quarter or
            // more of its HP.
            if (!takeDamageMark[partIndex[i]] && partRatio <= 0.75)
            {
                takeDamageMark[partIndex[i]] = true;
                materialPropertyBlocks[partIndex[i]].SetFloat("_Damage", 0.75f);
            }
        }

        // Each part loss is also subtracted here, so curHp always equals the sum of curPartHp and
        // reaches zero exactly when every part is destroyed.
        curHp -= curDamage;
        if (curHp <= 0)
        {
            curHp = 0;
            // onDelay is assigned after SpawnFx returns and fires later from the effect's delay
            // action. Invoke then calls Victory by name 2 s after that.
            Singleton<FxManager>.Get().SpawnFx(SingletonMonoBehaviour<GameManager>.Get().ExplosionFx, transform).onDelay = () =>
            {
                transform.DOLocalMoveY(-30, 5);
                Invoke("Victory",2);
            };
        }

        totalHpRatio = (float) curHp / maxHp;
        Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateWarShipHp, totalHpRatio);
        // Only the hit part's block gets the hit point, even for area damage. Update applies it on
        // the next frame.
        materialPropertyBlocks[part].SetVector("_DamagePointOffest", hitPoint);
    }



    public void DestroyWarShip()
    {
        // Hides each part-destruction effect immediately, returning it to the pool, before the
        // ship is destroyed. The ExplosionFx is not in this list.
        for (int i = fxList.Count-1; i >=0 ; i--)
        {
            fxList[i].OnHideImmediate();
        }
        fxList.Clear();
        Destroy(gameObject);
    }

    private void Victory()
    {
        Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Victory);
    }
}
