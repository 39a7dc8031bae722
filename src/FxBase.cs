/*
 * Base lifecycle for pooled visual effects. FxManager calls OnSpawn to reset timers and place the
 * effect, Update drives OnUpdate every frame, and OnHide stops emission and hands the object back
 * through FxManager.RemoveFx. Timing runs either on scaled time (deltaTime countdowns and
 * coroutine waits) or, when isRealTime is set, on Time.realtimeSinceStartup, with the particles
 * stepped by hand. onDelay and onLoop fire from the OnUpdate timers, onLoop only in scaled-time
 * mode, and onHide fires on removal; each needs its flag set. Subclasses override OnSpawn(params)
 * or OnUpdate and reuse the protected timer fields.
 */
using System.Collections;
using UnityEngine;

public class FxBase : MonoBehaviour
{
    public int loaderId { get; set; }

    /// <summary>
    /// A value of -1 turns off the automatic hide in OnUpdate; any other value is the lifetime in
    /// seconds.
    /// </summary>
    public float lifeTime=-1;
    protected LayerMask layerMask;

    // Private-Variables
    protected float lifeTimer;
    protected float lifeTimerRealTime;
    protected bool isHiding;
    public bool needDelayHide;
    public float delayHideTime;
    protected bool haveParticleSystems;
    /// <summary>
    /// Longest constant start lifetime among the particle systems. After emission stops, the hide
    /// waits this long so that particles already emitted can expire.
    /// </summary>
    protected float maxFxLifeTime;
    protected ParticleSystem[] particleSystems;
    protected ParticleSystem.EmissionModule[] emissionModules;

    public bool isRealTime;  // 为了解决 3.0 弹窗粒子卡bug设置的，因为 1.0 的粒子不知填啥数据，就先这么做了
    private float _deltaTime;               // 为了解决 3.0 弹窗粒子卡bug设置的，因为 1.0 的粒子不知填啥数据，就先这么做了
    protected float _timeAtLastFrame;
    /// <summary>
    /// Real time at which a real-time hide began. Zero means no hide is pending, and Update checks
    /// for that.
    /// </summary>
    protected float _hideTimeAtLastFrame;

 public bool delayAction;
    public float delayActionTime;
    protected float delayActionTimer;
    public System.Action onDelay;
    protected bool delayActionIsExcuted;

    public bool hideAction;
    public System.Action onHide;

    public bool loopAction;
    public float loopActionTime;
    protected float loopActionTimer;
    public System.Action onLoop;

    public virtual void Awake()
    {
        // Particle data serves delayed hiding and real-time stepping alike.
        // Get-Launch-Values
        particleSystems = GetComponentsInChildren<ParticleSystem>();
        emissionModules = new ParticleSystem.EmissionModule[particleSystems.Length];
        for (int i = 0; i < particleSystems.Length; i++)
        {
            // Reads startLifetime.constant, so only the constant setting counts toward the hide
            // wait.
            maxFxLifeTime = Mathf.Max(particleSystems[i].main.startLifetime.constant, maxFxLifeTime);
            emissionModules[i] = particleSystems[i].emission;
            haveParticleSystems = true;
        }
    }

    

    public virtual  void OnSpawn(params object[] param)
    {

        isHiding = false;

        lifeTimer = lifeTime;

        // Real-time spawn stamp. In real-time mode, OnUpdate measures the delay and the lifetime
        // as time elapsed since this moment.
        lifeTimerRealTime = Time.realtimeSinceStartup;

        _timeAtLastFrame = Time.realtimeSinceStartup;
        _hideTimeAtLastFrame = 0;

    if (delayAction)
        {
            delayActionTimer=delayActionTime;
            delayActionIsExcuted = false;
        }

        if (loopAction)
        {
            loopActionTimer = loopActionTime;
     }

        //parent all ，scale=1  position=0 rotation=0
MyTools.AddChild_ClearAll(this.transform,Singleton<FxManager>.Get().fxRoot);
        // param[0] must be a boxed Vector3. It is set after the reparenting so the reset described
        // above does not overwrite it.
        transform.position = (Vector3)param[0];

        // The parameterless overload re-enables the emission that a previous hide turned off,
        // which a pooled instance needs.
        OnSpawn();
    }

protected virtual void OnSpawn()
    {
        if (haveParticleSystems)
        {
            for (int i = 0; i < emissionModules.Length; i++)
            {
                emissionModules[i].enabled = true;
            }
            //本类特定表现（in spawn）
        }
    }
    public virtual void OnHide(bool isDespawnToPool = true)
    {
        StartCoroutine(OnHideDelay(isDespawnToPool));    // 其实这里没必要起协程了
    }

