/*
 * Exercises the game's presentation layer: Spine animation driven from FSM actions, camera intro,
 * zoom and target handover, hit effects, pooled audio and level music, timelines, HUD widgets,
 * prompts, pause menus and navigation, the debug consoles, events, achievements, message boxes,
 * quick-time sliders, dialogue, tutorials and the train-station story. Each test assembles only
 * the objects it needs inside Engine.Build, often after Boot, then advances the world with
 * Engine.RunFrames or Engine.Frame while InputScript holds buttons down, and asserts on component
 * state. The static helpers Sound, OldMenu, GameUi and StoryTests.Create/Story build shared rigs
 * and are called by tests in several classes. Timing assertions count frames, and the file's own
 * comments read 30 frames as 0.5 s, so the worked figures here take a frame as 1/60 s.
 */
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using Rewired;
using Rewired.Integration.UnityUI;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;
using ZalveLor;
using ZalveLor.NewZalveLor.Scripts.Controllers;
using ZalveLor.Sensors;

/// <summary>J33: the ActionTree's PlayAnimation actions drive Rhino's Spine animation and end the punch state.</summary>
public class AnimationTests : GameTest
{
    /// <summary>
    /// Two asserts per stage: straight after the press the tree must be in Punch with the punch
    /// clip, and 30 frames (0.5 s) later back in Idle with the idle clip. A punch clip or end
    /// transition that lasted longer than that would fail the second pair.
    /// </summary>
    [Fact]
    public void PunchPlaysItsAnimationAndItsEndReturnsToIdle()
    {
        Boot();
        var rhino = PlayersManager.Instance.MainPlayer;
        // Single throws unless exactly one FSM on the player is named ActionTree, so the lookup
        // also checks that there is only one.
        var tree = rhino.GetComponents<PlayMakerFSM>().Single(f => f.FsmName == "ActionTree");

        // The press is held across two frames and released before the first assert, which reads
        // the tree without running another frame.
        InputScript.Set(0, "Punch", 1f);
        Engine.RunFrames(2);
        InputScript.Set(0, "Punch", 0f);
        Assert.Equal("Punch", tree.ActiveStateName);
        Assert.Equal("punch", rhino.AnimationCtrl.currAnimation);

        Engine.RunFrames(30);
        Assert.Equal("Idle", tree.ActiveStateName);
        Assert.Equal("idle", rhino.AnimationCtrl.currAnimation);
    }

    // A PlayAnimation with an empty name is skipped: its state finishes and the next state's animation plays.
    [Fact]
    public void PlayAnimationWithAnEmptyNameFinishesItsState()
    {
        // Declared outside the Build lambda so the asserts after it can reach the objects the
        // lambda creates.
        PlayMakerFSM fsm = null;
        GameObject rhino = null;
        Engine.Build(() =>
        {
            rhino = Scenes.Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
            fsm = rhino.AddComponent<PlayMakerFSM>();
            // Pose is added first; these tests rely on the first state added being the one the FSM
            // starts in. Its only way out is the FINISHED transition below, so reaching Idle shows
            // the empty-named action finished its state.
            fsm.Fsm.AddState("Pose").AddAction<PlayAnimation>().name = "";
            // FsmEvent.Finished is the event PlayMaker sends when every action of a state has
            // finished, so this transition fires only once the PlayAnimation does.
            fsm.Fsm.GetState("Pose").AddTransition(HutongGames.PlayMaker.FsmEvent.Finished.Name, "Idle");
            fsm.Fsm.AddState("Idle").AddAction<PlayAnimation>().name = "idle";
        });
        Engine.RunFrames(2);

        Assert.Equal("Idle", fsm.ActiveStateName);
        // The animation is read through the PlayerController on the object Scenes.Character
        // returned, the same one the FSM was added to.
        Assert.Equal("idle", rhino.GetComponent<PlayerController>().AnimationCtrl.currAnimation);
    }

    // ApplyBoneMotion at the animation's end moves the root forward to where the bone went, not back.
    [Fact]
    public void BoneMotionMovesTheRootToWhereTheBoneEnded()
    {
        GameObject rhino = null;
        Engine.Build(() =>
        {
            rhino = Scenes.Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
            // Gravity is off so the only thing that moves the root is the bone motion being
            // measured.
            rhino.GetComponent<Rigidbody>().useGravity = false;
            // Gives the character's skeleton data a bone named motion, with 1.5 passed in; the
            // assert expects the root, built at x = 0, to end at x = 1.5, the same figure.
            rhino.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().skeletonDataAsset.GetSkeletonData(true).AddBone("motion", 1.5f);
            var lunge = rhino.AddComponent<PlayMakerFSM>().Fsm.AddState("Lunge");
            // Both actions sit in the one state, so ApplyBoneMotion works on the punch clip
            // started beside it; 40 frames (about 0.67 s) are expected to reach that clip's end.
            lunge.AddAction<PlayAnimation>().name = "punch";
            lunge.AddAction<ApplyBoneMotion>().boneName = "motion";
        });
        Engine.RunFrames(40);

        // The precision argument of 3 makes xUnit compare the two values rounded to three
        // decimals.
        Assert.Equal(1.5f, rhino.transform.position.x, 3);
    }

    // A WaitAnimationEnd entered once the animation is already over (none plays here) ends its state at once.
    [Fact]
    public void WaitAnimationEndOnAnEndedAnimationFinishesItsState()
    {
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            fsm = Scenes.Character("Rhino", PlayerController.Character.Rhino, Vector3.zero).AddComponent<PlayMakerFSM>();
            // With no PlayAnimation before it, two frames are enough only if WaitAnimationEnd
            // finishes on entry or on its first update.
            fsm.Fsm.AddState("Wait").AddAction<WaitAnimationEnd>();
            fsm.Fsm.GetState("Wait").AddTransition(HutongGames.PlayMaker.FsmEvent.Finished.Name, "Done");
            fsm.Fsm.AddState("Done");
        });
        Engine.RunFrames(2);

        Assert.Equal("Done", fsm.ActiveStateName);
    }

    // Queuing an animation takes its window from the queued clip and leaves the playing one where it is.
    [Fact]
    public void AddAnimationLeavesThePlayingAnimationWhereItIs()
    {
        PlayerController rhino = null;
        // The character is built bare, without Boot, and two frames let it start before the
        // animation calls.
        Engine.Build(() => rhino = Scenes.Character("Rhino", PlayerController.Character.Rhino, Vector3.zero).GetComponent<PlayerController>());
        Engine.RunFrames(2);
        // walk loops, so ten frames later it is still playing and its time is captured for the
        // comparison below.
        rhino.AnimationCtrl.setAnimation("walk", true);
        Engine.RunFrames(10);
        var walked = rhino.AnimationCtrl.time;

        // Queues idle, looping, with 0.5 and 1 as its start and end and absStartTime set; no frame
        // runs before the asserts.
        rhino.AnimationCtrl.AddAnimation("idle", true, 0.5f, 1f, absStartTime: true);

        Assert.Equal("walk", rhino.AnimationCtrl.currAnimation);
        // Exact float equality with no frame in between: the AddAnimation call itself must leave
        // the playing clip's time untouched.
        Assert.Equal(walked, rhino.AnimationCtrl.time);
        // normalizedStartTime already holds the queued 0.5 straight after the call, before idle
        // has started.
        Assert.Equal(0.5f, rhino.AnimationCtrl.normalizedStartTime);
    }

    // A second hit pause while the first is still holding the animation hands back the running time scale when it ends.
    [Fact]
    public void OverlappingHitPausesResumeTheAnimation()
    {
        Boot();
        var rhino = PlayersManager.Instance.MainPlayer;
        // AutoPauseAnimationCtrl is added to the booted main player, whose life drops below start
        // the pauses.
        rhino.gameObject.AddComponent<AutoPauseAnimationCtrl>();

        // Lowering life is the hit; three frames later the animation's timeScale must be 0.
        rhino.life -= 10f;
        Engine.RunFrames(3);
        Assert.Equal(0f, rhino.AnimationCtrl.timeScale);
        // The second hit comes while the scale is still 0 from the first pause. Had that 0 been
        // what the second pause hands back, the assert of 1 after 60 more frames (1 s) would fail.
        rhino.life -= 10f;
        Engine.RunFrames(60);

        Assert.Equal(1f, rhino.AnimationCtrl.timeScale);
    }
}

/// <summary>J29: the older intro camera waits on its title until a player releases Pause.</summary>
public class CameraIntroTests : GameTest
{
    /// <summary>
    /// GamePanel, IntroPanel and PressKey are created only by name, with no reference handed to
    /// CameraIntroAnimation, so renaming them changes what it finds. The InputManager is there for
    /// the Pause read, and FollowPlayerAction starts disabled.
    /// </summary>
    [Fact]
    public void IntroStaysUntilPauseIsReleased()
    {
        GameObject introPanel = null;
        Engine.Build(() =>
        {
            new GameObject("Input").AddComponent<InputManager>();
            new GameObject("GamePanel");
            introPanel = new GameObject("IntroPanel");
            new GameObject("PressKey");
            var camera = new GameObject("Camera");
            camera.AddComponent<Animator>();
            camera.AddComponent<FollowPlayerAction>().enabled = false;
            camera.AddComponent<CameraIntroAnimation>();
        });
        // Ten frames with no input: the intro panel must still be showing.
        Engine.RunFrames(10);
        Assert.True(introPanel.activeSelf);

        // Pause is held one frame and released, and one more frame runs before the panel is
        // checked.
        InputScript.Set(0, "Pause", 1f);
        Engine.RunFrames(1);
        InputScript.Set(0, "Pause", 0f);
        Engine.RunFrames(1);

        Assert.False(introPanel.activeSelf);
    }
}

/// <summary>J32: hit effects: punch blood, drag and head particles, particle systems switched through NPSManager, gore pieces.</summary>
public class EffectsTests : GameTest
{
    /// <summary>
    /// Makes a named object with a ParticleSystem; with a parent it is attached with
    /// worldPositionStays false so its local transform stays at the defaults. The drag, NPS and
    /// velocity tests use it for both owners and children.
    /// </summary>
    static GameObject Particles(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.AddComponent<ParticleSystem>();
        return go;
    }

    // ShowPunchBlood returns its blood to the pool after the destroyDelay it was given.
    [Fact]
    public void PunchBloodStaysForItsDestroyDelay()
    {
        GameObject blood = null;
        Engine.Build(() =>
        {
            // The pool named Everything is created first, as in the other tests here that spawn
            // prefabs.
            PathologicalGames.PoolManager.Pools.Create("Everything");
            var prefab = new GameObject("Blood");
            // The prefab stays inactive, so the lookup after the first frame finds only the
            // spawned copy.
            prefab.SetActive(false);
            var fsm = new GameObject("Rhino").AddComponent<PlayMakerFSM>().Fsm;
            var show = fsm.AddState("Hit").AddAction<ShowPunchBlood>();
            show.bloodPrefabs = new[] { prefab };
            show.destroyDelay = 3f;
        });
        Engine.RunFrames(1);
        // Single throws unless exactly one active object whose name starts with Blood exists, so
        // this also checks that one copy was spawned.
        blood = Object.FindObjectsOfType<Transform>().Single(t => t.name.StartsWith("Blood") && t.gameObject.activeSelf).gameObject;

        // destroyDelay is 3 s: after 1 + 120 frames (about 2 s) the blood must still be active,
        // and after 80 more, about 3.35 s in all, it must be gone.
        Engine.RunFrames(120);
        Assert.True(blood.activeSelf);
        Engine.RunFrames(80);
        Assert.False(blood.activeSelf);
    }

    // The enhanced drag plays the enhanced owner's children, the normal drag the normal owner's.
    [Fact]
    public void EnhancedDragPlaysItsOwnChildParticles()
    {
        ParticlesManager particles = null;
        GameObject normalChild = null, enhancedChild = null;
        Engine.Build(() =>
        {
            particles = new GameObject("Barrel").AddComponent<ParticlesManager>();
            particles.dragParticlesOwner = Particles("Drag");
            normalChild = Particles("DragDust", particles.dragParticlesOwner);
            particles.dragEnhancedParticlesOwner = Particles("DragEnhanced");
            enhancedChild = Particles("DragSparks", particles.dragEnhancedParticlesOwner);
        });

        // Called directly with no frame run, so the particles must start playing inside the call.
        particles.HandleDragParticles(ParticlesManager.EAction.Play, ParticlesManager.EDragType.Enhanced);

        Assert.True(enhancedChild.GetComponent<ParticleSystem>().isPlaying);
        // The normal owner's child has a ParticleSystem of its own and must not be started by an
        // Enhanced call.
        Assert.False(normalChild.GetComponent<ParticleSystem>().isPlaying);
    }

