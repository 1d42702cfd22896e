/*
 * Builds small scenes of game props, hazards, camera, time and effect components inside
 * Engine.Build, steps frames, then asserts on transforms, FSM state names, life values and the
 * global Time settings. Each fixture derives from PropsTest, whose helpers create gravity-free
 * characters, named PlayMakerFSMs and second-to-frame conversions. Most cases wire PlayMaker
 * states in code: an action is added to a state, transitions name the events it may send, and
 * ActiveStateName then shows which event fired. Several cases read back Time.timeScale and
 * Time.fixedDeltaTime as set by the components.
 */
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
        // Gravity is switched off so a character stays where it was built, and sensor reach, radii
        // and carried offsets can be checked against exact coordinates.
        go.GetComponent<Rigidbody>().useGravity = false;
        return go;
    }

    protected static PlayMakerFSM Fsm(GameObject go, string name)
    {
        // The FSM starts bare; callers add states, actions and transitions through its Fsm
        // afterwards. Its name is what fields such as targetFsmName and targetFsm in the cases
        // below are set to match.
        var fsm = go.AddComponent<PlayMakerFSM>();
        fsm.FsmName = name;
        return fsm;
    }

    protected static void Seconds(float seconds)
    {
        // Converts seconds to frames at 60 frames per second, rounding up so a partial frame still
        // runs: 0.5 s gives 30 frames and 0.1 s gives 6.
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
            // Both thresholds are fractions of life. Under injectionMinLifePercent (0.3)
            // ReadyForInjection is expected, and minLifePercent (0.1) is the floor that damage may
            // not cross.
            junkie.injectionMinLifePercent = 0.3f;
            junkie.minLifePercent = 0.1f;
        });
        // One frame lets the junkie start up before the handler is attached and life is changed.
        Engine.Frame();
        var asks = 0;
        // The handler counts each ReadyForInjection raise. No frame runs between a life assignment
        // and its assertion, so the raise is expected at the moment life is set.
        junkie.ReadyForInjection += (s, e) => asks++;
        var player = junkie.PlayerCtrl;

        // 500 stays above the injection threshold, so no ask is counted. 250 drops under it and
        // counts one.
        player.life = 500f;
        Assert.Equal(0, asks);
        player.life = 250f;
        Assert.Equal(1, asks);
        // 50 would cross the floor, so the hit is expected to be refunded and life to stay at 250,
        // while a second ask is still counted.
        player.life = 50f;
        Assert.Equal(250f, player.life);
        Assert.Equal(2, asks);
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
            // With a rotationRate of 5, the barrel is first given 0.5 s to get going. The next 0.1
            // s must then turn it by more than 5 degrees.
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
            // A 90° roll about Z lays the barrel on its side. The last check resets the rotation
            // to identity and, after one frame, expects IsHorizontal to follow the transform back
            // to false.
            barrel.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
            barrel.AddComponent<MeshRenderer>();
            barrel.AddComponent<BarrelProperties>();
            fsm = Fsm(barrel, "Barrel");
            var countdown = fsm.Fsm.AddState("Countdown").AddAction<BarrelExplosionCountdown>();
            // Two steps of 0.5 s put the explosion near 1 s, so the FSM is still in Countdown at
            // 0.8 s and in Exploded by 1.2 s. EXPLODE goes to the FSM named Barrel, which is the
            // barrel's own, and its Countdown state maps that event to Exploded.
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

    // SensePlayerBarrel entered before its Barrel variable holds a barrel waits, and a fighter stepping in is not taken.
    [Fact]
    public void SensePlayerBarrelWithNoBarrelStoredWaits()
    {
        GameObject sheep = null;
        PlayMakerFSM tree = null;
        Engine.Build(() =>
        {
            var rhino = Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
            var reach = new GameObject("Reach");
            reach.transform.SetParent(rhino.transform, false);
            reach.AddComponent<SphereCollider>().isTrigger = true;
            var sensor = reach.AddComponent<PlayerSensor>();
            // The sheep starts 20 m away, outside the rhino's Reach trigger, so nothing is inside
            // it when SENSE is sent.
            sheep = Character("Sheep", PlayerController.Character.SheepNew, new Vector3(20f, 0f, 0f));
            tree = Fsm(rhino, "ActionTree");
            tree.Fsm.AddState("Idle").AddTransition("SENSE", "Sense");
            var sense = tree.Fsm.AddState("Sense").AddAction<SensePlayerBarrel>();
            sense.playerSensorVar = new FsmObject { Value = sensor };
            sense.sensedEvent = FsmEvent.GetFsmEvent("FOUND");
            // sensedPlayer is bound to the tree's Barrel variable, which nothing assigns, so Sense
            // is entered with no barrel stored.
            sense.sensedPlayer = tree.FsmVariables.GetFsmGameObject("Barrel");
            tree.Fsm.GetState("Sense").AddTransition("FOUND", "Found");
            tree.Fsm.AddState("Found");
        });
        Engine.RunFrames(2);

        tree.SendEvent("SENSE");
        // The sheep is moved next to the rhino. The state still being Sense three frames later
        // shows that FOUND was not sent.
        sheep.transform.position = new Vector3(0.5f, 0f, 0f);
        Engine.RunFrames(3);
        Assert.Equal("Sense", tree.ActiveStateName);
    }

    [Fact]
    public void BarrelLyingAtXNinetyIsHorizontal()
    {
        BarrelProperties barrel = null;
        Engine.Build(() =>
        {
            var go = new GameObject("Barrel");
            // This barrel is laid down by a 90° turn about X, where the other horizontal case
            // turns it about Z.
            go.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            barrel = go.AddComponent<BarrelProperties>();
        });
        Engine.Frame();

        Assert.True(barrel.IsHorizontal);
    }

    // BarrelGrabExplosionController, one level above the grabbed barrel's FSMs, explodes it once in a grab state.
    [Fact]
    public void GrabExplosionReachesTheFsmsOfTheChildBarrel()
    {
        PlayMakerFSM reactions = null;
        Engine.Build(() =>
        {
            var ctrl = new GameObject("BarrelRoot").AddComponent<BarrelGrabExplosionController>();
            // targetFsm, targetReactionsFsm and targetEvent name the child barrel's FSMs and the
            // event to send. targetStates lists the ActionTree states that count as grabbed, and
            // with enableExplosionReaction on, the Reactions FSM is expected to receive EXPLODE.
            ctrl.targetFsm = "ActionTree";
            ctrl.targetReactionsFsm = "Reactions";
            ctrl.targetEvent = "EXPLODE";
            ctrl.targetStates = new[] { "Grabbed" };
            ctrl.enableExplosionReaction = true;
            var barrel = new GameObject("Barrel");
            barrel.transform.SetParent(ctrl.transform, false);
            // Grabbed is the only state of the child's ActionTree, so the barrel is in a listed
            // grab state from the start and no event is needed.
            Fsm(barrel, "ActionTree").Fsm.AddState("Grabbed");
            reactions = Fsm(barrel, "Reactions");
            reactions.Fsm.AddState("Ready").AddTransition("EXPLODE", "Exploded");
            reactions.Fsm.AddState("Exploded");
        });
        // Reactions moving from Ready to Exploded within two frames shows the event crossed from
        // the root object to the FSM on its child.
        Engine.RunFrames(2);

        Assert.Equal("Exploded", reactions.ActiveStateName);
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
            // REARM leads from Exploded back into Countdown. The second run must again take both
            // 0.5 s steps, so it is still counting 0.8 s after rearming and has exploded by 1.2 s.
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

    [Fact]
    public void RemoveBarrelConstraintsFreesTheBarrelInTheRunSensor()
    {
        Rigidbody barrel = null;
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            var rhino = Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
            var triggers = new GameObject("Triggers");
            triggers.transform.SetParent(rhino.transform, false);
            // The sensor is a child named BarrelRunSensor under a Triggers child of the rhino,
            // with a trigger box and a BarrelLandSensor. The barrel at the same origin has its own
            // box collider, so the two overlap from the first frame.
            var sensor = new GameObject("BarrelRunSensor");
            sensor.transform.SetParent(triggers.transform, false);
            sensor.AddComponent<BoxCollider>().isTrigger = true;
            sensor.AddComponent<BarrelLandSensor>();
            var go = new GameObject("Barrel");
            go.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            go.AddComponent<BarrelProperties>();
            barrel = go.AddComponent<Rigidbody>();
            barrel.useGravity = false;
            // Rotation starts frozen, and the first assertion shows that three frames alone leave
            // the constraints unchanged.
            barrel.constraints = RigidbodyConstraints.FreezeRotation;
            fsm = Fsm(rhino, "ActionTree");
            fsm.Fsm.AddState("Idle").AddTransition("RUN", "Run");
            fsm.Fsm.AddState("Run").AddAction<RemoveBarrelConstraints>();
        });
        Engine.RunFrames(3);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, barrel.constraints);

        // No frame runs before the assertion, so the constraints are expected to clear as the Run
        // state is entered.
        fsm.SendEvent("RUN");

        Assert.Equal(RigidbodyConstraints.None, barrel.constraints);
    }

    // J26: riding a barrel snaps it under the rider and spins it, on every ride, not only the first.
    [Fact]
    public void ASecondBarrelRideStillCarriesAndSpinsTheBarrel()
    {
        GameObject rider = null, barrel = null;
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            rider = Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
            var triggers = new GameObject("Triggers");
            triggers.transform.SetParent(rider.transform, false);
            var sensor = new GameObject("BelowBarrelSensor");
            sensor.transform.SetParent(triggers.transform, false);
            // The sensor sits 1 m below the rider, exactly where the lying barrel is placed, so
            // the barrel is inside it from the start.
            sensor.transform.localPosition = new Vector3(0f, -1f, 0f);
            sensor.AddComponent<BoxCollider>().isTrigger = true;
            sensor.AddComponent<BarrelLandSensor>();

            barrel = new GameObject("Barrel");
            barrel.transform.position = new Vector3(0f, -1f, 0f);
            barrel.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
            barrel.AddComponent<MeshRenderer>();
            barrel.AddComponent<BoxCollider>();
            barrel.AddComponent<Rigidbody>().useGravity = false;
            barrel.AddComponent<BarrelProperties>();

            fsm = Fsm(rider, "ActionTree");
            fsm.Fsm.AddState("Stand").AddTransition("RIDE", "Ride");
            // BarrelToCharacter is the snap mode in which the barrel is carried under the rider.
            // The Ride and Stand transitions let the loop enter Ride twice.
            fsm.Fsm.AddState("Ride").AddAction<BarrelRunner>().snapType = BarrelRunner.ESnapType.BarrelToCharacter;
            fsm.Fsm.GetState("Ride").AddTransition("STOP", "Stand");
        });
        Engine.RunFrames(3);

        for (var ride = 1; ride <= 2; ride++)
        {
            fsm.SendEvent("RIDE");
            // Each ride shifts the rider 0.3 m right. Within 5 frames the barrel's x must match
            // the new rider x to three decimals, and its rotation must differ from the pose
            // captured just before.
            rider.transform.position += new Vector3(0.3f, 0f, 0f);
            var turn = barrel.transform.rotation;
            Engine.RunFrames(5);
            Assert.Equal(rider.transform.position.x, barrel.transform.position.x, 3);
            Assert.True(Quaternion.Angle(turn, barrel.transform.rotation) > 0f);
            // STOP returns the FSM to Stand, and one frame runs before the next ride begins.
            fsm.SendEvent("STOP");
            Engine.Frame();
        }
    }
}

