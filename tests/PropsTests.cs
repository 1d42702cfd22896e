using System.Collections.Generic;
using Colorful;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;
using ZalveLor;
using ZalveLor.CharacterSpecific;
using ZalveLor.Sensors;

/// <summary>Shared builders for the props, hazards, camera, time and effects tests.</summary>
public abstract class PropsTest : GameTest
{
    /// <summary>A character as the start builds one: body, PlayerController, FsmCtrl, a Reactions FSM and a Spine skeleton.</summary>
    protected static GameObject Character(string name, PlayerController.Character character, Vector3 position)
    {
        var go = Scenes.Character(name, character, position);
        go.GetComponent<Rigidbody>().useGravity = false;
        return go;
    }

    protected static PlayMakerFSM Fsm(GameObject go, string name)
    {
        var fsm = go.AddComponent<PlayMakerFSM>();
        fsm.FsmName = name;
        return fsm;
    }

    protected static void Seconds(float seconds)
    {
        Engine.RunFrames((int)System.Math.Ceiling(seconds * 60f));
    }
}

public class EnemyKindTests : PropsTest
{
    [Fact]
    public void JunkieRefundsDamageBelowItsFloorAndAsksForInjectionUnderItsThreshold()
    {
        JunkieCtrl junkie = null;
        Engine.Build(() =>
        {
            var audio = new GameObject("Audio");
            audio.AddComponent<AudioManager>();
            audio.AddComponent<SoundFXManager>();
            junkie = Character("Junkie", PlayerController.Character.Junkie, Vector3.zero).AddComponent<JunkieCtrl>();
            junkie.injectionMinLifePercent = 0.3f;
            junkie.minLifePercent = 0.1f;
        });
        Engine.Frame();
        var asks = 0;
        junkie.ReadyForInjection += (s, e) => asks++;
        var player = junkie.PlayerCtrl;

        player.life = 500f;
        Assert.Equal(0, asks);
        player.life = 250f;
        Assert.Equal(1, asks);
        player.life = 50f;
        Assert.Equal(250f, player.life);
        Assert.Equal(2, asks);
    }
}

public class BarrelTests : PropsTest
{
    [Fact]
    public void BarrelOnItsSideIsHorizontalAndItsCountdownExplodesAfterTheSteps()
    {
        GameObject barrel = null;
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            barrel = new GameObject("Barrel");
            barrel.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
            barrel.AddComponent<MeshRenderer>();
            barrel.AddComponent<BarrelProperties>();
            fsm = Fsm(barrel, "Barrel");
            var countdown = fsm.Fsm.AddState("Countdown").AddAction<BarrelExplosionCountdown>();
            countdown.countDownSteps = 2;
            countdown.timeUnitInSeconds = 0.5f;
            countdown.targetFsmName = "Barrel";
            countdown.targetEventName = "EXPLODE";
            fsm.Fsm.GetState("Countdown").AddTransition("EXPLODE", "Exploded");
            fsm.Fsm.AddState("Exploded");
        });
        Engine.Frame();
        Assert.True(barrel.GetComponent<BarrelProperties>().IsHorizontal);

        Seconds(0.8f);
        Assert.Equal("Countdown", fsm.ActiveStateName);
        Seconds(0.4f);
        Assert.Equal("Exploded", fsm.ActiveStateName);

        barrel.transform.rotation = Quaternion.identity;
        Engine.Frame();
        Assert.False(barrel.GetComponent<BarrelProperties>().IsHorizontal);
    }

    [Fact]
    public void ARearmedBarrelCountsDownAllItsStepsAgain()
    {
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            var barrel = new GameObject("Barrel");
            barrel.AddComponent<MeshRenderer>();
            fsm = Fsm(barrel, "Barrel");
            var countdown = fsm.Fsm.AddState("Countdown").AddAction<BarrelExplosionCountdown>();
            countdown.countDownSteps = 2;
            countdown.timeUnitInSeconds = 0.5f;
            countdown.targetFsmName = "Barrel";
            countdown.targetEventName = "EXPLODE";
            fsm.Fsm.GetState("Countdown").AddTransition("EXPLODE", "Exploded");
            fsm.Fsm.AddState("Exploded").AddTransition("REARM", "Countdown");
        });
        Seconds(1.2f);
        Assert.Equal("Exploded", fsm.ActiveStateName);

        fsm.SendEvent("REARM");
        Seconds(0.8f);
        Assert.Equal("Countdown", fsm.ActiveStateName);
        Seconds(0.4f);
        Assert.Equal("Exploded", fsm.ActiveStateName);
    }

    // ContinuousBarrelRotation keeps turning the barrel on every physics step.
    [Fact]
    public void ContinuousRotationKeepsTurningTheBarrel()
    {
        GameObject barrel = null;
        Engine.Build(() =>
        {
            barrel = new GameObject("Barrel");
            var fsm = Fsm(barrel, "Barrel");
            fsm.Fsm.AddState("Rolling").AddAction<ContinuousBarrelRotation>().rotationRate = 5f;
            // Other actions of a rolling barrel's FSM (BarrelRunning) switch physics steps on.
            fsm.Fsm.HandleFixedUpdate = true;
        });
        Seconds(0.5f);
        var before = barrel.transform.rotation;
        Seconds(0.1f);

        Assert.True(Quaternion.Angle(before, barrel.transform.rotation) > 5f);
    }
}

