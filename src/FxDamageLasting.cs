/*
 * Lasting damage effect that shows a projectile child and repeatedly damages a WarShip. Its spawn
 * uses the base placement with param[0] as the position and takes param[1] as the target.
 * UpdateDamage then supplies the hit part, the hit point and the pose. The base lifetime countdown
 * is replaced, so lifeTime does not end this effect; it stays until OnHide is called.
 */
using UnityEngine;

public class FxDamageLasting : FxBase
{
    private GameObject projectile;
    private WarShip target;
    private int part;
    private Vector3 hit;     

    public override void Awake()
    {
        // Get-Launch-Values
        particleSystems = transform.Find("explosion").GetComponentsInChildren<ParticleSystem>();
        emissionModules = new ParticleSystem.EmissionModule[particleSystems.Length];
        for (int i = 0; i < particleSystems.Length; i++)
        {
            maxFxLifeTime = Mathf.Max(particleSystems[i].main.startLifetime.constant, maxFxLifeTime);
            emissionModules[i] = particleSystems[i].emission;
            haveParticleSystems = true;
        }

        projectile = transform.Find("projectile").gameObject;
    }


    public override void OnSpawn(params object[] param)
    {
        // 本类核心逻辑（in spawn）
        base.OnSpawn(param);

        projectile.SetActive(true);
        target = (WarShip)param[1];


        // Zero makes the first hit land on the first update after spawn.
        loopActionTimer = 0;


        // base2 in spawn
        OnSpawn();
    }

    public void UpdateDamage(int part,Vector3 hit,Vector3 pos, Vector3 rot)
    {
        // part and hit persist across updates and pooled reuse. Each loop hit uses the latest
        // values.
        this.part = part;
        this.hit = hit;
        transform.position = pos;
        transform.rotation = Quaternion.LookRotation(  rot );
        transform.eulerAngles += Vector3.right * 90;  // 由于这个爆炸特效给的是平着放的，所以要加上这一行，让它能面向摄像机


    }

    // Update is called once per frame
    protected override  void OnUpdate()
    {

        // 本类核心逻辑（update）
        if (isHiding)
        {return;}
        if (loopAction)
        {
            loopActionTimer -= Time.deltaTime;
            if (loopActionTimer <= 0)
            {
                loopActionTimer = loopActionTime;
                onLoop?.Invoke();

                // The damage type index is fixed at 6 here. part and hit come from the last
                // UpdateDamage call.
                target.TakeDamage(part, 6, hit);
            }
        }
    }

 
    public override void OnHide(bool isDespawnToPool = true)
    {
        base.OnHide(isDespawnToPool);
        // The projectile vanishes at once while the explosion particles go through the base hide.
        projectile.SetActive(false);
    }
}