public class BarrelLandingTests : PropsTest
{
    // r5 SenseLandOnBarrel: a barrel landed on counts only when it passes the action's barrel-type conditions.
    [Fact]
    public void LandingOnABarrelCountsOnlyForTheTypesItsConditionsAllow()
    {
        GameObject rhino = null, normal = null, nitro = null;
        PlayMakerFSM tree = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
            var feet = new GameObject("Feet");
            feet.transform.SetParent(rhino.transform, false);
            feet.AddComponent<SphereCollider>().isTrigger = true;
            // The Feet child carries a sphere trigger with a PlayerSensor, and the action finds it
            // through sensorName.
            feet.AddComponent<PlayerSensor>();
            tree = Fsm(rhino, "ActionTree");
            tree.Fsm.AddState("Jump").AddTransition("ON_BARREL", "OnBarrel");
            tree.Fsm.AddState("OnBarrel");
            var sense = tree.Fsm.GetState("Jump").AddAction<SenseLandOnBarrel>();
            sense.sensorName = "Feet";
            sense.onBarrelEvent = FsmEvent.GetFsmEvent("ON_BARREL");
            sense.storeSensedEntity = new FsmGameObject();
            // The BarrelTypeCondition asset allows only Nitro and is passed as the single entry of
            // the action's conditions array.
            var onlyNitro = ScriptableObject.CreateInstance<ZalveLor.Conditions.BarrelTypeCondition>();
            onlyNitro.allowedTypes = new[] { BarrelProperties.EBarrelType.Nitro };
            sense.conditions = new FsmArray { Values = new object[] { onlyNitro } };
            // Both barrels are Environment characters with BarrelProperties, starting 10 m and 20
            // m away, out of the feet trigger's reach.
            normal = Character("Normal", PlayerController.Character.Environment, new Vector3(10f, 0f, 0f));
            normal.AddComponent<BarrelProperties>();
            nitro = Character("Nitro", PlayerController.Character.Environment, new Vector3(20f, 0f, 0f));
            // barrelType is a non-public instance field, so reflection is used to make the second
            // barrel Nitro. The first barrel keeps its default type.
            typeof(BarrelProperties).GetField("barrelType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(nitro.AddComponent<BarrelProperties>(), BarrelProperties.EBarrelType.Nitro);
        });
        Engine.RunFrames(2);