public class PropTests : PropsTest
{
    [Fact]
    public void MovingPlatformCarriesACharacterWhileOnItAndGivesBackItsParentOnLeaving()
    {
        GameObject carrier = null, rhino = null;
        Engine.Build(() =>
        {
            carrier = new GameObject("Carrier");
            var platform = new GameObject("Platform");
            platform.transform.SetParent(carrier.transform, false);
            platform.AddComponent<BoxCollider>().size = new Vector3(4f, 2f, 4f);
            platform.AddComponent<PlayerSensor>();
            platform.AddComponent<MovingPlatformCtrl>();
            rhino = Character("Rhino", PlayerController.Character.Rhino, new Vector3(0f, 0f, 0f));
        });
        Engine.RunFrames(3);
        Assert.Same(carrier.transform, rhino.transform.parent);

        carrier.transform.position = new Vector3(3f, 0f, 0f);
        Assert.Equal(3f, rhino.transform.position.x, 3);

        rhino.transform.position = new Vector3(20f, 0f, 0f);
        Engine.RunFrames(3);
        Assert.Null(rhino.transform.parent);
    }
}

public class HazardTests : PropsTest
{
    [Fact]
    public void DamageAreaHurtsCharactersInItsRadiusAtItsFrequencyExceptExcludedOnes()
    {
        PlayerController near = null, far = null, excluded = null;
        Engine.Build(() =>
        {
            new GameObject("Everything").AddComponent<PathologicalGames.SpawnPool>();
            var area = new GameObject("DamageArea").AddComponent<DamageAreaController>();
            area.infiniteLifespan = true;
            area.particleSystemPrefabs = new GameObject[0];
            area.damageFrequency = 0.5f;
            area.damageAmount = 100f;
            area.damageRadius = 2f;
            area.excludedCharacters = new[] { PlayerController.Character.Slime };
            near = Character("Near", PlayerController.Character.Rhino, new Vector3(1f, 0f, 0f)).GetComponent<PlayerController>();
            far = Character("Far", PlayerController.Character.Rhino, new Vector3(6f, 0f, 0f)).GetComponent<PlayerController>();
            excluded = Character("Slime", PlayerController.Character.Slime, new Vector3(0f, 0f, 1f)).GetComponent<PlayerController>();
        });
        Seconds(0.7f);

        Assert.Equal(800f, near.life);
        Assert.Equal(1000f, far.life);
        Assert.Equal(1000f, excluded.life);
    }
}

public class CameraTests : PropsTest
{
    [Fact]
    public void BulletTimeSlowsTimeForItsDurationThenRestoresTheScale()
    {
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            var rhino = Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
            fsm = Fsm(rhino, "Camera");
            var bulletTime = fsm.Fsm.AddState("BulletTime").AddAction<BulletTime>();
            bulletTime.delayTime = 0f;
            bulletTime.bulletTimeDurationSeconds = 1f;
            bulletTime.slowRate = 0.5f;
            fsm.Fsm.GetState("BulletTime").AddTransition(FsmEvent.Finished.Name, "Done");
            fsm.Fsm.AddState("Done");
        });
        Engine.RunFrames(3);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal("BulletTime", fsm.ActiveStateName);

        Seconds(1.2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Done", fsm.ActiveStateName);
    }
}

public class TimeTests : PropsTest
{
    [Fact]
    public void SlowMotionSlowsTimeAndPhysicsThenStopsByItself()
    {
        SlowMotionManager manager = null;
        Engine.Build(() => manager = new GameObject("SlowMotion").AddComponent<SlowMotionManager>());
        Engine.Frame();

        manager.Enable(new SlowMotionData { slowDownFactor = 0.2f, autoStop = true, duration = 0.5f });
        Engine.RunFrames(2);
        Assert.True(manager.toggled);
        Assert.Equal(0.2f, Time.timeScale, 3);
        Assert.Equal(0.004f, Time.fixedDeltaTime, 4);

        Seconds(0.6f);
        Assert.False(manager.toggled);
        Assert.Equal(1f, Time.timeScale, 3);
        Assert.Equal(0.02f, Time.fixedDeltaTime, 4);
    }