    // ManageNPSObject without the parent still plays the target's children.
    [Fact]
    public void ManagedParticlesPlayTheChildrenWithoutTheParent()
    {
        GameObject parent = null, child = null;
        Engine.Build(() =>
        {
            parent = Particles("Smoke");
            child = Particles("SmokePuff", parent);
            var manage = new GameObject("Fx").AddComponent<PlayMakerFSM>().Fsm.AddState("Play").AddAction<ManageNPSObject>();
            manage.targetObject = parent;
            // The child sits one level under the target, the depth set here; the target itself
            // also has a ParticleSystem, which with considerParent off must stay stopped.
            manage.depth = 1;
            manage.action = NPSManager.EAction.Play;
            manage.considerParent = false;
            // isPrefab is off because targetObject is the scene object itself.
            manage.isPrefab = false;
            manage.verboseLogging = false;
        });
        Engine.RunFrames(1);

        Assert.True(child.GetComponent<ParticleSystem>().isPlaying);
        Assert.False(parent.GetComponent<ParticleSystem>().isPlaying);
    }

    // The head smoke turns to the offender's side and keeps the tilt it was authored with.
    [Fact]
    public void HeadSmokeTurnsToTheOffenderAndKeepsItsTilt()
    {
        GameObject smoke = null;
        Engine.Build(() =>
        {
            var sheep = new GameObject("Sheep");
            // Sheep at the origin gets a PlayerController and an FSM named Reactions; its Offender
            // variable is Rhino at x = -1, on Sheep's left.
            sheep.AddComponent<PlayerController>();
            var reactions = sheep.AddComponent<PlayMakerFSM>();
            reactions.FsmName = "Reactions";
            var offender = new GameObject("Rhino");
            offender.transform.position = new Vector3(-1f, 0f, 0f);
            reactions.FsmVariables.GetFsmGameObject("Offender").Value = offender;
            smoke = new GameObject("HeadSmoke");
            smoke.transform.SetParent(sheep.transform, false);
            // Authored tilt of 300 on x, which the first assert expects to be kept.
            smoke.transform.localEulerAngles = new Vector3(300f, 0f, 0f);
            var head = smoke.AddComponent<HeadParticleController>();
            head.offenderName = "Offender";
            head.fsmName = "Reactions";
            // Rhino is on the left (x = -1 against Sheep's 0), so y must read degreesIfLeft, 90,
            // and not 270.
            head.degreesIfLeft = 90f;
            head.degreesIfRight = 270f;
            // Built inactive so the SetActive(true) after Build is what enables
            // HeadParticleController; no frame runs before the asserts, so the turn happens on
            // enable.
            smoke.SetActive(false);
        });

        smoke.SetActive(true);

        Assert.Equal(300f, smoke.transform.localEulerAngles.x, 0.01f);
        Assert.Equal(90f, smoke.transform.localEulerAngles.y, 0.01f);
    }

    // A gore piece without impact particles still leaves the game when it lands.
    [Fact]
    public void GorePieceWithoutImpactParticlesGoesAwayOnLanding()
    {
        GameObject piece = null;
        Engine.Build(() =>
        {
            PathologicalGames.PoolManager.Pools.Create("Everything");
            // A new GameObject is on the Default layer, so the ground's box, spanning y -0.5 to
            // 0.5, passes the LayerCondition set below.
            new GameObject("Ground").AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
            var chunk = new GameObject("MeatChunk");
            chunk.SetActive(false);
            piece = new GameObject("Gore");
            // Starts just above the ground's top face with gravity on, so its trigger meets the
            // ground within the 30 frames.
            piece.transform.position = new Vector3(0f, 0.6f, 0f);
            piece.AddComponent<Rigidbody>();
            piece.AddComponent<SphereCollider>().isTrigger = true;
            var gore = piece.AddComponent<MeatChunk2DController>();
            gore.condition = ScriptableObject.CreateInstance<ZalveLor.Conditions.LayerCondition>();
            gore.condition.allowedLayers = new[] { "Default" };
            gore.meatChunk = chunk;
        });

        Engine.RunFrames(30);

        // Unity's == null is true for a destroyed object, so either a destroyed or a deactivated
        // piece counts as gone.
        Assert.True(piece == null || !piece.activeSelf);
    }

    // VelocityFXActivatorCtrl measures each step's speed change against the step before, so a steady run after a burst plays the effect.
    [Fact]
    public void VelocityEffectPlaysOnceTheSpeedHoldsSteady()
    {
        Rigidbody body = null;
        GameObject sparks = null;
        Engine.Build(() =>
        {
            body = new GameObject("Cart").AddComponent<Rigidbody>();
            body.useGravity = false;
            sparks = Particles("Sparks");
            var fx = new GameObject("Trail");
            fx.transform.SetParent(body.transform, false);
            var ctrl = fx.AddComponent<VelocityFXActivatorCtrl>();
            ctrl.target = sparks;
            // The effect's thresholds: 0.5 and 2.
            ctrl.minThreshold = 0.5f;
            ctrl.maxThreshold = 2f;
        });
        // Two frames at rest come before the speed change.
        Engine.RunFrames(2);

        // Velocity is set once and then left; with gravity off and the Rigidbody's default zero
        // drag it holds at 6 for the five frames that follow.
        body.velocity = new Vector3(6f, 0f, 0f);
        Engine.RunFrames(5);

        Assert.True(sparks.GetComponent<ParticleSystem>().isPlaying);
    }
}

/// <summary>J29: a held CameraZoom lasts the camera's maxZoomDuration, and so does the next one.</summary>
public class CameraZoomTests : GameTest
{
    /// <summary>
    /// Both fields are set by HeldZoom, which every test in the class calls first.
    /// </summary>
    CameraController cameraCtrl;
    PlayMakerFSM fsm;

    /// <summary>Boots and adds a camera rig; the main player's Camera FSM goes Idle --ZOOM--> Zoom (a held CameraZoom) --UNZOOM--> Idle.</summary>
    ZalveLor.CameraZoom HeldZoom(bool depthOfField = true)
    {
        // Boot gives the level's camera; Build then adds a rig with a CameraController and a blank
        // CameraProfile.
        Boot();
        Engine.Build(() =>
        {
            var rig = new GameObject("CameraRig");
            cameraCtrl = rig.AddComponent<CameraController>();
            cameraCtrl.profile = ScriptableObject.CreateInstance<CameraProfile>();
            var camera = Camera.main.gameObject;
            // Camera.main is the booted camera, moved under the new rig.
            camera.transform.SetParent(rig.transform);
            // DepthOfField is added only when asked, so one test can zoom a camera that has none.
            if (depthOfField) camera.AddComponent<UnityStandardAssets.ImageEffects.DepthOfField>();
        });
        // The FSM goes on the live player after Build, and one Engine.Frame lets it start in Idle,
        // the first state added, before any event is sent.
        fsm = PlayersManager.Instance.MainPlayer.gameObject.AddComponent<PlayMakerFSM>();
        fsm.FsmName = "Camera";
        fsm.Fsm.AddState("Idle").AddTransition("ZOOM", "Zoom");
        var zoom = fsm.Fsm.AddState("Zoom").AddAction<ZalveLor.CameraZoom>();
        // With autoStop off the action does not end the zoom itself, so only the camera's own
        // limit ends it.
        zoom.autoStop = false;
        fsm.Fsm.GetState("Zoom").AddTransition("UNZOOM", "Idle");
        Engine.Frame();
        return zoom;
    }

    /// <summary>
    /// Each round: ZOOM, still zoomed at 170 frames (about 2.83 s), ended by 195 (3.25 s), then
    /// UNZOOM and 60 frames to settle. The second round passes only if time from the first zoom
    /// does not carry over into it.
    /// </summary>
    [Fact]
    public void EachHeldZoomLastsTheMaximumZoomDuration()
    {
        HeldZoom();
        for (var held = 1; held <= 2; held++)
        {
            fsm.SendEvent("ZOOM");
            Engine.RunFrames(170);
            Assert.True(cameraCtrl.CameraZoomActive);
            Engine.RunFrames(25);
            Assert.False(cameraCtrl.CameraZoomActive);
            fsm.SendEvent("UNZOOM");
            Engine.RunFrames(60);
        }
    }

    // A camera without depth of field zooms without an exception.
    [Fact]
    public void ACameraWithoutDepthOfFieldZoomsWithoutAnException()
    {
        HeldZoom(depthOfField: false);
        var errors = new System.Collections.Generic.List<string>();
        // Every logged message is collected while the zoom starts; Unity logs exceptions thrown
        // during a frame, so DoesNotContain catches them.
        Application.RegisterLogCallback((message, stackTrace, type) => errors.Add(message));
        fsm.SendEvent("ZOOM");
        Engine.RunFrames(2);
        // Passing null removes the callback, so later logging no longer adds to this list.
        Application.RegisterLogCallback(null);

        Assert.True(cameraCtrl.CameraZoomActive);
        Assert.DoesNotContain(errors, e => e.Contains("Exception"));
    }

    // A zoom ended on exit after 0.5 s leaves the next zoom its full length: 2 s with autoStop, else maxZoomDuration.
    [Theory]
    [InlineData(true, 110)]
    [InlineData(false, 170)]
    public void AZoomEndedOnExitDoesNotCutTheNextOneShort(bool autoStop, int framesStillZoomed)
    {
        // First zoom: 30 frames (0.5 s), then UNZOOM; with disableOnExit the zoom is off 20 frames
        // later.
        var zoom = HeldZoom();
        zoom.disableOnExit = true;
        zoom.autoStop = autoStop;
        zoom.duration = 2f;
        fsm.SendEvent("ZOOM");
        Engine.RunFrames(30);
        fsm.SendEvent("UNZOOM");
        Engine.RunFrames(20);
        Assert.False(cameraCtrl.CameraZoomActive);

        // Second zoom: with autoStop its 2 s hold is still on at 110 frames (1.83 s) and off by
        // 135 (2.25 s); without it, maxZoomDuration gives the held test's 170 and 195. Had the
        // first zoom's 0.5 s counted, autoStop would end near 90 frames and the first assert would
        // fail.
        fsm.SendEvent("ZOOM");
        Engine.RunFrames(framesStillZoomed);
        Assert.True(cameraCtrl.CameraZoomActive);
        Engine.RunFrames(25);
        Assert.False(cameraCtrl.CameraZoomActive);
    }
}

/// <summary>SetCameraTarget on Rhino's Camera FSM hands the camera to Sheep for its state and back when the state is left.</summary>
public class CameraTargetTests : GameTest
{
    /// <summary>
    /// Set by Handover, which every test in the class calls first.
    /// </summary>
    CameraController cameraCtrl;
    PlayerController rhino, sheep;
    PlayMakerFSM fsm;

    /// <summary>Boots, adds a camera rig and Sheep; Rhino's Camera FSM goes Idle --HANDOVER--> Handover --BACK--> Idle.</summary>
    SetCameraTarget Handover()
    {
        Boot();
        rhino = PlayersManager.Instance.MainPlayer;
        Engine.Build(() =>
        {
            var rig = new GameObject("CameraRig");
            cameraCtrl = rig.AddComponent<CameraController>();
            cameraCtrl.profile = ScriptableObject.CreateInstance<CameraProfile>();
            // The booted camera is moved under the new rig.
            Camera.main.transform.SetParent(rig.transform);
            // Sheep stands at x = 3, beside Rhino.
            sheep = Scenes.Character("Sheep", PlayerController.Character.SheepNew, new Vector3(3f, 0f, 0f)).GetComponent<PlayerController>();
        });
        fsm = rhino.gameObject.AddComponent<PlayMakerFSM>();
        fsm.FsmName = "Camera";
        fsm.Fsm.AddState("Idle").AddTransition("HANDOVER", "Handover");
        var handover = fsm.Fsm.AddState("Handover").AddAction<SetCameraTarget>();
        handover.newTarget = sheep.gameObject;
        // A new FsmOwnerDefault points at the FSM's owner, Rhino, as the target to give the camera
        // back to.
        handover.resetTarget = new FsmOwnerDefault();
        fsm.Fsm.GetState("Handover").AddTransition("BACK", "Idle");
        // One frame starts the FSM in Idle before any event.
        Engine.Frame();
        return handover;
    }

    /// <summary>
    /// Sends the event and runs one frame, so the state's enter and exit work is done before the
    /// caller asserts.
    /// </summary>
    void Enter(string e)
    {
        fsm.SendEvent(e);
        Engine.RunFrames(1);
    }