        // The normal barrel is moved onto the feet first, and the state staying Jump shows it
        // fails the condition. Moving the Nitro barrel there afterwards is expected to fire
        // ON_BARREL.
        normal.transform.position = Vector3.zero;
        Engine.RunFrames(3);
        Assert.Equal("Jump", tree.ActiveStateName);

        nitro.transform.position = Vector3.zero;
        Engine.RunFrames(3);
        Assert.Equal("OnBarrel", tree.ActiveStateName);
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
            // The 4×2×4 box around the platform's origin contains the rhino standing at the world
            // origin, so it counts as on the platform from the first frames.
            platform.AddComponent<BoxCollider>().size = new Vector3(4f, 2f, 4f);
            platform.AddComponent<PlayerSensor>();
            platform.AddComponent<MovingPlatformCtrl>();
            rhino = Character("Rhino", PlayerController.Character.Rhino, new Vector3(0f, 0f, 0f));
        });
        Engine.RunFrames(3);
        // The rhino is expected to be reparented to Carrier, the platform's parent, not to the
        // platform object itself.
        Assert.Same(carrier.transform, rhino.transform.parent);

        // No frame runs here. The rhino follows Carrier only because it is now a child transform,
        // so its world x becomes 3.
        carrier.transform.position = new Vector3(3f, 0f, 0f);
        Assert.Equal(3f, rhino.transform.position.x, 3);

        // Setting the world position to x = 20 takes the rhino out of the box. After three frames
        // its parent is expected to be none again, as it was when built.
        rhino.transform.position = new Vector3(20f, 0f, 0f);
        Engine.RunFrames(3);
        Assert.Null(rhino.transform.parent);
    }

    [Fact]
    public void DestroyableObjectRemovesItsWholeObject()
    {
        DestroyableObjectCtrl ctrl = null;
        Engine.Build(() => ctrl = new GameObject("Crate").AddComponent<DestroyableObjectCtrl>());
        Engine.Frame();
        var crate = ctrl.gameObject;

        ctrl.DestroySelf();
        // One frame is run because Unity completes object destruction at the end of a frame. The
        // == null comparison uses Unity's overloaded equality, which is true for a destroyed
        // object, and the whole crate GameObject, not just the component, is expected gone.
        Engine.Frame();

        Assert.True(crate == null);
    }
}