    [Fact]
    public void SetTimeScaleStateOwnsTimeSoSlowMotionWaitsUntilItExits()
    {
        SlowMotionManager manager = null;
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            manager = new GameObject("SlowMotion").AddComponent<SlowMotionManager>();
            fsm = Fsm(new GameObject("Cutscene"), "Time");
            var set = fsm.Fsm.AddState("Frozen").AddAction<SetTimeScale>();
            set.timeScale = 0.1f;
            set.resetOnExit = true;
            fsm.Fsm.GetState("Frozen").AddTransition("GO", "Normal");
            fsm.Fsm.AddState("Normal");
        });
        Engine.Frame();
        Assert.Equal(0.1f, Time.timeScale, 3);

        manager.Enable(new SlowMotionData { slowDownFactor = 0.5f });
        Engine.RunFrames(2);
        Assert.False(manager.toggled);
        Assert.Equal(0.1f, Time.timeScale, 3);

        fsm.SendEvent("GO");
        Assert.Equal(1f, Time.timeScale, 3);
        manager.Enable(new SlowMotionData { slowDownFactor = 0.5f });
        Engine.RunFrames(2);
        Assert.Equal(0.5f, Time.timeScale, 3);
    }
}

public class PostProcessingTests : PropsTest
{
    [Fact]
    public void ManagerSetsTheSceneProfileAndTurnsTheRetroFilterOnTheCamera()
    {
        Camera camera = null;
        PostProcessingManager manager = null;
        var profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
        Engine.Build(() =>
        {
            var cameraObject = new GameObject("MainCamera");
            camera = cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<MainCameraCtrl>();
            cameraObject.AddComponent<GameCameraCtrl>();
            var retro = cameraObject.AddComponent<RetroEffect>();
            retro.ledScale = 4;
            var level = ScriptableObject.CreateInstance<Level>();
            level.sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            manager = new GameObject("PostProcessing").AddComponent<PostProcessingManager>();
            manager.sourceCamera = camera;
            manager.defaultProfiles = new[] { new PostProcessingManager.PostProcessingLevelPair { level = level, profile = profile } };
            manager.effectsData = new PostProcessingManager.EffectDataPair[0];
        });
        Engine.RunFrames(2);
        Assert.Same(profile, camera.GetComponent<PostProcessingBehaviour>().profile);
        var led = camera.GetComponent<Led>();
        Assert.False(led.enabled);
        Assert.Equal(4f, led.Scale);

        manager.ApplyCameraEffect("Retro", true);
        Assert.True(led.enabled);
        Assert.True(camera.GetComponent<AnalogTV>().enabled);
        Assert.True(manager.CameraEffectIsApplied("Retro"));
    }
}

public class EffectTests : PropsTest
{
    [Fact]
    public void SpawnBloodPlacesBloodAndHitEffectFromThePoolAtTheHitPoint()
    {
        GameObject rhino = null;
        var blood = new GameObject("BloodPrefab");
        var hit = new GameObject("HitPrefab");
        Engine.Build(() =>
        {
            new GameObject("Everything").AddComponent<PathologicalGames.SpawnPool>();
            rhino = Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
            var spawn = Fsm(rhino, "Gore").Fsm.AddState("Bleed").AddAction<SpawnBlood>();
            spawn.bloodPrefab = blood;
            spawn.hitPrefab = hit;
            spawn.hitPoint = new Vector3(1f, 2f, 0f);
            spawn.bloodParent = new FsmOwnerDefault();
            spawn.hitParent = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject() };
        });
        Engine.Frame();

        var spawned = new List<Transform>(rhino.transform.GetComponentsInChildren<Transform>());
        var bloodInstance = spawned.Find(t => t.name.StartsWith("BloodPrefab"));
        Assert.NotNull(bloodInstance);
        Assert.Equal(new Vector3(1f, 2f, 0f), bloodInstance.position);
        Assert.Equal(270f, bloodInstance.rotation.eulerAngles.x, 1);
        Assert.DoesNotContain(spawned, t => t.name.StartsWith("HitPrefab"));
        Assert.True(PathologicalGames.PoolManager.Pools["Everything"].IsSpawned(bloodInstance));
    }
}