    // An entry while the camera does not follow Rhino changes nothing, and later entries still hand the camera back.
    [Fact]
    public void AnIgnoredHandoverDoesNotKeepLaterOnesFromHandingTheCameraBack()
    {
        Handover();
        // With Rhino off the list, the entry and the BACK after it must neither add Sheep nor add
        // anything back; Rhino is put back by hand afterwards.
        cameraCtrl.targetPlayers.Remove(rhino);
        Enter("HANDOVER");
        Assert.DoesNotContain(sheep, cameraCtrl.targetPlayers);
        Enter("BACK");
        cameraCtrl.targetPlayers.Add(rhino);

        // Second round with Rhino followed: Sheep takes Rhino's place, and BACK must leave Rhino
        // as the only target.
        Enter("HANDOVER");
        Assert.Contains(sheep, cameraCtrl.targetPlayers);
        Assert.DoesNotContain(rhino, cameraCtrl.targetPlayers);
        Enter("BACK");

        Assert.Single(cameraCtrl.targetPlayers, rhino);
        Assert.DoesNotContain(sheep, cameraCtrl.targetPlayers);
    }

    // With resetOnExit off the camera stays on Sheep after the state and a later ResetCameraTarget hands it back once.
    [Fact]
    public void WithoutResetOnExitTheCameraStaysUntilResetCameraTarget()
    {
        var handover = Handover();
        handover.resetOnExit = false;
        // The handover saves the taken and the giving target in the FSM variables Taken and Giver;
        // ResetCameraTarget reads the same two variables, which is how it knows what to undo.
        handover.newTargetVariable = fsm.FsmVariables.GetFsmGameObject("Taken");
        handover.resetTargetVariable = fsm.FsmVariables.GetFsmGameObject("Giver");
        // Reset hangs off Idle, where BACK leaves the FSM.
        fsm.Fsm.GetState("Idle").AddTransition("RESET", "Reset");
        var reset = fsm.Fsm.AddState("Reset").AddAction<ResetCameraTarget>();
        reset.targetToRemove = handover.newTargetVariable;
        reset.targetToReset = handover.resetTargetVariable;

        Enter("HANDOVER");
        // resetOnExit is off, so leaving Handover keeps Sheep on the camera.
        Enter("BACK");
        Assert.Contains(sheep, cameraCtrl.targetPlayers);
        Assert.DoesNotContain(rhino, cameraCtrl.targetPlayers);
        Enter("RESET");

        Assert.Single(cameraCtrl.targetPlayers, rhino);
        Assert.DoesNotContain(sheep, cameraCtrl.targetPlayers);
    }

    // The camera frames the target it was handed to right away, not only after a camera-zone change.
    [Fact]
    public void TheCameraMovesTowardTheTargetItWasHandedTo()
    {
        Handover();
        // Sheep is moved to x = 15 after Build, and 30 frames let the camera settle on Rhino
        // before its x is taken.
        sheep.transform.position = new Vector3(15f, 0f, 0f);
        Engine.RunFrames(30);
        var before = cameraCtrl.transform.position.x;

        Enter("HANDOVER");
        Engine.RunFrames(60);

        // Within 60 frames (1 s) of the handover the camera must have moved over 5 units toward
        // Sheep.
        Assert.True(cameraCtrl.transform.position.x > before + 5f, $"camera at {cameraCtrl.transform.position.x}, was {before}");
    }

    // Players spread wider than tall pull the camera back along its offset, the further the wider they spread.
    [Fact]
    public void WiderSpreadPlayersPullTheCameraFurtherBack()
    {
        Handover();
        // With zFollow on and an offset of (0, 3, -10), a wide spread is expected to push the
        // target back along this offset.
        cameraCtrl.profile.positionOffset = new Vector3(0f, 3f, -10f);
        cameraCtrl.profile.zFollow = true;
        // The list is replaced outright so both players are framed.
        cameraCtrl.targetPlayers = new System.Collections.Generic.List<PlayerController> { rhino, sheep };
        // Puts Sheep sheepX to Rhino's right on the same y, so the spread is all width, and
        // measures how far TargetPosition is from their midpoint. No frame runs, so TargetPosition
        // must reflect the positions when it is read.
        float Pullback(float sheepX)
        {
            sheep.transform.position = rhino.transform.position + new Vector3(sheepX, 0f, 0f);
            var centre = (rhino.transform.position + sheep.transform.position) / 2f;
            return (cameraCtrl.TargetPosition - centre).magnitude;
        }

        var narrow = Pullback(10f);
        var wide = Pullback(20f);

        // At 20 apart the target must be more than 2 units further from the midpoint than at 10
        // apart.
        Assert.True(wide > narrow + 2f, $"pulled back {wide} at 20 apart, {narrow} at 10 apart");
    }
}

/// <summary>J34: PlaySound in an FSM plays its clip through AudioManager's pooled source, which is released when it ends.</summary>
public class AudioTests : GameTest
{
    /// <summary>
    /// The clip is 0.5 s: after 2 frames exactly one active AudioSourceController plays it, and
    /// after 40 more, 42 frames (0.7 s) in all, none is left.
    /// </summary>
    [Fact]
    public void PlaySoundPlaysThePooledSourceUntilTheClipEnds()
    {
        var clip = new AudioClip { length = 0.5f };
        Engine.Build(() =>
        {
            Sound.Create();
            var fsm = new GameObject("Speaker").AddComponent<PlayMakerFSM>();
            fsm.Fsm.AddState("Play").AddAction<PlaySound>().clip = clip;
        });
        Engine.RunFrames(2);

        // FindObjectsOfType skips inactive objects, so a source returned to its pool no longer
        // counts, and the inactive prefab never does.
        var source = Object.FindObjectsOfType<AudioSourceController>().Single();
        Assert.Same(clip, source.Source.clip);
        Assert.True(source.Source.isPlaying);

        Engine.RunFrames(40);
        Assert.Empty(Object.FindObjectsOfType<AudioSourceController>());
    }

    // PlaySound's cut starts the clip that far in: 0.2 s into a 0.5 s clip, so the source is released after 0.3 s.
    [Fact]
    public void PlaySoundStartsTheClipAtItsCut()
    {
        Engine.Build(() =>
        {
            Sound.Create();
            var sound = new GameObject("Speaker").AddComponent<PlayMakerFSM>().Fsm.AddState("Play").AddAction<PlaySound>();
            sound.clip = new AudioClip { length = 0.5f };
            sound.cut = 0.2f;
        });
        Engine.RunFrames(2);
        // time at least 0.2 after two frames shows playback began at the cut rather than at 0.
        Assert.True(Object.FindObjectsOfType<AudioSourceController>().Single().Source.time >= 0.2f);

        // 22 frames (about 0.37 s) in all cover the 0.3 s left after the cut.
        Engine.RunFrames(20);
        Assert.Empty(Object.FindObjectsOfType<AudioSourceController>());
    }

    // PlaySound with no clip on a character's FSM only finishes its state.
    [Fact]
    public void PlaySoundWithoutAClipFinishes()
    {
        // A character's FSM with PlaySound and no clip: the state must reach Done within two
        // frames.
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            Sound.Create();
            fsm = Scenes.Character("Rhino", PlayerController.Character.Rhino, Vector3.zero).AddComponent<PlayMakerFSM>();
            fsm.Fsm.AddState("Play").AddAction<PlaySound>();
            fsm.Fsm.GetState("Play").AddTransition(HutongGames.PlayMaker.FsmEvent.Finished.Name, "Done");
            fsm.Fsm.AddState("Done");
        });
        Engine.RunFrames(2);
        Assert.Equal("Done", fsm.ActiveStateName);
    }

    // StopSound releases the source a PlaySound saved and finishes its state.
    [Fact]
    public void StopSoundReleasesTheSavedSourceAndFinishes()
    {
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            Sound.Create();
            fsm = new GameObject("Speaker").AddComponent<PlayMakerFSM>();
            var sound = fsm.FsmVariables.GetFsmGameObject("Sound");
            // AddTransition returns the state, so the STOP transition and PlaySound go on the same
            // Play state.
            var play = fsm.Fsm.AddState("Play").AddTransition("STOP", "Stop").AddAction<PlaySound>();
            // A 5 s clip is still playing when STOP arrives, so the empty result below comes from
            // StopSound and not from the clip ending.
            play.clip = new AudioClip { length = 5f };
            // saveInstance writes the spawned source into the FSM variable Sound, the same
            // variable StopSound reads below.
            play.saveInstance = sound;
            fsm.Fsm.AddState("Stop").AddTransition(FsmEvent.Finished.Name, "Done").AddAction<StopSound>().soundVariable = sound;
            fsm.Fsm.AddState("Done");
        });
        Engine.RunFrames(2);
        fsm.SendEvent("STOP");
        // One frame after STOP: the source must be gone and the state moved on to Done.
        Engine.RunFrames(1);
        Assert.Empty(Object.FindObjectsOfType<AudioSourceController>());
        Assert.Equal("Done", fsm.ActiveStateName);
    }

    /// <summary>
    /// The soundtrack names a Level for Scenes.FirstLevel as its default. It must stay silent for
    /// three frames, then start within two frames of Jump, looping the given clip.
    /// </summary>
    [Fact]
    public void FirstLevelMusicWaitsForTheFirstButtonPressOnAFirstRun()
    {
        Boot();
        // 60 s, long enough not to end during the test.
        var music = new AudioClip { length = 60f };
        SoundtrackManager soundtrack = null;
        Engine.Build(() =>
        {
            Sound.Create();
            var level = ScriptableObject.CreateInstance<Level>();
            level.sceneName = Scenes.FirstLevel;
            var go = new GameObject("Soundtrack");
            go.AddComponent<AudioSource>();
            soundtrack = go.AddComponent<SoundtrackManager>();
            soundtrack.soundtracks = new[]
            {
                new SoundtrackManager.Soundtrack { id = "crash", clip = music, loop = true, defaultForLevel = level, alsoDefaultFor = new Level[0] },
            };
        });
        Engine.RunFrames(3);
        Assert.False(soundtrack.AudioSource.isPlaying);

        InputScript.Set(0, "Jump", 1f);
        Engine.RunFrames(2);
        Assert.True(soundtrack.AudioSource.isPlaying);
        Assert.Same(music, soundtrack.AudioSource.clip);
        Assert.True(soundtrack.AudioSource.loop);
    }
}

/// <summary>Level audio managers: music and ambience volumes over a level's waves.</summary>
public class LevelAudioTests : GameTest
{
    // r6 TrainStationAudioManager: the ambience fades for a ram wave and back after it from its own volume, not the music's.
    [Fact]
    public void TrainStationAmbienceFadesFromItsOwnVolumeAroundAWave()
    {
        Boot();
        SoundtrackManager music = null;
        WavesListeningManager waves = null;
        SpawnWavesManager ram = null;
        AudioSource ambience = null;
        Engine.Build(() =>
        {
            PlayersManager.Instance.MainPlayer.gameObject.AddComponent<ZalveLor.CharacterSpecific.RhinoCtrl>();
            // The booted level's SoundtrackManager, whose AudioSource volume the first assert
            // reads.
            music = Object.FindObjectOfType<SoundtrackManager>();
            waves = new GameObject("Waves").AddComponent<WavesListeningManager>();
            var arena = new GameObject("RamArena");
            // The arena is inactive, so its SpawnWavesManager does not start; the test raises wave
            // events for it by hand through WavesListeningManager.
            arena.SetActive(false);
            ram = arena.AddComponent<SpawnWavesManager>();
            var origin = new GameObject("FadeOrigin");
            origin.transform.position = new Vector3(500f, 0f, 0f);
            var go = new GameObject("StationAudio");
            ambience = go.AddComponent<AudioSource>();
            var station = go.AddComponent<ZalveLor.SaveGame.TrainStationAudioManager>();
            station.startMainThemeSensor = new GameObject("ThemeSensor").AddComponent<PlayerSensor>();
            station.ramWave = ram;
            station.volumeDecreaseOrigin = origin.transform;
            // Volumes: music 0.9 during waves and 0.8 between; ambience 0.1 during and 0.3
            // between.
            station.musicVolumeDuringWaves = 0.9f;
            station.musicVolumeBetweenWaves = 0.8f;
            station.ambianceVolumeDuringWaves = 0.1f;
            station.ambianceVolumeBetweenWaves = 0.3f;
        });
        Engine.RunFrames(2);
        // The ambience is set by hand to 0.3, its between-waves value, so the fade starts from a
        // known volume.
        ambience.volume = 0.3f;

        // Six frames after the wave starts the music is already at 0.9 while the ambience has only
        // begun falling from 0.3 (0.25 to 0.3); 60 frames later it is at 0.1.
        waves.InvokeWaveStartedEvent(ram);
        Engine.RunFrames(6);
        Assert.Equal(0.9f, music.AudioSource.volume, 3);
        Assert.InRange(ambience.volume, 0.25f, 0.3f);
        Engine.RunFrames(60);
        Assert.Equal(0.1f, ambience.volume, 3);

        // Six frames after the wave ends the ambience is 0.1 to 0.15, just starting up from its
        // own 0.1. A fade starting from the music's 0.9 would read above 0.15 at that point.
        waves.InvokeWaveEndedEvent(ram);
        Engine.RunFrames(6);

        Assert.InRange(ambience.volume, 0.1f, 0.15f);
    }
}