public class GateLookupTests : PropsTest
{
    // GetClosestGate stores the nearest gate and finishes, so the state's FINISHED transition is taken.
    [Fact]
    public void GetClosestGateStoresTheNearestGateAndFinishes()
    {
        PlayMakerFSM fsm = null;
        GameObject near = null;
        Engine.Build(() =>
        {
            near = new GameObject("NearGate");
            // The near gate stands 3 m from the rhino at the origin and the far one 30 m, so the
            // stored gate must be the near one.
            near.transform.position = new Vector3(3f, 0f, 0f);
            near.AddComponent<AudioSource>();
            near.AddComponent<GateCtrl>();
            var far = new GameObject("FarGate");
            far.transform.position = new Vector3(30f, 0f, 0f);
            far.AddComponent<AudioSource>();
            far.AddComponent<GateCtrl>();
            var rhino = Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
            fsm = Fsm(rhino, "Gates");
            fsm.Fsm.AddState("Find").AddAction<GetClosestGate>().storeObject = fsm.FsmVariables.GetFsmGameObject("gate");
            // The transition listens for the built-in FINISHED event. Reaching Found shows the
            // action finished within the same two frames in which it stored the gate.
            fsm.Fsm.GetState("Find").AddTransition(FsmEvent.Finished.Name, "Found");
            fsm.Fsm.AddState("Found");
        });
        Engine.RunFrames(2);

        Assert.Same(near, fsm.FsmVariables.GetFsmGameObject("gate").Value);
        Assert.Equal("Found", fsm.ActiveStateName);
    }

