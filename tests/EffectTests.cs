/*
 * Exercises the effect manager's pooling and the timing, placement and reuse of each effect kind
 * on the one shared scene, advancing simulated time with Host.Run. Each test builds prefabs with
 * Prefab and Particles and spawns through Fx.SpawnFx by name, prefab, target, angles, damage mode
 * or tips type. It then steps time and checks activity, callbacks, transforms and particle
 * emission. A hidden effect stays pooled, so a later spawn of the same name is expected to return
 * that same instance.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectTests : SceneTest
{
    [Fact]
    public void SpawnByNameLoadsOnceThenReusesThePooledEffect()
    {
        // The prefab sits under Fx/ but is spawned by the bare name ByName, which is the lookup
        // this test relies on.
        Prefab<FxBase>("Fx/ByName").lifeTime = 0.5f;
        FxBase fx = Fx.SpawnFx("ByName", new Vector3(1, 2, 3));
        Assert.Equal("ByName", fx.name);
        Assert.Same(GameObject.Find("FxRoot").transform, fx.transform.parent);
        Near(new Vector3(1, 2, 3), fx.transform.position);
        // loaderId is kept to show that reuse after hiding does not load the prefab again.
        int loaderId = fx.loaderId;
        // 0.6 s is just past the 0.5 s lifetime, so the effect has hidden itself and is waiting in
        // the pool.
        Host.Run(0.6f);
        Assert.False(fx.gameObject.activeSelf);
        Assert.Same(fx, Fx.SpawnFx("ByName", Vector3.zero));
        Assert.Equal(loaderId, fx.loaderId);
        Assert.True(fx.gameObject.activeSelf);
    }

    [Fact]
    public void SpawnFromPrefabPoolsUnderThePrefabName()
    {
        FxBase prefab = Prefab<FxBase>("Prefabs/FromPrefab");
        prefab.lifeTime = 0.5f;
        // This prefab is outside Fx/, so it is reached only through its object, and the spawned
        // copy takes the prefab's plain name.
        FxBase fx = Fx.SpawnFx(prefab.gameObject, Vector3.zero);
        Assert.NotSame(prefab, fx);
        Assert.Equal("FromPrefab", fx.name);
        Host.Run(0.6f);
        Assert.False(fx.gameObject.activeSelf);
        Assert.Same(fx, Fx.SpawnFx(prefab.gameObject, Vector3.zero));
    }

    [Fact]
    public void LifetimeAndActionsRunOnTime()
    {
        FxBase prefab = Prefab<FxBase>("Fx/Timed");
        prefab.lifeTime = 1;
        prefab.delayAction = prefab.loopAction = prefab.hideAction = true;
        prefab.delayActionTime = 0.3f;
        prefab.loopActionTime = 0.25f;
        FxBase fx = Fx.SpawnFx("Timed", Vector3.zero);
        int delays = 0, loops = 0, hides = 0;
        fx.onDelay = () => delays++;
        fx.onLoop = () => loops++;
        fx.onHide = () => hides++;
        // 0.25 s is before the 0.3 s delay action, so no delay callback has run yet.
        Host.Run(0.25f);
        Assert.Equal(0, delays);
        Host.Run(0.75f);
        // At the 1 s mark there is one delay, three loops at 0.25 s spacing and no hide, and the
        // object is still active until a couple more frames pass.
        Assert.Equal((1, 3, 0), (delays, loops, hides));
        Assert.True(fx.gameObject.activeSelf);
        Host.Run(2 * Host.Frame);
        Assert.False(fx.gameObject.activeSelf);
        Assert.Equal(1, hides);

        // The negative lifetime stays on the pooled instance through the respawn, so it is still
        // shown after 2 s and only an explicit OnHide removes it.
        fx.lifeTime = -1;
        Assert.Same(fx, Fx.SpawnFx("Timed", Vector3.zero));
        Host.Run(2);
        Assert.True(fx.gameObject.activeSelf);
        fx.OnHide();
        Assert.False(fx.gameObject.activeSelf);
        Assert.Equal(2, hides);
    }

    [Fact]
    public void DelayedHideStopsEmissionThenLeavesAfterTheParticles()
    {
        FxBase prefab = Prefab<FxBase>("Fx/Delayed");
        prefab.lifeTime = 1;
        prefab.needDelayHide = true;
        prefab.delayHideTime = 0.5f;
        Particles(prefab, "particles", 1);
        FxBase fx = Fx.SpawnFx("Delayed", Vector3.zero);
        ParticleSystem particles = fx.GetComponentsInChildren<ParticleSystem>()[0];
        // Lifetime 1 s, delayed hide 0.5 s, particles 1 s: emission is on at 1.4 s and off by 1.6
        // s, and the object is still active at 2.45 s but gone by 2.6 s.
        Host.Run(1.4f);
        Assert.True(particles.emission.enabled);
        Host.Run(0.2f);
        Assert.False(particles.emission.enabled);
        Host.Run(0.85f);
        Assert.True(fx.gameObject.activeSelf);
        Host.Run(0.15f);
        Assert.False(fx.gameObject.activeSelf);
    }

    [Fact]
    public void RealTimeEffectsAgeStepParticlesAndLeaveWhileTimeStands()
    {
        FxBase prefab = Prefab<FxBase>("Fx/RealTimeDelayed");
        prefab.lifeTime = 1;
        prefab.isRealTime = prefab.needDelayHide = prefab.hideAction = true;
        prefab.delayHideTime = 0.5f;
        Particles(prefab, "particles", 1);
        FxBase plainPrefab = Prefab<FxBase>("Fx/RealTimePlain");
        plainPrefab.lifeTime = 1;
        plainPrefab.isRealTime = true;
        Particles(plainPrefab, "particles", 1);
        // timeScale 0 freezes scaled time, so only isRealTime effects can age; finally restores it
        // because Time is shared by every test.
        Time.timeScale = 0;
        try
        {
            FxBase fx = Fx.SpawnFx("RealTimeDelayed", Vector3.zero);
            FxBase plain = Fx.SpawnFx("RealTimePlain", Vector3.zero);
            int hides = 0;
            fx.onHide = () => hides++;
            // By 1.2 s the plain effect has hidden with its particles stepped to about 1 s, while
            // the delayed one is still shown with emission already off.
            Host.Run(1.2f);
            Assert.False(plain.gameObject.activeSelf);
            Assert.Equal(1, plain.GetComponentsInChildren<ParticleSystem>()[0].time, 1);
            Assert.True(fx.gameObject.activeSelf);
            Assert.False(fx.GetComponentsInChildren<ParticleSystem>()[0].emission.enabled);
            // By 2.6 s it has hidden once, with particles stepped to about 2.5 s although scaled
            // time never moved.
            Host.Run(1.4f);
            Assert.False(fx.gameObject.activeSelf);
            Assert.Equal(1, hides);
            Assert.Equal(2.5, fx.GetComponentsInChildren<ParticleSystem>()[0].time, 1);
        }
        finally
        {
            Time.timeScale = 1;
        }
    }

    [Fact]
    public void PushPoolsEachEffectOnceAndClearMakesSpawnsLoadAfresh()
    {
        Prefab<FxBase>("Fx/Cleared");
        FxBase prefab = Prefab<FxBase>("Prefabs/ClearedPrefab");
        FxBase byName = Fx.SpawnFx("Cleared", Vector3.zero);
        FxBase fromPrefab = Fx.SpawnFx(prefab.gameObject, Vector3.zero);
        // The second Push must not pool either effect twice: the first spawn below gets the pooled
        // instance, the second needs a new one.
        Fx.Push();
        Fx.Push();
        Assert.False(byName.gameObject.activeSelf || fromPrefab.gameObject.activeSelf);
        Assert.Same(byName, Fx.SpawnFx("Cleared", Vector3.zero));
        Assert.NotSame(byName, Fx.SpawnFx("Cleared", Vector3.zero));

        Fx.Push();
        // Clear destroys the pooled instances, which Unity's overloaded == reports as null, yet
        // spawns by name or prefab still work afterwards.
        Fx.Clear();
        Assert.True(byName == null && fromPrefab == null);
        Assert.True(Fx.SpawnFx("Cleared", Vector3.zero).gameObject.activeSelf);
        Assert.True(Fx.SpawnFx(prefab.gameObject, Vector3.zero).gameObject.activeSelf);
    }

    [Fact]
    public void FollowTracksItsTargetAndRunsTheDelayActionOnEverySpawn()
    {
        FxFollowBase prefab = Prefab<FxFollowBase>("Fx/Follow");
        prefab.lifeTime = 1;
        prefab.delayAction = true;
        prefab.delayActionTime = 0.5f;
        int delays = 0;
        // The second pass reuses the first pass's instance, checking that a fresh target is
        // followed and the delay action fires again.
        foreach (int spawn in new[] { 1, 2 })
        {
            Transform target = new GameObject("FollowTarget").transform;
            FxBase fx = Fx.SpawnFx("Follow", target);
            fx.onDelay = () => delays++;
            target.position = new Vector3(spawn, 0, 0);
            // At 0.4 s the effect sits on the moved target and this spawn's 0.5 s delay has not
            // fired.
            Host.Run(0.4f);
            Near(target.position, fx.transform.position);
            Assert.Equal(spawn - 1, delays);
            Host.Run(0.2f);
            Assert.Equal(spawn, delays);
            // Once the target is destroyed the effect stays at the last followed position and
            // still hides at its 1 s lifetime.
            Object.Destroy(target.gameObject);
            Host.Run(0.2f);
            Near(new Vector3(spawn, 0, 0), fx.transform.position);
            Host.Run(0.3f);
            Assert.False(fx.gameObject.activeSelf);
        }
    }

    [Fact]
    public void DirectionSpawnsAtThePointTurnedToTheAngles()
    {
        Prefab<FxDirectionBase>("Fx/Direction");
        // Angles (0, 90, 0) turn local forward onto world +x.
        FxBase fx = Fx.SpawnFx("Direction", new Vector3(1, 2, 3), new Vector3(0, 90, 0));
        Near(new Vector3(1, 2, 3), fx.transform.position);
        Near(Vector3.right, fx.transform.rotation * Vector3.forward);
        fx.OnHide();
    }

    [Fact]
    public void DamagePlacementFollowsItsModeAndAReusedEffectEmitsAgain()
    {
        FxDamage prefab = Prefab<FxDamage>("Fx/Damage");
        prefab.needDelayHide = true;
        Particles(prefab, "particles", 0.1f);
        // FollowCamera puts the effect at the point with its up axis along the given direction,
        // here +x, and its forward pointing down.
        FxBase facing = Fx.SpawnFx("Damage", DamageMode.DamageMode_FollowCamera, new Vector3(1, 2, 3), Vector3.right);
        Near(new Vector3(1, 2, 3), facing.transform.position);
        Near(Vector3.right, facing.transform.rotation * Vector3.up);
        Near(Vector3.down, facing.transform.rotation * Vector3.forward);

        // Translation drops the point to y 0 and, with the scene's camera, faces +z.
        FxBase flat = Fx.SpawnFx("Damage", DamageMode.DamageMode_Translation, new Vector3(4, 5, 6));
        Near(new Vector3(4, 0, 6), flat.transform.position);
        Near(Vector3.forward, flat.transform.rotation * Vector3.forward);
        Transform camera = Camera.main.transform;
        // With the camera at z 30 and the point at z 6 the expected facing is -z; moving the
        // camera before the check shows the rotation is fixed at spawn.
        camera.position = new Vector3(0, 10, 30);
        FxBase turned = Fx.SpawnFx("Damage", DamageMode.DamageMode_Translation, new Vector3(4, 5, 6));
        camera.position = new Vector3(0, 10, -30);
        Near(new Vector3(0, 0, -1), turned.transform.rotation * Vector3.forward);

        // Still mode ignores the point and sits at the effect root.
        FxBase still = Fx.SpawnFx("Damage", DamageMode.DamageMode_Still, new Vector3(4, 5, 6));
        Near(Fx.fxRoot.position, still.transform.position);

        ParticleSystem particles = facing.GetComponentsInChildren<ParticleSystem>()[0];
        foreach (FxBase fx in new[] { facing, flat, turned, still })
        {
            fx.OnHide();
        }
        // 0.1 s particles let the delayed hide finish within 0.2 s, leaving emission off on the
        // pooled object.
        Host.Run(0.2f);
        Assert.False(facing.gameObject.activeSelf || particles.emission.enabled);
        // Four spawns take the four pooled effects in no set order, so only facing's presence and
        // its re-enabled emission are checked.
        FxBase[] reused = Enumerable.Range(0, 4).Select(i => Fx.SpawnFx("Damage", DamageMode.DamageMode_Still)).ToArray();
        Assert.Contains(facing, reused);
        Assert.True(particles.emission.enabled);
        foreach (FxBase fx in reused)
        {
            fx.OnHideImmediate();
        }
    }

    [Fact]
    public void SeveralHitsRunOnceAtEachTimeThenHideAndEmitAgainOnReuse()
    {
        FxDamageMultiTimes prefab = Prefab<FxDamageMultiTimes>("Fx/Multi");
        prefab.lifeTime = 1;
        prefab.delayAction = prefab.needDelayHide = true;
        // Hits at 0.2 and 0.5 s give one delay callback by 0.3 s and two by 0.6 s.
        prefab.delayActionTimeArray = new[] { 0.2f, 0.5f };
        Particles(prefab, "particles", 0.1f);
        FxBase fx = Fx.SpawnFx("Multi", DamageMode.DamageMode_FollowCamera, new Vector3(1, 2, 3), Vector3.up);
        ParticleSystem particles = fx.GetComponentsInChildren<ParticleSystem>()[0];
        int delays = 0;
        fx.onDelay = () => delays++;
        Near(new Vector3(1, 2, 3), fx.transform.position);
        Host.Run(0.3f);
        Assert.Equal(1, delays);
        Host.Run(0.3f);
        Assert.Equal(2, delays);
        Host.Run(0.6f);
        Assert.False(fx.gameObject.activeSelf || particles.emission.enabled);
        // The reused effect starts its hit schedule over, so a third delay fires 0.2 s after
        // respawn.
        Assert.Same(fx, Fx.SpawnFx("Multi", DamageMode.DamageMode_Still));
        Assert.True(particles.emission.enabled);
        Host.Run(0.3f);
        Assert.Equal(3, delays);

        FxDamageMultiTimes plainPrefab = Prefab<FxDamageMultiTimes>("Fx/MultiPlain");
        plainPrefab.lifeTime = 0.5f;
        plainPrefab.delayActionTimeArray = new[] { 0.2f };
        // Without delayAction the listed hit time never fires, and the effect hides at 0.5 s.
        FxBase plain = Fx.SpawnFx("MultiPlain", DamageMode.DamageMode_Still);
        int plainDelays = 0;
        plain.onDelay = () => plainDelays++;
        Host.Run(0.7f);
        Assert.False(plain.gameObject.activeSelf);
        Assert.Equal(0, plainDelays);
    }

    [Fact]
    public void LastingDamageHitsItsPartEveryLoopUntilHidden()
    {
        FxDamageLasting prefab = Prefab<FxDamageLasting>("Fx/Lasting");
        prefab.loopAction = true;
        prefab.loopActionTime = 0.5f;
        Particles(prefab, "explosion", 1);
        Host.Child("projectile", prefab.transform);
        WarShip ship = Host.BuildShip(3);
        // One frame lets the new ship start and split its 100 hp into 33, 33, 34.
        Host.Run(Host.Frame);
        FxDamageLasting fx = (FxDamageLasting)Fx.SpawnFx("Lasting", Vector3.zero, ship);
        GameObject projectile = fx.transform.Find("projectile").gameObject;
        int loops = 0;
        fx.onLoop = () => loops++;
        fx.UpdateDamage(1, Vector3.zero, new Vector3(0, 1, 10), Vector3.up);
        Near(new Vector3(0, 1, 10), fx.transform.position);
        Assert.True(projectile.activeSelf);
        // Two loops within 0.75 s take part 1 from 33 to 29 and leave the other parts alone.
        Host.Run(0.75f);
        Assert.Equal(2, loops);
        Assert.Equal(new[] { 33, 29, 34 }, ship.curPartHp);
        fx.OnHide();
        Assert.False(projectile.activeSelf);
        // A further second after OnHide leaves part 1 at 29, so hiding ends the damage.
        Host.Run(1);
        Assert.Equal(29, ship.curPartHp[1]);
        ship.DestroyWarShip();
    }

    [Fact]
    public void TipsShowEachTypeAndReplayTheirAnimationOnEverySpawn()
    {
        FxTips prefab = Prefab<FxTips>("Fx/Tips");
        prefab.lifeTime = 1;
        Transform root = Host.Child("root", prefab.transform);
        root.gameObject.AddComponent<DOTweenAnimation>().endValueV3 = new Vector3(0, 2, 0);
        Host.Child("text", root).gameObject.AddComponent<Text>();
        // The four tip types alternate the not-enough and success colours, and each shows its own
        // text.
        Color red = UIConstants.Color_Tips_DiamondIsNotEnough, green = UIConstants.Color_Tips_PurchaseSuccess;
        Color[] colours = { red, green, red, green };
        FxBase[] tips = Enumerable.Range(0, 4).Select(type => Fx.SpawnFx("Tips", (TipsType)type)).ToArray();
        Text[] texts = tips.Select(tip => tip.transform.Find("root").Find("text").GetComponent<Text>()).ToArray();
        Assert.Equal(colours, texts.Select(text => text.color));
        Assert.Equal(4, texts.Select(text => text.text).Distinct().Count());
        // At 0.5 s root is expected at y 1, half of the tween's end value of 2.
        Host.Run(0.5f);
        Assert.Equal(1, tips[0].transform.Find("root").localPosition.y, 2);
        Host.Run(0.6f);
        Assert.DoesNotContain(tips, tip => tip.gameObject.activeSelf);

        // A respawned tip restarts its tween from y 0 instead of keeping the finished position.
        FxBase again = Fx.SpawnFx("Tips", TipsType.TipsType_BestSlot);
        Assert.Contains(again, tips);
        Assert.Equal(0, again.transform.Find("root").localPosition.y, 2);
        Host.Run(0.5f);
        Assert.Equal(1, again.transform.Find("root").localPosition.y, 2);
    }
}