/// <summary>AudioManager with its pooled sound-effect prefab; call inside Engine.Build.</summary>
static class Sound
{
    /// <summary>
    /// Creates the Audio and Everything pools and an inactive SfxPrefab with AudioSource,
    /// AudioReverbFilter and AudioSourceController, then an AudioManager with a new mixer and that
    /// prefab as its sound-effect prefab.
    /// </summary>
    public static void Create()
    {
        PathologicalGames.PoolManager.Pools.Create("Audio");
        PathologicalGames.PoolManager.Pools.Create("Everything");
        var prefab = new GameObject("SfxPrefab");
        prefab.AddComponent<AudioSource>();
        prefab.AddComponent<AudioReverbFilter>();
        prefab.AddComponent<AudioSourceController>();
        prefab.SetActive(false);
        var audio = new GameObject("Audio").AddComponent<AudioManager>();
        audio.mixer = new AudioMixer();
        audio.sfxPrefab = prefab;
    }
}

/// <summary>J35: PlayPlayable starts the timeline; TimelineCtrl reports its end once.</summary>
public class TimelineTests : GameTest
{
    /// <summary>
    /// The timeline is 0.5 s long: no end by 20 frames (0.33 s), exactly one by 50 (0.83 s), so the
    /// end is reported once and not on every later frame.
    /// </summary>
    [Fact]
    public void PlayPlayableRunsTheTimelineAndTimelineCtrlReportsItsEnd()
    {
        TimelineCtrl timeline = null;
        Engine.Build(() =>
        {
            var go = new GameObject("Cutscene");
            var director = go.AddComponent<PlayableDirector>();
            director.playableAsset = new TimelineAsset { fixedDuration = 0.5 };
            timeline = go.AddComponent<TimelineCtrl>();
            // PlayPlayable is given nothing; the only director is the one on its own object.
            go.AddComponent<PlayMakerFSM>().Fsm.AddState("Play").AddAction<PlayPlayable>();
        });
        var ended = 0;
        timeline.TimelineEnded += (s, e) => ended++;

        Engine.RunFrames(20);
        Assert.Equal(0, ended);
        Engine.RunFrames(30);
        Assert.Equal(1, ended);
    }

    // r6 SpecialMoveFXCtrl: replaying a special-move effect before it ends shows it for its whole length again.
    [Fact]
    public void AReplayedSpecialMoveEffectRunsItsFullLength()
    {
        // The effect's timeline is 1.0 s. SPIN at 0, again at 36 frames (0.6 s); at 78 frames the
        // effect must still show, 0.7 s after the replay, and by 108 (1.2 s after it) be gone. Had
        // the replay not restarted it, the effect would have ended near frame 60.
        GameObject rhino = null, spin = null;
        Engine.Build(() =>
        {
            rhino = Scenes.Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
            rhino.GetComponent<Rigidbody>().useGravity = false;
            spin = new GameObject("SpinFx");
            spin.transform.SetParent(rhino.transform, false);
            spin.AddComponent<PlayableDirector>().playableAsset = new TimelineAsset { fixedDuration = 1.0 };
            spin.AddComponent<SpecialMoveFXCtrl>().id = "Spin";
            var tree = rhino.AddComponent<PlayMakerFSM>();
            tree.FsmName = "ActionTree";
            tree.Fsm.AddState("Idle").AddTransition("SPIN", "Spin");
            var play = tree.Fsm.AddState("Spin").AddAction<ZalveLor.NewZalveLor.Scripts.PlayMakerActions.PlaySpecialMoveFX>();
            play.play = true;
            play.effectName = "Spin";
            play.uniqueIfPlay = false;
            // FINISHED returns the tree to Idle, so the second SPIN can enter Spin again.
            tree.Fsm.GetState("Spin").AddTransition(HutongGames.PlayMaker.FsmEvent.Finished.Name, "Idle");
        });
        Engine.RunFrames(2);
        var actions = rhino.GetComponents<PlayMakerFSM>().Single(f => f.FsmName == "ActionTree");

        actions.SendEvent("SPIN");
        Engine.RunFrames(36);
        actions.SendEvent("SPIN");
        Engine.RunFrames(42);
        Assert.True(spin.activeSelf);
        Engine.RunFrames(30);

        Assert.False(spin.activeSelf);
    }
}

/// <summary>J38: the HUD coin counter follows the main player's coins.</summary>
public class HudTests : GameTest
{
    [Fact]
    public void CoinCounterShowsThePlayersCoins()
    {
        Boot();
        TextMeshProUGUI text = null;
        Engine.Build(() =>
        {
            text = new GameObject("Coins").AddComponent<TextMeshProUGUI>();
            // CoinCountUICtrl writes into the very TextMeshProUGUI it sits beside.
            text.gameObject.AddComponent<CoinCountUICtrl>()._counter = text;
        });
        Engine.RunFrames(2);
        Assert.Equal("0", text.text);

        // No frame runs between setting Coins and the assert, so the text must change on the set
        // and not on a later per-frame read.
        PlayersManager.Instance.MainPlayer.Coins = 7;
        Assert.Equal("7", text.text);
    }

    // PlayerHUDCtrl: the shotgun and specials unlocks saved while the HUD is up show the magazine and the adrenaline bar at once.
    [Fact]
    public void UnlocksSavedWhileTheHudIsUpShowAtOnce()
    {
        PlayerHUDCtrl hud = null;
        Engine.Build(() =>
        {
            var go = new GameObject("HUD");
            hud = go.AddComponent<PlayerHUDCtrl>();
            hud.magazineIndicator = new GameObject("Magazine");
            // The adrenaline object is an Image, whose enabled flag is what the last assert
            // checks.
            hud.adrenalineObjects = new[] { GameUi.Image(go).gameObject };
            hud.borderKey = new GameObject("Key");
        });
        Engine.RunFrames(1);
        // One frame in with nothing unlocked, the magazine is hidden.
        Assert.False(hud.magazineIndicator.activeSelf);

        // Both unlocks are saved with no frame after them, so the HUD must react to the save
        // itself.
        ZalveLor.SaveGame.SaveGameManager.SaveIdentifier(ZalveLor.SaveGame.SaveGameIdentifier.G_Rhino_Shotgun_Unlocked, true);
        ZalveLor.SaveGame.SaveGameManager.SaveIdentifier(ZalveLor.SaveGame.SaveGameIdentifier.G_All_Specials_Unlocked, true);

        Assert.True(hud.magazineIndicator.activeSelf);
        Assert.True(hud.adrenalineObjects[0].GetComponent<UnityEngine.UI.Image>().enabled);
    }

    // MoveUnlockedMessageCtrl: the unlock banner names the unlocked move, or the name Show is given instead.
    [Fact]
    public void TheUnlockBannerNamesTheMoveOrTheOverride()
    {
        Boot();
        SpecialMovesManager manager = null;
        MoveUnlockedMessageCtrl banner = null;
        Engine.Build(() =>
        {
            GameUi.Create();
            new GameObject("SlowMotion").AddComponent<SlowMotionManager>();
            manager = new GameObject("Specials").AddComponent<SpecialMovesManager>();
            manager.specialMoves = new[] { new SpecialMovesManager.SpecialMove { name = SpecialMovesManager.SpecialMoveType.Torpedo } };
            var go = new GameObject("MoveUnlocked");
            go.AddComponent<Animator>();
            banner = go.AddComponent<MoveUnlockedMessageCtrl>();
            banner.moveName = GameUi.Text(go);
            banner.colorMoveName = GameUi.Text(go);
            banner.moveNameBackground = GameUi.Image(go);
            // A long animationDuration keeps the banner from finishing during the test.
            banner.animationDuration = 100f;
        });
        Engine.RunFrames(1);

        // No frame runs: the event must set both texts at once.
        manager.InvokeSpecialMoveUnlockedEvent(SpecialMovesManager.SpecialMoveType.Torpedo);
        Assert.Equal("Torpedo", banner.moveName.text);
        Assert.Equal("Torpedo", banner.colorMoveName.text);

        banner.Show(null, "All moves");
        Assert.Equal("All moves", banner.colorMoveName.text);
    }
}

/// <summary>J38: an animated HUD image (as LifeBar's gain animation) steps through every sprite of its sequence, the last one included.</summary>
public class AnimatedImageTests : GameTest
{
    [Fact]
    public void PlayOnceShowsEverySpriteOfTheSequence()
    {
        // Three separate Sprite objects, so the HashSet below counts how many different frames
        // were shown.
        var frames = new[] { new Sprite(), new Sprite(), new Sprite() };
        AnimatedImageCtrl animation = null;
        Engine.Build(() =>
        {
            var go = new GameObject("LifeGain");
            animation = go.AddComponent<AnimatedImageCtrl>();
            animation.targetImage = GameUi.Image(go);
            animation.spriteSequence = ScriptableObject.CreateInstance<SpriteSequence>();
            animation.spriteSequence.frames = frames;
            // At 10 fps each sprite lasts about six frames, so one pass of three takes about 18
            // frames.
            animation.fps = 10f;
        });
        Engine.RunFrames(1);

        animation.PlayOnce();
        var shown = new System.Collections.Generic.HashSet<Sprite>();
        // Reads the sprite before each frame while playing; the 60-frame cap ends the loop if the
        // animation never stops, and the IsPlaying assert then fails.
        for (var i = 0; i < 60 && animation.IsPlaying; i++)
        {
            shown.Add(animation.targetImage.sprite);
            Engine.RunFrames(1);
        }

        Assert.False(animation.IsPlaying);
        // All three sprites seen means the last one was shown before IsPlaying went false.
        Assert.Equal(3, shown.Count);
    }

    /// <summary>
    /// The same three-sprite, 10 fps sequence as above with loop on, started and run one frame.
    /// </summary>
    static AnimatedImageCtrl LoopingAnimation()
    {
        AnimatedImageCtrl animation = null;
        Engine.Build(() =>
        {
            var go = new GameObject("Adrenaline");
            animation = go.AddComponent<AnimatedImageCtrl>();
            animation.targetImage = GameUi.Image(go);
            animation.spriteSequence = ScriptableObject.CreateInstance<SpriteSequence>();
            animation.spriteSequence.frames = new[] { new Sprite(), new Sprite(), new Sprite() };
            animation.fps = 10f;
            animation.loop = true;
        });
        Engine.RunFrames(1);
        return animation;
    }

    // PlayOnce on a looping animation plays it once; a later Play loops again.
    [Fact]
    public void PlayAfterPlayOnceStillLoops()
    {
        var animation = LoopingAnimation();
        animation.PlayOnce();
        // 60 frames cover more than three passes of about 18 frames, so a loop would still be
        // playing here.
        Engine.RunFrames(60);
        Assert.False(animation.IsPlaying);

        animation.Play();
        // After Play, 60 frames later it must still be going, which only a loop gives.
        Engine.RunFrames(60);
        Assert.True(animation.IsPlaying);
    }

    // PlayOnce during a running Play replaces it, so Stop halts the sprites.
    [Fact]
    public void StopAfterPlayOnceDuringPlayHaltsTheSprites()
    {
        var animation = LoopingAnimation();
        animation.Play();
        Engine.RunFrames(5);
        animation.PlayOnce();
        Engine.RunFrames(5);
        // Stop follows a PlayOnce that replaced the running Play; over 30 frames (three sprite
        // changes at 10 fps) the sprite must stay the one shown at Stop.
        animation.Stop();
        var sprite = animation.targetImage.sprite;
        Engine.RunFrames(30);
        Assert.Same(sprite, animation.targetImage.sprite);
    }
}

/// <summary>Button prompts shown over the HUD by UIPromptsManager.</summary>
public class PromptTests : GameTest
{
    /// <summary>
    /// Each prompt is a child of the manager object with an Animator, named after its action plus
    /// _PC; ShowPrompt below is given only the action names.
    /// </summary>
    static UIPromptIndicatorCtrl Prompt(GameObject manager, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(manager.transform);
        go.AddComponent<Animator>();
        return go.AddComponent<UIPromptIndicatorCtrl>();
    }