    // GatePlayerListener whose entry check leaves its state at once no longer hears the sensor: a player stepping in later sends nothing.
    [Fact]
    public void GatePlayerListenerLeftOnEntryHearsNoLaterPlayer()
    {
        PlayMakerFSM fsm = null;
        GameObject rhino = null;
        Engine.Build(() =>
        {
            var gate = new GameObject("Gate");
            var sensor = new GameObject("Sensor");
            sensor.transform.SetParent(gate.transform, false);
            sensor.AddComponent<BoxCollider>().isTrigger = true;
            sensor.AddComponent<PlayerSensor>();
            // The rhino starts 20 m away, so the sensor is empty when Watch is entered, and NONE
            // moves the FSM to Closed.
            rhino = Character("Rhino", PlayerController.Character.Rhino, new Vector3(20f, 0f, 0f));
            fsm = Fsm(gate, "Gate");
            var listener = fsm.Fsm.AddState("Watch").AddAction<GatePlayerListener>();
            listener.somePlayersEvent = FsmEvent.GetFsmEvent("SOME");
            listener.noPlayersEvent = FsmEvent.GetFsmEvent("NONE");
            fsm.Fsm.GetState("Watch").AddTransition("NONE", "Closed");
            // Closed does have a SOME transition to Open, so staying in Closed after the rhino
            // walks in shows SOME was never sent.
            fsm.Fsm.AddState("Closed").AddTransition("SOME", "Open");
            fsm.Fsm.AddState("Open");
        });
        Engine.RunFrames(2);
        Assert.Equal("Closed", fsm.ActiveStateName);

        rhino.transform.position = Vector3.zero;
        Engine.RunFrames(3);
        Assert.Equal("Closed", fsm.ActiveStateName);
    }
}

public class TeleporterTests : PropsTest
{
    /// <summary>A 2 m trigger zone at the origin whose end point lies 10 m to the right, outside it.</summary>
    static GameObject Zone(out Transform end)
    {
        var zone = new GameObject("Teleporter");
        zone.AddComponent<BoxCollider>().isTrigger = true;
        // A size of 2 on each axis gives extents of 1 m about the origin, so the end point at x =
        // 10 lies well outside the trigger.
        zone.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        end = new GameObject("End").transform;
        end.position = new Vector3(10f, 0f, 0f);
        return zone;
    }