    IEnumerator OnHideDelay(bool isDespawnToPool = true)  // 其实这里没必要起协程了
    {
        isHiding = true;
        if (needDelayHide)
        {
            // In real-time mode emission stops at once and no coroutine wait happens. Update
            // removes the effect once delayHideTime + maxFxLifeTime of real time has passed since
            // this stamp: 0.5 and 2 give removal 2.5 s after the hide.
            if (isRealTime)
            {
                _hideTimeAtLastFrame = Time.realtimeSinceStartup;
            }
            else
            {
                // This wait uses scaled time, so it stretches or stalls with Time.timeScale.
                float stopTime = Time.time + delayHideTime;
                while (Time.time < stopTime)
                {
                    yield return null;
                }
            }


            
            //本类特定表现（out despawn）
            if (haveParticleSystems)
            {
                for (int i = 0; i < emissionModules.Length; i++)
                {
                    emissionModules[i].enabled = false;
                }

            }

            if (!isRealTime)
            {
                // WaitForSeconds also uses scaled time. It gives the emitted particles
                // maxFxLifeTime to expire before removal.
                yield return new WaitForSeconds(maxFxLifeTime);
                OnHideImmediate(isDespawnToPool);
            }
        }
        else
        {
            OnHideImmediate(isDespawnToPool);
        }
        
    }
    public virtual void OnHideImmediate(bool isDespawnToPool = true)
    {
        // Cleared before pooling, so the next spawn starts in scaled-time mode unless the flag is
        // set again.
        isRealTime = false;
        Singleton<FxManager>.Get().RemoveFx(this, isDespawnToPool, EntityType.Fx);

        //action
        if (hideAction)
        {
            onHide?.Invoke();
        }
    }

    protected virtual void OnUpdate()
    {
        if (lifeTime != -1)
        {

            if (isRealTime)
            {
                // The real-time branch compares elapsed real time with delayActionTime instead of
                // counting down a timer. The executed flag limits onDelay to one call per spawn.
                if (delayAction && Time.realtimeSinceStartup - lifeTimerRealTime >= delayActionTime && !delayActionIsExcuted)
                {
                    delayActionIsExcuted = true;
                    onDelay?.Invoke();
                }

                // Hides once when lifeTime has passed; Update then ends the effect after the hide
                // delay.
                if (!isHiding && Time.realtimeSinceStartup - lifeTimerRealTime >= lifeTime)
                {
                    OnHide();
                }
            }
            else
            {
                if (delayAction && !delayActionIsExcuted)
                {
                    delayActionTimer -= Time.deltaTime;
                    if (delayActionTimer <= 0)
                    {
                        delayActionIsExcuted = true; 
                        onDelay?.Invoke();
                    }
                }

                if (loopAction)
                {
                    // Overshoot below zero is dropped on reset. With loopActionTime 0.5 and 0.2 s
                    // frames, onLoop fires at 0.6 s, 1.2 s and so on.
                    loopActionTimer -= Time.deltaTime;
                    if (loopActionTimer <= 0)
                    {
                        loopActionTimer = loopActionTime;
                        onLoop?.Invoke();
                    }
                }

                // The check comes before the decrement, so the hide happens one update after the
                // timer reaches zero. A lifeTime of 1 with 0.25 s frames hides on the fifth
                // update.
                if (lifeTimer <= 0)
                {
                    OnHide();
                }
                else
                {
                    lifeTimer -= Time.deltaTime;
                }
            }
        }

    }

    // Update is called once per frame
    protected void Update()
    {
        OnUpdate();

        // OnUpdate runs first, so a hide started this frame is already stamped before the removal
        // check below.
        if (isRealTime)
        {
            _deltaTime = Time.realtimeSinceStartup - _timeAtLastFrame;
            _timeAtLastFrame = Time.realtimeSinceStartup;
            for (int i = 0; i < particleSystems.Length; i++)
            {
                // Advances each system by the real time since the last frame without restarting
                // it, so the effect keeps moving even when Time.timeScale slows or stops scaled
                // time.
                particleSystems[i].Simulate(_deltaTime, false, false);
            }
            if (_hideTimeAtLastFrame != 0 && Time.realtimeSinceStartup - _hideTimeAtLastFrame >= delayHideTime + maxFxLifeTime)
            {
                OnHideImmediate();
            }
        }
    }
}