    // r5 UIPromptsManager: a delayed prompt still shows itself when another prompt is asked for before its delay ends.
    [Fact]
    public void ADelayedPromptShowsEvenAfterAnotherPromptIsAskedFor()
    {
        Boot();
        UIPromptsManager prompts = null;
        UIPromptIndicatorCtrl jump = null, punch = null;
        Engine.Build(() =>
        {
            GameUi.Create();
            // An empty icon table, so no prompt gets an icon.
            new GameObject("Icons").AddComponent<InputIconsManager>().pairs = new InputIconPair[0];
            var manager = new GameObject("Prompts");
            jump = Prompt(manager, "Jump_PC");
            punch = Prompt(manager, "Punch_PC");
            prompts = manager.AddComponent<UIPromptsManager>();
        });
        Engine.RunFrames(2);

        // Jump is asked for with 0.5 in the third argument and Punch straight after with 0; 60
        // frames (1 s) is well past 0.5 s.
        prompts.ShowPrompt("Jump", true, 0.5f, false, Vector2.zero, false, null);
        prompts.ShowPrompt("Punch", true, 0f, false, Vector2.zero, false, null);
        Engine.RunFrames(60);

        Assert.True(punch.showing);
        Assert.True(jump.showing);
    }
}

/// <summary>J39: the pause button stops time and loads the pause menu scene additively.</summary>
public class PauseTests : GameTest
{
    [Fact]
    public void PauseButtonStopsTimeAndOpensThePauseScene()
    {
        Boot();
        // The game's pause menu scene: the level's SlowMotionManager puts time back to full speed on any other scene load.
        var pauseScene = ZalveLor.Scenes.UI_Menu_Standalone;
        var pauseSceneBuilt = false;
        // The callback runs when the scene is built, so the flag shows the scene was actually
        // loaded.
        UnityEngine.SceneManagement.SceneManager.AddScene(pauseScene, () => pauseSceneBuilt = true);
        Engine.Build(() => new GameObject("Pause").AddComponent<PauseSceneManager>().pauseMenuSceneName = pauseScene);
        Engine.RunFrames(1);

        // Pause is held for three frames and not released before the asserts.
        InputScript.Set(0, "Pause", 1f);
        Engine.RunFrames(3);

        Assert.Equal(0f, Time.timeScale);
        Assert.True(pauseSceneBuilt);
        // The pause scene also becomes the active scene.
        Assert.Equal(pauseScene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}

/// <summary>J39: closing the separate pause-menu scene turns the main camera back on, lifts the low-pass and unblocks pausing.</summary>
public class PauseMenuSceneTests : GameTest
{
    [Fact]
    public void ClosingThePauseMenuSceneRestoresCameraSoundAndPausing()
    {
        Boot();
        // Registers the pause-menu scene with an empty build, so loading it creates nothing.
        UnityEngine.SceneManagement.SceneManager.AddScene(ZalveLor.Scenes.UI_Menu_Standalone, () => { });
        PlayersManager.Instance.MainPlayer.gameObject.AddComponent<ZalveLor.CharacterSpecific.RhinoCtrl>();
        // The same mixer is given to the UIManager and read back at the end.
        var mixer = new AudioMixer();
        ZenroNix.UI.UIManager ui = null;
        Engine.Build(() =>
        {
            GameUi.Create();
            OldMenu.SceneTransitions();
            ui = Object.FindObjectOfType<ZenroNix.UI.UIManager>();
            ui.menuIsSeparateScene = true;
            ui.menuSceneName = ZalveLor.Scenes.UI_Menu_Standalone;
            ui.mainMixer = mixer;
        });
        // The camera under the CameraController that GameUi.Create built.
        var camera = Object.FindObjectOfType<CameraController>().GetComponentInChildren<Camera>().gameObject;
        // 200 frames run before the menu is opened.
        Engine.RunFrames(200);

        // Opening the separate-scene menu turns the main camera off within two frames.
        ui.TryLoadMainMenu(true);
        Engine.RunFrames(2);
        Assert.False(camera.activeSelf);

        // Closing it must, within five frames, turn the camera back on, set SfxLowpassCutoff on
        // the mixer to 22000 and clear PreventPauseMenuLoading.
        ui.TryLoadMainMenu(false);
        Engine.RunFrames(5);
        Assert.True(camera.activeSelf);
        mixer.GetFloat("SfxLowpassCutoff", out var cutoff);
        Assert.Equal(22000f, cutoff);
        Assert.False(ui.PreventPauseMenuLoading);
    }
}

/// <summary>J39: pause menu pages switch through their transition timelines, and Back returns to the main page.</summary>
public class PauseMenuPagesTests : GameTest
{
    [Fact]
    public void MovesListOpensAfterItsTransitionAndBackReturnsToTheMainPage()
    {
        Boot();
        PauseMenuPageCtrl main = null, moves = null;
        Engine.Build(() =>
        {
            GameUi.Create();
            OldMenu.SceneTransitions();
            var menu = new GameObject("PauseMenu");
            // The menu object carries the one PlayableDirector beside PauseMenuCtrl.
            menu.AddComponent<PlayableDirector>();
            var ctrl = menu.AddComponent<PauseMenuCtrl>();
            main = Page(menu, "Main");
            // Main is the home page, where Back ends up.
            main.thisPageIsHome = true;
            moves = Page(menu, "Moves");
            ctrl.Pages = new System.Collections.Generic.List<PauseMenuCtrl.PageConfig>
            {
                new PauseMenuCtrl.PageConfig { page = PauseMenuCtrl.Page.Main, pageCtrl = main },
                new PauseMenuCtrl.PageConfig
                {
                    page = PauseMenuCtrl.Page.MovesList, pageCtrl = moves,
                    TransitionTo = new TimelineAsset { fixedDuration = 0.3 }, TransitionFrom = new TimelineAsset { fixedDuration = 0.3 },
                },
            };
        });
        Engine.RunFrames(1);
        Assert.True(main.IsActive);

        // Transitions are 0.3 s each way: at 10 frames (0.17 s) neither page is active, at 25
        // (0.42 s) the moves list is.
        main.TransitionToMovesList();
        Engine.RunFrames(10);
        Assert.False(main.IsActive);
        Assert.False(moves.IsActive);
        Engine.RunFrames(15);
        Assert.True(moves.IsActive);

        // Back held one frame: the moves list is off at once, and 25 frames later the main page is
        // on.
        InputScript.Set(0, "Back", 1f);
        Engine.RunFrames(1);
        InputScript.Set(0, "Back", 0f);
        Assert.False(moves.IsActive);
        Engine.RunFrames(25);
        Assert.True(main.IsActive);
    }
}

/// <summary>J39: Back in MenuNavigationManager returns to the menu the current one was entered from.</summary>
public class MenuNavigationTests : GameTest
{
    [Fact]
    public void BackFromANestedMenuShowsTheMenuItWasEnteredFrom()
    {
        Boot();
        MenuNavigationManager navigation = null;
        NavigationMenuCtrl root = null, options = null, audio = null;
        Engine.Build(() =>
        {
            GameUi.Create();
            // Gives the level a StoryManager whose level-area sensor sits at Rhino's x.
            StoryTests.Create(PlayersManager.Instance.MainPlayer, PlayersManager.Instance.MainPlayer.transform.position.x);
            new GameObject("SlowMotion").AddComponent<SlowMotionManager>();
            // Depth 1, 2, 3 for root, options and audio, in the order they nest.
            NavigationMenuCtrl Menu(string name, int depth)
            {
                var menu = new GameObject(name).AddComponent<NavigationMenuCtrl>();
                menu.depth = depth;
                return menu;
            }
            root = Menu("Root", 1);
            options = Menu("Options", 2);
            audio = Menu("Audio", 3);
            navigation = new GameObject("Navigation").AddComponent<MenuNavigationManager>();
            navigation.showRootInput = InputManager.InputAction.Pause;
            navigation.hideRootInput = InputManager.InputAction.Back;
            navigation.submitInput = InputManager.InputAction.Submit;
            navigation.root = root;
            navigation.gameUI = new GameObject("GameUI");
        });
        Engine.RunFrames(1);

        InputScript.Set(0, "Pause", 1f);
        Engine.RunFrames(1);
        InputScript.Set(0, "Pause", 0f);
        Assert.True(root.gameObject.activeSelf);
        // Both navigations run straight away, with no frame between them.
        navigation.NavigateTo(options);
        navigation.NavigateTo(audio);

        InputScript.Set(0, "Back", 1f);
        Engine.RunFrames(1);
        InputScript.Set(0, "Back", 0f);
        Engine.RunFrames(1);

        Assert.False(audio.gameObject.activeSelf);
        Assert.True(options.gameObject.activeSelf);
        // Root stays hidden: Back goes up one level, to options, not all the way to root.
        Assert.False(root.gameObject.activeSelf);
    }

    // ZenroNix.UI.UIManager: a page enqueued twice in a row enters once and stays on top, without firing its leave event.
    [Fact]
    public void APageEnqueuedTwiceStaysOnTopWithoutLeaving()
    {
        Boot();
        ZenroNix.UI.UIManager ui = null;
        ZenroNix.UI.UIPageCtrl options = null;
        Engine.Build(() =>
        {
            GameUi.Create();
            ui = Object.FindObjectOfType<ZenroNix.UI.UIManager>();
            // The UIManager's background is an Image added under it.
            ui.background = GameUi.Image(ui.gameObject);
            var page = new GameObject("OptionsPage");
            page.transform.SetParent(ui.transform);
            page.AddComponent<RectTransform>();
            options = page.AddComponent<ZenroNix.UI.UIPageCtrl>();
            options.id = "Options";
        });
        Engine.RunFrames(1);
        var left = 0;
        // The listener counts only Options leaves; a second entry that first left the page would
        // make it 1.
        options.onNavigationLeave.AddListener(() => left++);

        ui.EnqueueTransitionTo("Options");
        ui.EnqueueTransitionTo("Options");
        // 150 frames (2.5 s) for both enqueued transitions to run out.
        Engine.RunFrames(150);

        Assert.Same(options, ui.CurrentPage);
        Assert.Equal(0, left);
        // The last child of the UI, the one Unity UI draws on top of the others.
        Assert.Equal(ui.transform.childCount - 1, options.transform.GetSiblingIndex());
    }
}

/// <summary>J44: a console command sets a player's life and is logged on the console.</summary>
public class ConsoleTests : GameTest
{
    [Fact]
    public void SetLifeCommandChangesThePlayersLife()
    {
        Boot();
        VirtualScriptConsoleManager console = null;
        Engine.Build(() => console = VirtualConsole());

        // RegisterCommand runs the command at once; no frame passes before the assert.
        console.RegisterCommand("set_life Rhino 250");
        Assert.Equal(250f, PlayersManager.Instance.MainPlayer.life);
        // A gain plays the life sound of the level's SoundFXManager.
        console.RegisterCommand("set_life Rhino 640");

        Assert.Equal(640f, PlayersManager.Instance.MainPlayer.life);
        // The log must hold the exact confirmation, listing the players changed in brackets.
        Assert.Contains("Life set to 640 for the following players: [Rhino]", console._logText.text);
    }

    // The IMGUI console, opened with its key as when the game is started with -d: a typed command runs on Return, another on its Enter button.
    [Fact]
    public void CommandsTypedIntoTheInGameConsoleRunOnReturnAndOnItsEnterButton()
    {
        Boot();
        Engine.Build(() =>
        {
            VirtualConsole();
            var console = new GameObject("InGameConsole").AddComponent<InGameConsoleManager>();
            // Sets the private instance field _debugArg by reflection; GetField returns null if
            // that field is renamed, and SetValue then throws.
            typeof(InGameConsoleManager).GetField("_debugArg", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(console, true);
        });

        // Each line is a frame number and an input: BackQuote opens the console at 1, the first
        // command is typed at 3 and sent with Return at 5, the second typed at 7 and sent with the
        // Enter button at 9.
        InputScript.LoadText("1 key BackQuote\n3 type set_life Rhino 250\n5 key Return\n7 type set_life Sheep 400\n9 click Enter");
        // Applies each frame's input before running it, frames 0 to 10, so the click at frame 9
        // gets one more frame after it.
        for (int frame = 0; frame < 11; frame++)
        {
            InputScript.ApplyFrame(frame);
            Engine.Frame();
        }

        Assert.Equal(250f, PlayersManager.Instance.MainPlayer.life);
        // Sheep is looked up by name in the booted level.
        Assert.Equal(400f, GameObject.Find("Sheep").GetComponent<PlayerController>().life);
    }

    /// <summary>The VirtualScript console (TextMeshPro field and log) with its command manager; call inside Engine.Build.</summary>
    static VirtualScriptConsoleManager VirtualConsole()
    {
        // An EventSystem with Rewired's input module for the console's UI input.
        var es = new GameObject("EventSystem");
        es.AddComponent<EventSystem>();
        es.AddComponent<RewiredStandaloneInputModule>();
        var go = new GameObject("Console");
        go.AddComponent<Animator>();
        go.AddComponent<VirtualScriptManager>();
        var field = new GameObject("Field");
        field.transform.SetParent(go.transform);
        field.AddComponent<TMP_InputField>();
        var input = new GameObject("Text");
        input.transform.SetParent(field.transform);
        var console = go.AddComponent<VirtualScriptConsoleManager>();
        // consoleInputField is the text object under the TMP_InputField, not the field itself; the
        // log text sits on the console object.
        console.consoleInputField = input.AddComponent<TextMeshProUGUI>();
        console._logText = go.AddComponent<TextMeshProUGUI>();
        return console;
    }
}

/// <summary>J45: a sensor meeting Rhino raises its named event through EventsManager.</summary>
public class EventsTests : GameTest
{
    [Fact]
    public void PlayerFoundRaisesTheNamedEvent()
    {
        Boot();
        Engine.Build(() =>
        {
            new GameObject("Events").AddComponent<EventsManager>();
            var zone = new GameObject("Zone");
            // The zone sits on the player, so its 2-unit trigger already holds the player at the
            // first physics step.
            zone.transform.position = PlayersManager.Instance.MainPlayer.transform.position;
            var trigger = zone.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 2f;
            zone.AddComponent<PlayerSensor>();
            zone.AddComponent<OnPlayerFoundEventTrigger>().eventName = "RHINO_HERE";
        });
        var raised = 0;
        // The listener is added after Build and before any frame runs.
        EventsManager.StartListening("RHINO_HERE", () => raised++);

        Engine.RunFrames(5);

        // Exactly one raise over five frames, with the player inside the whole time.
        Assert.Equal(1, raised);
    }
}

/// <summary>J45: an achievement unlock reaches Steam's user stats and is stored.</summary>
public class AchievementTests : GameTest
{
    [Fact]
    public void EnablingAnAchievementObjectUnlocksItOnSteam()
    {
        // Adding a component to an active object calls its OnEnable at once, and no frame runs, so
        // the unlock has to happen right there.
        Engine.Build(() => new GameObject("MeetBullocks").AddComponent<OnEnableAchievementUnlock>().achievement =
            GenericAchievementsManager.Achievement.ACH_MEET_BULLOCKS);

        // Steam's achievement key is the enum member's name.
        Steamworks.SteamUserStats.GetAchievement("ACH_MEET_BULLOCKS", out var achieved);
        Assert.True(achieved);
    }
}

/// <summary>J40: a message box pauses the game through the menu manager; kick dismisses it and resumes.</summary>
public class MessageBoxTests : GameTest
{
    [Fact]
    public void MessageBoxPausesTheGameUntilKickDismissesIt()
    {
        Boot();
        Engine.Build(() =>
        {
            PathologicalGames.PoolManager.Pools.Create("Everything");
            var prefab = new GameObject("MessageBox");
            prefab.AddComponent<Animator>();
            prefab.AddComponent<MessageBoxCtrl>().content = prefab.AddComponent<UnityEngine.UI.Text>();
            prefab.SetActive(false);
            var manager = new GameObject("MessageBoxes").AddComponent<MessageBoxManager>();
            manager.messageBoxPrefab = prefab.GetComponent<MessageBoxCtrl>();
            // A bare MenuManager with no buttons.
            manager.menuManager = OldMenu.Create();
        });
        Engine.RunFrames(1);

        // The text is shown upper-cased, and the game is paused at once, with no frame run.
        MessageBoxManager.Instance.Show("checkpoint reached");
        var box = Object.FindObjectsOfType<MessageBoxCtrl>().Single();
        Assert.Equal("CHECKPOINT REACHED", box.content.text);
        Assert.Equal(0f, Time.timeScale);

        // Kick for one frame, then two frames: time is back to 1; 70 more frames and the box is
        // gone.
        InputScript.Set(0, "Kick", 1f);
        Engine.RunFrames(1);
        InputScript.Set(0, "Kick", 0f);
        Engine.RunFrames(2);
        Assert.Equal(1f, Time.timeScale);
        Engine.RunFrames(70);
        Assert.Empty(Object.FindObjectsOfType<MessageBoxCtrl>());
    }
}

/// <summary>J40: a ShowQTESlider state puts a quick-time slider over Rhino and moves its FSM on success or failure.</summary>
public class QteTests : GameTest
{
    /// <summary>Rhino's "QTE" FSM: Wait --QTE--> Slider (ShowQTESlider, Punch at the given step positions) --WON/LOST--> Won / Lost.
    /// The slider prefab itself is set to fail after 2 s with a cursor of 0.05 a frame.</summary>
    static PlayMakerFSM SliderFsm(float maxTime, float cursorSpeed, params float[] stepPositions)
    {
        GameObject prefab = null;
        Engine.Build(() =>
        {
            GameUi.Create();
            // A Canvas on the UIManager object for the slider UI.
            Object.FindObjectOfType<ZenroNix.UI.UIManager>().gameObject.AddComponent<Canvas>();
            // The pool named Everything, made as a SpawnPool component.
            new GameObject("Everything").AddComponent<PathologicalGames.SpawnPool>();
            var icons = new GameObject("Icons").AddComponent<InputIconsManager>();
            // An icon for Punch, the only input the slider offers.
            icons.pairs = new[] { new InputIconPair { input = InputManager.InputAction.Punch, icon = new InputIcon() } };
            new GameObject("QTE").AddComponent<QTEManager>();

            var prefabs = new GameObject("Prefabs");
            // The parent is inactive, so the step and slider prefabs under it never run
            // themselves.
            prefabs.SetActive(false);
            var step = new GameObject("Step");
            step.transform.SetParent(prefabs.transform);
            step.AddComponent<RectTransform>();
            step.AddComponent<QTESliderStepCtrl>();
            GameUi.Image(step).gameObject.AddComponent<AdaptiveInputIconCtrl>();
            prefab = new GameObject("Slider");
            prefab.transform.SetParent(prefabs.transform);
            var slider = prefab.AddComponent<QTESliderCtrl>();
            slider.maxTimeToComplete = 2f;
            slider.cursorSpeed = 0.05f;
            var ui = prefab.AddComponent<QTESliderUICtrl>();
            ui.background = GameUi.Image(prefab);
            ui.background.gameObject.AddComponent<RectTransform>();
            ui.cursor = GameUi.Image(prefab);
            ui.cursor.gameObject.AddComponent<RectTransform>();
            ui.stepPrefab = step;
        });
        var fsm = PlayersManager.Instance.MainPlayer.gameObject.AddComponent<PlayMakerFSM>();
        fsm.FsmName = "QTE";
        fsm.Fsm.AddState("Wait").AddTransition("QTE", "Slider");
        var show = fsm.Fsm.AddState("Slider").AddAction<ShowQTESlider>();
        // The state's time limit and cursor speed are set here, apart from the prefab's 2 s and
        // 0.05.
        show.prefab.Value = prefab;
        show.maxTimeToComplete.Value = maxTime;
        show.cursorSpeed.Value = cursorSpeed;
        show.inputChoices = new[] { InputManager.InputAction.Punch };
        // One step per position, each 0.2 wide.
        show.steps = stepPositions.Select(x => new QTESliderStepData { position = x, width = 0.2f }).ToArray();
        show.successEvent = FsmEvent.GetFsmEvent("WON");
        show.failEvent = FsmEvent.GetFsmEvent("LOST");
        fsm.Fsm.GetState("Slider").AddTransition("WON", "Won").AddTransition("LOST", "Lost");
        fsm.Fsm.AddState("Won");
        fsm.Fsm.AddState("Lost");
        // One frame starts the FSM in Wait; QTE is sent, and no frame runs before the caller takes
        // over.
        Engine.RunFrames(1);
        fsm.SendEvent("QTE");
        return fsm;
    }

    [Fact]
    public void HittingEveryStepOfATwoStepSliderSucceeds()
    {
        Boot();
        // Steps at 0.1 and 0.6 and 0.05 a frame: Punch is pressed every other frame for up to 40
        // frames, while the cursor passes 0.6 by about frame 12.
        var fsm = SliderFsm(4f, 0.05f, 0.1f, 0.6f);

        for (int i = 0; i < 20 && fsm.ActiveStateName == "Slider"; i++)
        {
            InputScript.Set(0, "Punch", 1f);
            Engine.RunFrames(1);
            InputScript.Set(0, "Punch", 0f);
            Engine.RunFrames(1);
        }

        Assert.Equal("Won", fsm.ActiveStateName);
        // Winning also removes the slider.
        Assert.Empty(Object.FindObjectsOfType<QTESliderCtrl>());
    }

    // A step set to the second player's input completes on the second player's press, not the prefab's first player.
    [Fact]
    public void AStepListensToTheInputSourceOfItsData()
    {
        Boot();
        var fsm = SliderFsm(4f, 0.05f, 0.1f);
        // The spawned slider's steps are switched to Player2 after it appears.
        foreach (var step in Object.FindObjectOfType<QTESliderCtrl>().steps)
            step.inputSource = InputManager.InputSource.Player2;

        for (int i = 0; i < 20 && fsm.ActiveStateName == "Slider"; i++)
        {
            // Index 1 is the second player's input.
            InputScript.Set(1, "Punch", 1f);
            Engine.RunFrames(1);
            InputScript.Set(1, "Punch", 0f);
            Engine.RunFrames(1);
        }

        Assert.Equal("Won", fsm.ActiveStateName);
    }

    [Fact]
    public void TheSliderTakesItsTimeLimitAndCursorSpeedFromTheState()
    {
        Boot();
        // At 0.01 a frame, 10 frames put the cursor at about 0.1. Nothing is pressed: still in
        // Slider at 180 frames (3 s), Lost by 250 (about 4.17 s), so the 4 s from the state
        // applies and not the prefab's 2 s.
        var fsm = SliderFsm(4f, 0.01f, 0.6f);
        Engine.RunFrames(10);
        var slider = Object.FindObjectOfType<QTESliderCtrl>();
        Assert.InRange(slider.CurrentCursorPosition, 0.09f, 0.11f);

        Engine.RunFrames(170);
        Assert.Equal("Slider", fsm.ActiveStateName);
        Engine.RunFrames(70);
        Assert.Equal("Lost", fsm.ActiveStateName);
    }
}

/// <summary>The older pause menu (MenuManager with its moves list), and the Fader that ZalveLor.SceneManager transitions through.</summary>
static class OldMenu
{
    /// <summary>
    /// Builds a MenuManager with its own Camera and the given buttons, and a MovesListCtrl with its
    /// own Camera and empty lists; the two are linked both ways.
    /// </summary>
    public static MenuManager Create(params MenuAction[] buttons)
    {
        var go = new GameObject("Menu");
        var menu = go.AddComponent<MenuManager>();
        menu.camera = go.AddComponent<Camera>();
        menu.buttons = buttons.ToList();
        // One indicator per button, so both lists are the same length.
        menu.indicators = buttons.Select(b => new GameObject("Indicator")).ToList();
        var moves = new GameObject("MovesList").AddComponent<MovesListCtrl>();
        moves.camera = moves.gameObject.AddComponent<Camera>();
        moves.buttons = new System.Collections.Generic.List<MenuAction>();
        moves.indicators = new System.Collections.Generic.List<GameObject>();
        moves.menuManager = menu;
        menu.movesListCtrl = moves;
        return menu;
    }

    /// <summary>Builds ZalveLor.SceneManager and, where the level has none (the start's first level has one), the Fader;
    /// call inside Engine.Build.</summary>
    public static void SceneTransitions()
    {
        var fader = Object.FindObjectOfType<Fader>();
        if (fader == null)
            fader = Scenes.Fader();
        // A fadeTime of 0.1 s keeps transitions short.
        fader.fadeTime = 0.1f;
        // The game's SceneManager registers once per process (a static flag); each test starts a fresh world.
        typeof(ZalveLor.SceneManager).GetField("awoken", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        // Added only after the flag is cleared, so it starts as if for the first time.
        new GameObject("Scenes").AddComponent<ZalveLor.SceneManager>();
    }
}

/// <summary>J41: after a scene transition the older pause menu opens on Pause and its Resume action resumes the game.</summary>
public class OldMenuTests : GameTest
{
    [Fact]
    public void PauseOpensTheMenuAndResumeActionClosesIt()
    {
        Boot();
        MenuManager menu = null;
        Engine.Build(() =>
        {
            OldMenu.SceneTransitions();
            menu = OldMenu.Create(new GameObject("Resume").AddComponent<ResumeAction>());
        });
        Engine.RunFrames(1);
        // A transition with no target; 30 frames later it must be over.
        ZalveLor.SceneManager.transitionTo(null);
        Engine.RunFrames(30);
        Assert.False(ZalveLor.SceneManager.transitioning);

        // Pause for one frame: the menu shows and time stops.
        InputScript.Set(0, "Pause", 1f);
        Engine.RunFrames(1);
        InputScript.Set(0, "Pause", 0f);
        Assert.True(menu.isVisible);
        Assert.Equal(0f, Time.timeScale);

        // Jump presses the menu's only button, ResumeAction, and time runs again.
        InputScript.Set(0, "Jump", 1f);
        Engine.RunFrames(1);
        Assert.False(menu.isVisible);
        Assert.Equal(1f, Time.timeScale);
    }
}

/// <summary>J42: at the end of the transition to the scoreboard, ScoreManager counts up both players' scores.</summary>
public class ScoreTests : GameTest
{
    [Fact]
    public void ScoreboardShowsTheTotalsAfterTheTransition()
    {
        ScoreManager scores = null;
        Engine.Build(() =>
        {
            OldMenu.SceneTransitions();
            scores = new GameObject("Scoreboard").AddComponent<ScoreManager>();
            scores.restartButton = new GameObject("Restart").AddComponent<RectTransform>();
            scores.rhinosTexts = Texts();
            scores.metalRhinosTexts = Texts();
        });
        // The static scores are set after Build and before the first frame.
        ScoreManager.rhinoScore = new Score { sheepKilled = 2, playerKilled = 1, lifeRemaining = 50 };
        ScoreManager.metalRhinoScore = new Score { sheepKilled = 3 };
        Engine.RunFrames(1);

        ZalveLor.SceneManager.transitionTo(null);
        Engine.RunFrames(500);

        // Three sheep and nothing else total 300, so each sheep is worth 100; Rhino's 2300 is 200
        // for its two sheep plus what its kill and 50 life add.
        Assert.Equal("2300", scores.rhinosTexts.total.text);
        Assert.Equal("300", scores.metalRhinosTexts.total.text);
        Assert.True(scores.restartButton.gameObject.activeSelf);
    }

    [Fact]
    public void EachScoreCountsUpLinearlyOverItsTime()
    {
        ScoreManager scores = null;
        Engine.Build(() =>
        {
            OldMenu.SceneTransitions();
            scores = new GameObject("Scoreboard").AddComponent<ScoreManager>();
            scores.restartButton = new GameObject("Restart").AddComponent<RectTransform>();
            scores.rhinosTexts = Texts();
            scores.metalRhinosTexts = Texts();
        });
        ScoreManager.rhinoScore = new Score { sheepKilled = 20 };
        ScoreManager.metalRhinoScore = new Score();
        Engine.RunFrames(1);

        ZalveLor.SceneManager.transitionTo(null);
        // Waits, up to 300 frames, for the sheep counter to show 0, the start of its count.
        for (int i = 0; i < 300 && scores.rhinosTexts.sheepKilled.text != "0"; i++)
            Engine.Frame();
        Engine.RunFrames(25);

        // Twenty sheep end at 2000, so 950 to 1050 twenty-five frames into the count is about
        // halfway, as a linear count gives.
        Assert.InRange(int.Parse(scores.rhinosTexts.sheepKilled.text), 950, 1050);
    }

    /// <summary>
    /// Four fresh Text components for one player's rows.
    /// </summary>
    static ScoreManager.PlayerScoreTexts Texts()
    {
        UnityEngine.UI.Text Text() => new GameObject("Text").AddComponent<UnityEngine.UI.Text>();
        return new ScoreManager.PlayerScoreTexts { sheepKilled = Text(), playerKilled = Text(), lifeRemaining = Text(), total = Text() };
    }
}

/// <summary>J39: the in-game ZalveLor.UIManager's pause page freezes play, and the moves list opened from it keeps play frozen.</summary>
public class InGamePauseTests : GameTest
{
    [Fact]
    public void MovesListOpenedFromPauseKeepsTheGamePaused()
    {
        Boot();
        ZalveLor.UIManager ui = null;
        Engine.Build(() =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            ui = new GameObject("InGameUI").AddComponent<ZalveLor.UIManager>();
            ZalveLor.UIPageCtrl NewPage(string name)
            {
                var go = new GameObject(name);
                go.transform.SetParent(ui.transform);
                go.AddComponent<RectTransform>();
                return go.AddComponent<ZalveLor.UIPageCtrl>();
            }
            ui.game = NewPage("Game");
            ui.pause = NewPage("Pause");
            ui.moves = NewPage("Moves");
            ui.settings = NewPage("Settings");
        });
        // The pause page is entered, and two frames later time must be stopped.
        ui.EnqueueTransitionTo(ui.pause, true);
        Engine.RunFrames(2);
        Assert.Equal(0f, Time.timeScale);

        // Opening the moves list from pause must leave time at 0.
        ui.OnPauseMovesListClick();
        Engine.RunFrames(2);
        Assert.Equal(0f, Time.timeScale);
    }
}

/// <summary>The game UI a level needs: event system, camera rig and ZenroNix.UI.UIManager with one in-game page; call inside Engine.Build.</summary>
static class GameUi
{
    public static void Create()
    {
        // An EventSystem with Rewired's input module, then a camera rig with a CameraController
        // and a blank profile.
        var es = new GameObject("EventSystem");
        es.AddComponent<EventSystem>();
        es.AddComponent<RewiredStandaloneInputModule>();
        var rig = new GameObject("CameraRig");
        rig.AddComponent<CameraController>().profile = ScriptableObject.CreateInstance<CameraProfile>();
        var camera = new GameObject("MainCamera");
        camera.transform.SetParent(rig.transform);
        camera.AddComponent<Camera>();
        // The tag makes this the camera Camera.main returns.
        camera.tag = "MainCamera";
        var ui = new GameObject("UI").AddComponent<ZenroNix.UI.UIManager>();
        // initialPageId must match the id of the page made below.
        ui.initialPageId = "Game";
        var page = new GameObject("GamePage");
        page.transform.SetParent(ui.transform);
        page.AddComponent<RectTransform>();
        page.AddComponent<ZenroNix.UI.UIPageCtrl>().id = "Game";
    }

    /// <summary>
    /// A TextMeshProUGUI on a new child of parent.
    /// </summary>
    public static TextMeshProUGUI Text(GameObject parent)
    {
        var go = new GameObject("Text");
        go.transform.SetParent(parent.transform);
        return go.AddComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// A UI Image on a new child of parent.
    /// </summary>
    public static UnityEngine.UI.Image Image(GameObject parent)
    {
        var go = new GameObject("Image");
        go.transform.SetParent(parent.transform);
        return go.AddComponent<UnityEngine.UI.Image>();
    }
}

/// <summary>J36: Rhino walking into a dialogue actor's sensor opens its conversation; confirming through the pages closes it.</summary>
public class DialogueTests : GameTest
{
    /// <summary>The game UI and a dialogue screen with its texts and images, shown by a DialogueManager; call inside Engine.Build.</summary>
    static DialogueScreenCtrl Screen()
    {
        // GameUi.Create comes first, so the screen is built on the game UI.
        GameUi.Create();
        var screenGo = new GameObject("DialogueScreen");
        screenGo.AddComponent<RectTransform>();
        var screen = screenGo.AddComponent<DialogueScreenCtrl>();
        screen.characterName = GameUi.Text(screenGo);
        screen.pageText = GameUi.Text(screenGo);
        screen.currentPageText = GameUi.Text(screenGo);
        screen.backgroundImage = GameUi.Image(screenGo);
        screen.characterImage = GameUi.Image(screenGo);
        screen.rightArrowImage = GameUi.Image(screenGo);
        screen.leftArrowImage = GameUi.Image(screenGo);
        screen.circularProgressImage = GameUi.Image(screenGo);
        screen.dismissButton = new GameObject("Dismiss");
        screen.nextPageText = new GameObject("Next");
        // DialogueManager is given the screen.
        new GameObject("Dialogues").AddComponent<DialogueManager>().dialogueScreen = screen;
        return screen;
    }

    [Fact]
    public void PlayerOpensTheConversationAndPagesThroughToItsEnd()
    {
        Boot();
        DialogueScreenCtrl screen = null;
        DialogueActorCtrl actor = null;
        var rhino = PlayersManager.Instance.MainPlayer;
        Engine.Build(() =>
        {
            screen = Screen();
            screen.oneWayConfirmAction = InputManager.InputAction.Punch;

            var conversation = ScriptableObject.CreateInstance<DialogueConversation>();
            conversation.pages = new[]
            {
                new DialogueConversation.ConversationPage { characterName = "Guard", content = "Halt." },
                new DialogueConversation.ConversationPage { characterName = "Guard", content = "Go on." },
            };
            var actorGo = new GameObject("Guard");
            // The actor stands on Rhino, so its 2-unit sensor holds him at the first physics step.
            actorGo.transform.position = rhino.transform.position;
            var trigger = actorGo.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 2f;
            actor = actorGo.AddComponent<DialogueActorCtrl>();
            actor.trigger = actorGo.AddComponent<PlayerSensor>();
            actor.conversation = conversation;
            // Empty arrays, so the end of the dialogue has nothing to activate, trigger or save.
            actor.activateObjectsEnd = new GameObject[0];
            actor.triggerPropsEnd = new PropCtrl[0];
            actor.saveGameIds = new ZalveLor.SaveGame.SaveGameIdentifier[0];
        });
        var finished = 0;
        actor.DialogueFinished += (s, e) => finished++;

        // After 30 frames the first of two pages shows, as 1/2.
        Engine.RunFrames(30);
        Assert.True(DialogueManager.Instance.dialogueHappening);
        Assert.True(screen.gameObject.activeSelf);
        Assert.Equal("Guard", screen.characterName.text);
        Assert.Equal("Halt.", screen.pageText.text);
        Assert.Equal("1/2", screen.currentPageText.text);

        // One confirm goes to page two; the second closes the dialogue, and DialogueFinished is
        // raised once.
        Confirm();
        Assert.Equal("2/2", screen.currentPageText.text);
        Engine.RunFrames(30);
        Confirm();

        Assert.False(DialogueManager.Instance.dialogueHappening);
        Assert.False(screen.gameObject.activeSelf);
        Assert.Equal(1, finished);
    }

    // Paging on in a two-way dialogue while a long page is still typing leaves only the new page's text.
    [Fact]
    public void PagingOnWhileTypingShowsOnlyTheNewPage()
    {
        Boot();
        DialogueScreenCtrl screen = null;
        DialogueConversation conversation = null;
        Engine.Build(() =>
        {
            screen = Screen();
            // Punch is the dismiss action and 1 the amount to dismiss; paging is done with
            // MoveHorizontal.
            screen.dismissAction = InputManager.InputAction.Punch;
            screen.amountToDismiss = 1f;

            conversation = ScriptableObject.CreateInstance<DialogueConversation>();
            conversation.type = DialogueConversation.DialogueType.BothWays;
            conversation.pages = new[]
            {
                new DialogueConversation.ConversationPage { characterName = "Guard", content = new string('a', 100) },
                new DialogueConversation.ConversationPage { characterName = "Guard", content = "Go on." },
            };
        });
        Engine.RunFrames(2);

        DialogueManager.Instance.StartDialogue(conversation);
        // Six frames into typing, MoveHorizontal right for one frame moves to page two.
        Engine.RunFrames(6);
        InputScript.Set(0, "MoveHorizontal", 1f);
        Engine.RunFrames(1);
        InputScript.Set(0, "MoveHorizontal", 0f);
        Engine.RunFrames(180);

        Assert.Equal("2/2", screen.currentPageText.text);
        // After 180 frames the text must be exactly the second page's, with none of the first
        // page's characters left in it.
        Assert.Equal("Go on.", screen.pageText.text);
    }

    // A two-way dialogue opened after a one-way one starts on its first page with its arrows, dismiss button and progress ring.
    [Fact]
    public void ATwoWayDialogueAfterAOneWayOneShowsItsControlsFromItsFirstPage()
    {
        Boot();
        DialogueScreenCtrl screen = null;
        DialogueConversation oneWay = null, twoWay = null;
        Engine.Build(() =>
        {
            screen = Screen();
            screen.oneWayConfirmAction = InputManager.InputAction.Punch;
            oneWay = ScriptableObject.CreateInstance<DialogueConversation>();
            twoWay = ScriptableObject.CreateInstance<DialogueConversation>();
            twoWay.type = DialogueConversation.DialogueType.BothWays;
            // Both conversations share the same two pages.
            oneWay.pages = twoWay.pages = new[]
            {
                new DialogueConversation.ConversationPage { characterName = "Guard", content = "Halt." },
                new DialogueConversation.ConversationPage { characterName = "Guard", content = "Go on." },
            };
        });
        Engine.RunFrames(2);
        DialogueManager.Instance.StartDialogue(oneWay);
        Engine.RunFrames(30);
        Confirm();
        // The one-way dialogue is stopped before the two-way one starts.
        DialogueManager.Instance.StopDialogue();

        DialogueManager.Instance.StartDialogue(twoWay);
        // After one frame the two-way dialogue must show 1/2, both arrows, the dismiss button and
        // the progress ring.
        Engine.RunFrames(1);

        Assert.Equal("1/2", screen.currentPageText.text);
        Assert.True(screen.rightArrowImage.enabled);
        Assert.True(screen.leftArrowImage.enabled);
        Assert.True(screen.dismissButton.activeSelf);
        Assert.True(screen.circularProgressImage.gameObject.activeSelf);
    }

    /// <summary>
    /// Press Punch for one frame, release, and run one more frame.
    /// </summary>
    static void Confirm()
    {
        InputScript.Set(0, "Punch", 1f);
        Engine.RunFrames(1);
        InputScript.Set(0, "Punch", 0f);
        Engine.RunFrames(1);
    }
}

/// <summary>J37: a tutorial message freezes time on its timeline until the confirm button is held long enough.</summary>
public class TutorialMessageTests : GameTest
{
    [Fact]
    public void TutorialMessageHoldsTheGameUntilConfirmIsHeld()
    {
        Boot();
        ShotgunUnlockedTutorialMessageCtrl message = null;
        PlayableDirector director = null;
        Engine.Build(() =>
        {
            GameUi.Create();
            Sound.Create();
            new GameObject("SlowMotion").AddComponent<SlowMotionManager>();
            var go = new GameObject("ShotgunTutorial");
            director = go.AddComponent<PlayableDirector>();
            // A 2 s timeline that stops at 0.5 s.
            director.playableAsset = new TimelineAsset { fixedDuration = 2.0 };
            message = go.AddComponent<ShotgunUnlockedTutorialMessageCtrl>();
            message.cutscenePauseTimeStamp = 0.5f;
            message.circularProgressImage = GameUi.Image(go);
            message.amountToDismiss = 1f;
            // 1 to dismiss at a rate of 2 means 0.5 s of holding.
            message.increaseRate = 2f;
            message.confirmInputAction = InputManager.InputAction.Punch;
            message.messageSound = new AudioClip { length = 0.2f };
        });
        Engine.RunFrames(1);

        message.Show();
        // 40 frames (about 0.67 s) are past the 0.5 s stop: time is stopped and the director
        // paused.
        Engine.RunFrames(40);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(message.Available);
        Assert.Equal(PlayState.Paused, director.state);

        // Held 20 frames (0.33 s), not yet; 40 frames (0.67 s), done. Time stays at 0 while
        // holding, so the hold must count unscaled time.
        InputScript.Set(0, "Punch", 1f);
        Engine.RunFrames(20);
        Assert.Equal(0f, Time.timeScale);
        Engine.RunFrames(20);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(PlayState.Playing, director.state);
    }
}

/// <summary>J43: the train-station story starts the level proper when Rhino first enters the level area.</summary>
public class StoryTests : GameTest
{
    /// <summary>The booted level's Rhino with a StoryManager whose level-area and fall-death sensors stand at the given x.</summary>
    internal static StoryManager Story(PlayerController rhino, AudioClip music, float levelAreaX, float fallDeathX)
    {
        // Builds the game UI, the story from Create and its level music clip.
        StoryManager story = null;
        Engine.Build(() =>
        {
            GameUi.Create();
            story = Create(rhino, levelAreaX, fallDeathX);
            story.levelAudioClip = music;
        });
        return story;
    }

    [Fact]
    public void EnteringTheLevelAreaShowsThePlayerUiAndStartsTheLevelMusic()
    {
        Boot();
        var rhino = PlayersManager.Instance.MainPlayer;
        var music = new AudioClip();
        // The level area is at Rhino's x and the fall death far off at 1000.
        var story = Story(rhino, music, rhino.transform.position.x, 1000f);
        PlayerEnteredAreaEventArgs entered = null;
        story.PlayerEnteredLevelArea += e => entered = e;
        // Create makes playerOneUI active, so it reads inactive here only because StoryManager has
        // hidden it.
        Assert.False(story.playerOneUI.activeSelf);

        Engine.RunFrames(5);

        Assert.True(story.playerOneUI.activeSelf);
        Assert.True(story.pressStartToJoinText.activeSelf);
        // The entered event carries the story's level music.
        Assert.Same(music, entered.newClip);
    }

    [Fact]
    public void WhenBothPlayersFallAfterTheSecondJoinedBothRespawn()
    {
        PlayerController rhino = null, metalRhino = null;
        Engine.Build(() =>
        {
            new GameObject("Input").AddComponent<InputManager>();
            GameUi.Create();
            Sound.Create();
            new GameObject("SoundFX").AddComponent<SoundFXManager>();
            var postProcessing = new GameObject("PostProcessing").AddComponent<PostProcessingManager>();
            postProcessing.defaultProfiles = new PostProcessingManager.PostProcessingLevelPair[0];
            postProcessing.effectsData = new PostProcessingManager.EffectDataPair[0];
            // Each player is built without gravity, with its input source, an action tree and a
            // HitCollider child named Body.
            PlayerController Player(string name, PlayerController.Character character, InputManager.InputSource source, float x)
            {
                var go = Scenes.Character(name, character, new Vector3(x, 0f, 0f));
                go.GetComponent<Rigidbody>().useGravity = false;
                go.AddComponent<InputController>().inputSource = source;
                Scenes.ActionTree(go);
                new GameObject("Body").AddComponent<ZalveLor.HitCollider>().transform.SetParent(go.transform, false);
                return go.GetComponent<PlayerController>();
            }
            rhino = Player("Rhino", PlayerController.Character.Rhino, InputManager.InputSource.Player1, 0f);
            // MetalRhino is built at x = 3 and takes Player2's input.
            metalRhino = Player("MetalRhino", PlayerController.Character.MetalRhino, InputManager.InputSource.Player2, 3f);
            var story = Create(rhino, rhino.transform.position.x);
            story.metalRhino = metalRhino;
            // A checkpoint sensor at Rhino's x, the only checkpoint.
            var checkpoint = Sensor(rhino.transform.position.x);
            checkpoint.gameObject.AddComponent<CheckpointCtrl>();
            story.checkpoints = new[] { checkpoint.GetComponent<CheckpointCtrl>() };
        });
        Engine.RunFrames(5);
        // Index 1's Pause joins the second player, whose object must then be active.
        InputScript.Set(1, "Pause", 1f);
        Engine.RunFrames(1);
        InputScript.Set(1, "Pause", 0f);
        Assert.True(metalRhino.gameObject.activeSelf);

        // Both lives drop to 0 together; 150 frames (2.5 s) later neither is dead and MetalRhino's
        // life is 1000.
        rhino.life = 0f;
        metalRhino.life = 0f;
        Engine.RunFrames(150);

        Assert.False(rhino.dead);
        Assert.False(metalRhino.dead);
        Assert.Equal(1000f, metalRhino.life);
    }

    // Rhino reaching the wall-jump hint sensor shows the hint's message box.
    [Fact]
    public void ReachingTheWallJumpHintShowsItsMessage()
    {
        Boot();
        var rhino = PlayersManager.Instance.MainPlayer;
        Engine.Build(() =>
        {
            GameUi.Create();
            // The level area is far off at 1000, so entering it plays no part.
            var story = Create(rhino, 1000f);
            PathologicalGames.PoolManager.Pools.Create("Everything");
            var prefab = new GameObject("WallJumpHint");
            prefab.AddComponent<Animator>();
            prefab.AddComponent<MessageBoxCtrl>().content = prefab.AddComponent<UnityEngine.UI.Text>();
            prefab.SetActive(false);
            new GameObject("MessageBoxes").AddComponent<MessageBoxManager>();
            story.hintWallJumpMessage = prefab.GetComponent<MessageBoxCtrl>();
            // The hint sensor is moved to Rhino's x, replacing the distant one Create set.
            story.hintWallJumpSensor = Sensor(rhino.transform.position.x);
        });

        Engine.RunFrames(5);

        // Exactly one message box after five frames.
        Assert.Single(Object.FindObjectsOfType<MessageBoxCtrl>());
    }

    // The tutorial card ends the tutorial on its first pickup only, like the other cards.
    [Fact]
    public void TheTutorialCardIsAnnouncedOnceHoweverOftenItIsPickedUp()
    {
        Boot();
        var story = Story(PlayersManager.Instance.MainPlayer, new AudioClip(), 1000f, 1000f);
        Engine.RunFrames(2);
        var card = new GameObject("Card").AddComponent<AccessCard>();
        card.cardId = "TutorialAccessCard";
        int announced = 0;
        // The handler is added after two frames; the same card is picked up twice.
        story.TutorialCardPickedUp += () => announced++;

        story.pickupCard(card);
        story.pickupCard(card);

        Assert.Equal(1, announced);
    }

    /// <summary>The train-station StoryManager for Rhino, its sensors far away except the level area and fall death at the given x; call inside Engine.Build after GameUi.Create.</summary>
    internal static StoryManager Create(PlayerController rhino, float levelAreaX, float fallDeathX = 1000f)
    {
        // doIntro is off, and every sensor but the two given is placed at x = 1000.
        var story = new GameObject("Story").AddComponent<StoryManager>();
        story.rhino = rhino;
        story.doIntro = false;
        story.checkpoints = new CheckpointCtrl[0];
        story.pauseMenuManager = OldMenu.Create();
        story.playerOneUI = new GameObject("P1UI");
        story.playerTwoUI = new GameObject("P2UI");
        story.pressStartToJoinText = new GameObject("PressStart");
        story.boarLifeBar = new GameObject("BoarLife");
        story.ramLifeBar = new GameObject("RamLife");
        story.ramCutsceneInstance = new GameObject("RamCutscene");
        // Boss and cutscene objects are inactive placeholders.
        story.boarPlayerInstance = Idle("Boar");
        story.ramPlayerInstance = Idle("Ram");
        story.fleshZombieCutsceneInstance = Idle("FleshZombie");
        story.endSensor = Sensor(1000f);
        story.levelStartCutsceneSensor = Sensor(1000f);
        story.bombCutsceneSensor = Sensor(1000f);
        story.ramCutsceneSensor = Sensor(1000f);
        story.fallDeathSensor = Sensor(fallDeathX);
        story.hintWallJumpSensor = Sensor(1000f);
        story.hintWallJumpTextSensor = Sensor(1000f);
        story.levelAreaSensor = Sensor(levelAreaX);
        return story;
    }

    /// <summary>
    /// An inactive object with a PlayerController, so the controller does not start.
    /// </summary>
    static PlayerController Idle(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<PlayerController>();
    }

    /// <summary>
    /// A trigger sphere of radius 2 at (x, 0, 0).
    /// </summary>
    static PlayerSensor Sensor(float x)
    {
        var go = new GameObject("Sensor");
        go.transform.position = new Vector3(x, 0f, 0f);
        var trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 2f;
        return go.AddComponent<PlayerSensor>();
    }
}

/// <summary>J43 with J13: the story's fall sensor kills the player in a level with the managers that handle a death.</summary>
public class StoryDeathTests : CoreTest
{
    /// <summary>Falling into the story's death sensor kills Rhino with one Death.</summary>
    [Fact]
    public void FallingIntoTheDeathSensorRaisesDeathOnce()
    {
        // Builds the UI and a level named Yard_Game with one entry, and enters it.
        Ui();
        AddLevel("Yard_Game", ("Default", 0f, true));
        Enter("Yard_Game");
        Engine.Build(() =>
        {
            // A trigger box with a HitCollider on a child of Rhino.
            var body = new GameObject("Body");
            body.transform.SetParent(Rhino.transform, false);
            body.AddComponent<BoxCollider>().isTrigger = true;
            body.AddComponent<HitCollider>();
        });
        // Fall death at x = 0 and level area at 1000.
        StoryTests.Story(Rhino, new AudioClip(), 1000f, 0f);
        int deaths = 0;
        Rhino.Death += p => deaths++;

        Engine.RunFrames(5);

        Assert.Equal(0f, Rhino.life);
        // Life 0 and exactly one Death over five frames, with Rhino inside the sensor the whole
        // time.
        Assert.Equal(1, deaths);
    }
}