    // r6 PlayerTeleporterCtrl: the player is carried all the way to the end point even after leaving the zone on the way.
    [Fact]
    public void PlayerTeleporterCarriesThePlayerToTheEndPoint()
    {
        GameObject rhino = null;
        Engine.Build(() =>
        {
            Transform end;
            var teleporter = Zone(out end).AddComponent<ZalveLor.NewZalveLor.Scripts.Controllers.PlayerTeleporterCtrl>();
            // Only Rhino characters are allowed. The move takes 0.5 s, so the 1 s stepped
            // afterwards leaves time for it to end at x = 10. The empty toActivateOnEnter array
            // means nothing extra is switched on.
            teleporter.allowedCharacters = new[] { PlayerController.Character.Rhino };
            teleporter.movementDuration = 0.5f;
            teleporter.endPoint = end;
            teleporter.setKinematic = true;
            teleporter.toActivateOnEnter = new GameObject[0];
            rhino = Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
        });
        Seconds(1f);

        Assert.Equal(10f, rhino.transform.position.x, 3);
    }

    // r5 TrashBinTeleporterCtrl: the same for a trash bin.
    [Fact]
    public void TrashBinTeleporterCarriesTheBinToTheEndPoint()
    {
        GameObject bin = null;
        Engine.Build(() =>
        {
            Transform end;
            // The same zone and timing are used as for the player teleporter, with no character
            // filter set.
            var teleporter = Zone(out end).AddComponent<TrashBinTeleporterCtrl>();
            teleporter.movementDuration = 0.5f;
            teleporter.endPoint = end;
            teleporter.toActivateOnEnter = new GameObject[0];
            bin = new GameObject("TrashBin");
            // The bin is given every part TrashBinCtrl holds as a field: main collider, mesh,
            // colliders and their flattened variants, dust particles, a ground checker child and a
            // range sensor. Each part is a bare GameObject here.
            bin.AddComponent<Rigidbody>().isKinematic = true;
            var ctrl = bin.AddComponent<TrashBinCtrl>();
            ctrl.mainCollider = bin.AddComponent<BoxCollider>();
            ctrl.mesh = new GameObject("Mesh");
            ctrl.colliders = new GameObject("Colliders");
            ctrl.compressedMesh = new GameObject("FlatMesh");
            ctrl.compressedColliders = new GameObject("FlatColliders");
            ctrl.groundHitParticles = new GameObject("Dust");
            var ground = new GameObject("Ground");
            ground.transform.SetParent(bin.transform, false);
            ground.AddComponent<SquareGroundChecker>();
            ctrl.reactionRangeSensor = new GameObject("Range").AddComponent<PlayerSensor>();
        });
        Seconds(1f);

        Assert.Equal(10f, bin.transform.position.x, 3);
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
            // A SpawnPool on an object named Everything is built with the area, as in the effect
            // cases, which look the pool up as Pools["Everything"].
            new GameObject("Everything").AddComponent<PathologicalGames.SpawnPool>();
            var area = new GameObject("DamageArea").AddComponent<DamageAreaController>();
            area.infiniteLifespan = true;
            area.particleSystemPrefabs = new GameObject[0];
            // One hit of 100 lands every 0.5 s. In 0.7 s the near rhino, 1 m away and inside the 2
            // m radius, is expected to take two hits: 1000 − 200 = 800.
            area.damageFrequency = 0.5f;
            area.damageAmount = 100f;
            area.damageRadius = 2f;
            area.excludedCharacters = new[] { PlayerController.Character.Slime };
            near = Character("Near", PlayerController.Character.Rhino, new Vector3(1f, 0f, 0f)).GetComponent<PlayerController>();
            // The far rhino at 6 m is outside the radius. The slime at 1 m is inside it but
            // excluded by character type, so both keep 1000.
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
            // With no delay, a 1 s duration and half speed, timeScale is expected to be 0.5 within
            // three frames. After 1.2 s more it should be back to 1, with FINISHED leading to
            // Done.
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

public class CameraShakeTests : PropsTest
{
    // CameraShakeSmooth shakes the main camera around where it stands, wherever the level is.
    [Fact]
    public void SmoothShakeStaysAroundTheCamerasPosition()
    {
        GameObject camera = null;
        Engine.Build(() =>
        {
            camera = new GameObject("MainCamera");
            camera.AddComponent<Camera>();
            camera.tag = "MainCamera";
            // The camera stands far from the origin, at (100, 50, −10). A shake centred on the
            // origin would put it tens of metres away, while the assertion allows under 1 m from
            // its start.
            camera.transform.position = new Vector3(100f, 50f, -10f);
            var rhino = Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
            var shake = Fsm(rhino, "Camera").Fsm.AddState("Shake").AddAction<CameraShakeSmooth>();
            shake.stepSpeed = 0.5f;
            // A 0.15 s duration is 9 frames at the 60 frames per second that Seconds assumes, so
            // the 15 frames run cover the end of the shake.
            shake.duration = 0.15f;
        });
        Engine.RunFrames(15);

        Assert.True(Vector3.Distance(new Vector3(100f, 50f, -10f), camera.transform.position) < 1f, "camera at " + camera.transform.position);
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

        // A slowDownFactor of 0.2 scales both values: timeScale becomes 0.2 and fixedDeltaTime
        // becomes 0.02 × 0.2 = 0.004. After 0.6 s, past the 0.5 s duration, auto-stop is expected
        // to restore 1 and 0.02.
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
    public void AnEndedSlowdownsAutoStopDoesNotCutTheNextOneShort()
    {
        SlowMotionManager manager = null;
        Engine.Build(() => manager = new GameObject("SlowMotion").AddComponent<SlowMotionManager>());
        Engine.Frame();
        manager.Enable(new SlowMotionData { slowDownFactor = 0.2f, autoStop = true, duration = 0.5f });
        Engine.RunFrames(2);
        // The first slowdown is switched off by hand, well before its 0.5 s auto-stop is due.
        manager.Disable();

        // The second slowdown has no autoStop. 0.6 s later it must still be on at 0.5, so the
        // first slowdown's pending stop must not end it.
        manager.Enable(new SlowMotionData { slowDownFactor = 0.5f });
        Seconds(0.6f);

        Assert.True(manager.toggled);
        Assert.Equal(0.5f, Time.timeScale, 3);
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
            // resetOnExit is set, so leaving Frozen is expected to put timeScale back to 1.
            set.timeScale = 0.1f;
            set.resetOnExit = true;
            fsm.Fsm.GetState("Frozen").AddTransition("GO", "Normal");
            fsm.Fsm.AddState("Normal");
        });
        Engine.Frame();
        Assert.Equal(0.1f, Time.timeScale, 3);

        // While the SetTimeScale state is active, Enable is expected to have no effect: toggled
        // stays false and the scale stays at 0.1.
        manager.Enable(new SlowMotionData { slowDownFactor = 0.5f });
        Engine.RunFrames(2);
        Assert.False(manager.toggled);
        Assert.Equal(0.1f, Time.timeScale, 3);

        // The reset to 1 is asserted with no frame run, so it happens on the GO transition itself.
        // Only after that does a new Enable reach 0.5.
        fsm.SendEvent("GO");
        Assert.Equal(1f, Time.timeScale, 3);
        manager.Enable(new SlowMotionData { slowDownFactor = 0.5f });
        Engine.RunFrames(2);
        Assert.Equal(0.5f, Time.timeScale, 3);
    }

    [Fact]
    public void SetTimeScaleScalesThePhysicsStepByItsFixedScale()
    {
        Engine.Build(() =>
        {
            new GameObject("SlowMotion").AddComponent<SlowMotionManager>();
            var set = Fsm(new GameObject("Cutscene"), "Time").Fsm.AddState("Slow").AddAction<SetTimeScale>();
            set.timeScale = 0.5f;
            set.setFixedTimeScale = true;
            // With a fixedTimeScale of 0.5, the physics step becomes 0.02 × 0.5 = 0.01.
            set.fixedTimeScale = 0.5f;
        });
        Engine.Frame();

        Assert.Equal(0.01f, Time.fixedDeltaTime, 4);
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
            // ledScale 4 on RetroEffect is expected to reach the Led component as Scale 4, while
            // Led itself stays disabled until the effect is applied.
            retro.ledScale = 4;
            var level = ScriptableObject.CreateInstance<Level>();
            // The level's sceneName is the active scene's name, so this level/profile pair is the
            // one matched for the running scene.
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

        // Applying Retro is expected to enable both Led and AnalogTV on the camera, and
        // CameraEffectIsApplied reports it under the same name.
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
        // The prefabs are created outside Engine.Build and handed to the action. Spawned copies
        // are later found by name prefix.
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
            // bloodParent keeps the default owner, so the blood copy is expected under the rhino.
            // hitParent points at a GameObject variable with no value, and no HitPrefab copy is
            // expected among the rhino's children.
            spawn.bloodParent = new FsmOwnerDefault();
            spawn.hitParent = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject() };
        });
        Engine.Frame();

        var spawned = new List<Transform>(rhino.transform.GetComponentsInChildren<Transform>());
        var bloodInstance = spawned.Find(t => t.name.StartsWith("BloodPrefab"));
        Assert.NotNull(bloodInstance);
        // The blood copy is expected at hitPoint (1, 2, 0), with an X angle of 270, and registered
        // as spawned in the Everything pool.
        Assert.Equal(new Vector3(1f, 2f, 0f), bloodInstance.position);
        Assert.Equal(270f, bloodInstance.rotation.eulerAngles.x, 1);
        Assert.DoesNotContain(spawned, t => t.name.StartsWith("HitPrefab"));
        Assert.True(PathologicalGames.PoolManager.Pools["Everything"].IsSpawned(bloodInstance));
    }

    // r5 SpawnVisualEffect: a kept-facing effect is mirrored, and its offset flipped, only for a character facing left.
    [Theory]
    [InlineData(false, -1f)]
    [InlineData(true, 1f)]
    public void SpawnVisualEffectFollowsTheCharactersFacing(bool facingRight, float side)
    {
        GameObject rhino = null;
        PlayMakerFSM fx = null;
        SpawnVisualEffect spawn = null;
        var dust = new GameObject("DustPrefab");
        Engine.Build(() =>
        {
            new GameObject("Everything").AddComponent<PathologicalGames.SpawnPool>();
            // VisualFXManager maps the id Dust to the dust prefab, which the action's fxName
            // selects.
            new GameObject("VFX").AddComponent<VisualFXManager>().references = new[] { new VisualFXManager.VisualFXReference { id = "Dust", prefab = dust } };
            rhino = Character("Rhino", PlayerController.Character.Rhino, new Vector3(3f, 0f, 0f));
            fx = Fsm(rhino, "Fx");
            var fsm = fx.Fsm;
            fsm.AddState("Idle").AddTransition("DUST", "Dust");
            spawn = fsm.AddState("Dust").AddAction<SpawnVisualEffect>();
            spawn.fxName = "Dust";
            spawn.spawnTarget = new FsmOwnerDefault();
            spawn.parent = false;
            spawn.keepFacing = true;
            spawn.flipRotation = false;
            // The effect is offset 1 m to the right with unit scale and is not parented.
            // keepFacing is what ties its side and mirroring to the character's facing.
            spawn.position = new Vector3(1f, 0f, 0f);
            spawn.scale = Vector3.one;
            spawn.delay = 0f;
            spawn.instantiated = new FsmGameObject();
        });
        Engine.Frame();
        // Facing is set after the first frame and before DUST is sent, so the spawn reads the
        // value under test.
        rhino.GetComponent<PlayerController>().facingRight = facingRight;

        fx.SendEvent("DUST");
        Engine.Frame();

        var effect = spawn.instantiated.Value.transform;
        // With the rhino at x = 3, facing right gives side 1, so the effect sits at x = 4 with
        // scale x 1. Facing left gives side −1, so it sits at x = 2 with scale x −1.
        Assert.Equal(3f + side, effect.position.x, 3);
        Assert.Equal(side, effect.localScale.x, 3);
    }
}
