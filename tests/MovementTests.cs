/*
 * Player movement, input and action-state tests built on a small level with input, ground and one
 * player object. MovementTest.Level creates everything inside one Engine.Build batch, lets a
 * callback add states and parts, then runs two frames and stores the player in a static field that
 * State and the tests read. Press holds a value on a Rewired player 0 action until it is changed,
 * and each test advances time with Engine.Frame or Engine.RunFrames before checking the active
 * state, body motion or pad output. Builders such as IdleWalk, JumpTree, FallTree, DashTree,
 * WallTree, Listening and HeardOnEntryOnly assemble the state graphs the tests drive.
 */
using HutongGames.PlayMaker;
using Rewired;
using Spine.Unity;
using UnityEngine;
using Xunit;
using ZalveLor;

/// <summary>Shared setup: a level with InputManager, ground and one player driven by Rewired player 0.</summary>
public abstract class MovementTest : GameTest
{
    /// <summary>
    /// Set by each Level call and read through State. The field is static, so it keeps the player
    /// of the last Level call. This works because the assembly turns off parallel test runs. A test
    /// that never calls Level must not read State.
    /// </summary>
    protected static PlayerController player;

    /// <summary>Builds the level; extra(playerObject, actionTree) adds states and parts inside the same build batch.</summary>
    protected static PlayerController Level(System.Action<GameObject, PlayMakerFSM> extra = null, bool virtualInput = false)
    {
        // The callback runs inside this same batch, so the states and parts it adds are built
        // together with the base player.
        Engine.Build(() =>
        {
            // Gives the scene its input handling and the object named "Ground" that CoyoteTests
            // later switches off to make the player fall.
            Scenes.InputAndGround();

            var go = new GameObject("Rhino");
            go.AddComponent<Rigidbody>();
            go.AddComponent<CapsuleCollider>();
            // Only the first player gets a life value. The enemy added in the vibration test keeps
            // its default.
            go.AddComponent<PlayerController>().maxLife = 100f;
            // virtualInput swaps the stick-reading controller for one driven by an AI tree. The AI
            // test relies on this to show that player 0's stick is then ignored.
            if (virtualInput)
                go.AddComponent<VirtualInputController>();
            else
                go.AddComponent<InputController>().inputSource = InputManager.InputSource.Player1;
            // The skeleton child has one one-second "idle" animation. PlayAnimation states play it
            // by name, and the listener windows (fromTime, toTime, exitTime) are measured against
            // it.
            var skeleton = new GameObject("Skeleton");
            skeleton.transform.SetParent(go.transform, false);
            var data = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            data.GetSkeletonData(true).AddAnimation("idle", 1f);
            skeleton.AddComponent<MeshRenderer>();
            skeleton.AddComponent<SkeletonAnimation>().skeletonDataAsset = data;
            skeleton.AddComponent<AnimationController>();
            // State reads player.actionsFsm, and every state check assumes it resolves to this
            // tree.
            var fsm = go.AddComponent<PlayMakerFSM>();
            fsm.FsmName = "ActionTree";
            // The callback runs after the base components exist, so it can look them up. For
            // example, the landing-material test reads the capsule with GetComponent<Collider>.
            if (extra != null)
                extra(go, fsm);
        });
        player = Object.FindObjectOfType<PlayerController>();
        // Two frames let the tree enter its first state. That is why tests can check "Idle" right
        // after Level returns.
        Engine.RunFrames(2);
        return player;
    }

    /// <summary>
    /// The value stays set across frames until it is pressed again. Press(action, 0f) is how every
    /// test releases a button or centres a stick.
    /// </summary>
    protected static void Press(string action, float value = 1f)
    {
        InputScript.Set(0, action, value);
    }

    protected static string State
    {
        // The tests treat the first state added to the tree as the active one after Level.
        get { return player.actionsFsm.ActiveStateName; }
    }
}

/// <summary>
/// Walking, friction and dead-zone tests, using the Idle/Walk graph that IdleWalk builds.
/// </summary>
public class WalkTests : MovementTest
{
    /// <summary>Idle and Walk from DirectionalInputListener and TargetVelocity on a PlayerController fed by input.</summary>
    internal static void IdleWalk(GameObject go, PlayMakerFSM fsm)
    {
        // Both listeners write this one "dir" variable and TargetVelocity reads it. The stick
        // direction therefore reaches the velocity without any copying step.
        var direction = fsm.FsmVariables.GetFsmVector3("dir");
        var idle = fsm.Fsm.AddState("Idle");
        var idleInput = idle.AddAction<DirectionalInputListener>();
        idleInput.direction = direction;
        // Either axis dominating sends WALK, so horizontal and vertical sticks both start walking.
        idleInput.horizontalGreaterEvent = FsmEvent.GetFsmEvent("WALK");
        idleInput.verticalGreaterEvent = FsmEvent.GetFsmEvent("WALK");
        idle.AddTransition("WALK", "Walk");

        var walk = fsm.Fsm.AddState("Walk");
        var walkInput = walk.AddAction<DirectionalInputListener>();
        walkInput.direction = direction;
        // When the stick returns to rest, the Walk state's own listener sends IDLE to leave Walk.
        walkInput.idleEvent = FsmEvent.GetFsmEvent("IDLE");
        var velocity = walk.AddAction<TargetVelocity>();
        velocity.targetVelocity = direction;
        // Worked example: with the stick at full left, dir.x is -1, so the target x speed is -4.
        // Full vertical input gives z 4. The y factor of 1 has no effect because ignoreY leaves y
        // to gravity.
        velocity.multiplier = new Vector3(4f, 1f, 4f);
        velocity.ignoreY = true;
        walk.AddTransition("IDLE", "Idle");
    }

    [Fact]
    public void StickWalksThePlayerTurnsItAndReleaseReturnsToIdle()
    {
        // Only Idle and Walk exist, so the player starts in Idle with the stick centred.
        Level(IdleWalk);
        Assert.Equal("Idle", State);

        Press("MoveHorizontal", -1f);
        Engine.RunFrames(30);
        Assert.Equal("Walk", State);
        // Walking left turns the player to face left.
        Assert.False(player.facingRight);
        Assert.True(player.transform.position.x < -1.5f, "moved left: " + player.transform.position);
        // TargetVelocity sets -4 each step; the ground's friction (0.6) then takes up to 0.6 g dt of it.
        Assert.InRange(player.rigidbody.velocity.x, -4f, -3.8f);
        // A negative x motion is reported as West.
        Assert.Equal(XMovement.West, player.xMovement);

        Press("MoveHorizontal", 0f);
        // Centring the stick must bring back Idle within three frames.
        Engine.RunFrames(3);
        Assert.Equal("Idle", State);
    }

    // Friction on the ground stops the start's Rhino once the stick is released.
    [Fact]
    public void ReleasedStickLetsGroundFrictionStopTheStartsRhino()
    {
        // Boot loads build scene 0 and runs its frames, so this test uses the real start scene and
        // its Rhino instead of Level.
        Boot();
        var rhino = PlayersManager.Instance.MainPlayer;
        Press("MoveHorizontal", 1f);
        Engine.RunFrames(10);
        Press("MoveHorizontal", 0f);
        // After a short push right, 45 frames without input must be enough for friction to bring x
        // speed to zero in Idle.
        Engine.RunFrames(45);
        Assert.Equal("Idle", rhino.actionsFsm.ActiveStateName);
        Assert.Equal(0f, rhino.rigidbody.velocity.x, 3);

        // A further 30 frames with x unchanged shows the Rhino is at rest, not just passing
        // through zero speed.
        float x = rhino.transform.position.x;
        Engine.RunFrames(30);
        Assert.Equal(x, rhino.transform.position.x, 3);
    }

    // The collider's material counts: a frictionless one set by SetPhysicMaterial (Minimum combine) lets the player slide on.
    [Fact]
    public void FrictionlessMaterialFromSetPhysicMaterialLetsThePlayerSlide()
    {
        // With Minimum combine, the lower of the two frictions wins. That is zero, so the ground's
        // friction no longer slows the player.
        var ice = new PhysicMaterial { dynamicFriction = 0f, staticFriction = 0f, frictionCombine = PhysicMaterialCombine.Minimum };
        // Slide is the only state, so SetPhysicMaterial runs on entry and puts the ice material on
        // the player's collider.
        Level((go, fsm) => fsm.Fsm.AddState("Slide").AddAction<SetPhysicMaterial>().physicMaterial = new FsmObject { Value = ice });
        Engine.RunFrames(10);
        // The speed is set after ten settling frames, so the player is resting on the ground when
        // it starts to slide.
        player.rigidbody.velocity = new Vector3(3f, 0f, 0f);
        Engine.RunFrames(30);

        Assert.Same(ice, player.MainCollider.material);
        // Thirty frames later the x speed is still 3 to three places, so no friction acted.
        Assert.Equal(3f, player.rigidbody.velocity.x, 3);
    }

    [Fact]
    public void StickBelowTheDeadZoneDoesNotWalk()
    {
        Level(IdleWalk);
        // 0.4 is inside the dead zone, so Idle must hold.
        Press("MoveVertical", 0.4f);
        Engine.RunFrames(10);
        Assert.Equal("Idle", State);

        // 0.8 is outside the dead zone, so the player walks along z.
        Press("MoveVertical", 0.8f);
        Engine.RunFrames(20);
        Assert.Equal("Walk", State);
        Assert.True(player.transform.position.z > 0.5f, "moved along z: " + player.transform.position);
        // Facing follows only horizontal input, so the player keeps the right-facing it starts
        // with.
        Assert.True(player.facingRight, "vertical input keeps facing");
    }
}

/// <summary>
/// Tests of how raw presses become typed input entries, AI input, icon switching, pad rumble and
/// hold detection.
/// </summary>
public class InputTests : MovementTest
{
    /// <summary>
    /// Collects only Punch entries, in the order the controller raises them. The handler is never
    /// removed, so the list grows for the rest of the test.
    /// </summary>
    static System.Collections.Generic.List<InputEntry> Record(BaseInputController ctrl)
    {
        var entries = new System.Collections.Generic.List<InputEntry>();
        ctrl.Input += e => { if (e.inputName == "Punch") entries.Add(e); };
        return entries;
    }

    /// <summary>
    /// Joins the entry types into one string, for example "Down,Tap,Up", so a whole sequence can be
    /// checked in one comparison.
    /// </summary>
    static string Types(System.Collections.Generic.List<InputEntry> entries)
    {
        return string.Join(",", entries.ConvertAll(e => e.type.ToString()));
    }

    /// <summary>A Rewired button press reaches InputManager and the InputController turns it into entries.</summary>
    [Fact]
    public void RewiredPressBecomesDownTapUpAndDoubleTap()
    {
        // Called with no callback, Level gives a tree with no states. Only the input path between
        // Rewired and the InputController is exercised.
        Level();
        var entries = Record(player.SpecificInputCtrl);

        Press("Punch");
        Engine.Frame();
        // On the pressed frame, InputManager reports 1 for Punch from Player1, the source the
        // player's InputController reads.
        Assert.Equal(1f, InputManager.GetInput(InputManager.InputSource.Player1, "Punch"));
        Press("Punch", 0f);
        Engine.Frame();
        // A second one-frame press straight after the first is soon enough to count as a double
        // tap. It adds DoubleTap after its own Tap.
        Press("Punch");
        Engine.Frame();
        Press("Punch", 0f);
        Engine.Frame();

        Assert.Equal("Down,Tap,Up,Down,Tap,DoubleTap,Up", Types(entries));
        // Only Rewired player 0 was pressed, so the Player2 source still reads 0.
        Assert.Equal(0f, InputManager.GetInput(InputManager.InputSource.Player2, "Punch"));
    }

    [Fact]
    public void AIVirtualInputWalksTheCharacter()
    {
        // The player gets a VirtualInputController and a second tree named AIDecisionTree. That
        // tree's Engage state holds a constant right direction.
        Level((go, fsm) =>
        {
            WalkTests.IdleWalk(go, fsm);
            var ai = go.AddComponent<PlayMakerFSM>();
            ai.FsmName = "AIDecisionTree";
            ai.Fsm.AddState("Engage").AddAction<AIConstantDirection>().direction = new Vector2(1f, 0f);
        }, virtualInput: true);
        // Stick input pointing left is pushed on player 0 but must be ignored. The walk to the
        // right shows the direction came from the AI tree.
        Press("MoveHorizontal", -1f);
        Engine.RunFrames(20);

        Assert.Equal("Walk", State);
        Assert.True(player.facingRight);
        Assert.True(player.transform.position.x > 1f, "moved right: " + player.transform.position);
    }

    [Fact]
    public void IconsFollowTheLastActiveController()
    {
        var pc = new Sprite();
        var pad = new Sprite();
        SpriteRenderer renderer = null;
        // The icon object has no player or level. It only needs a renderer and the controller that
        // picks between the two sprites.
        Engine.Build(() =>
        {
            var go = new GameObject("PunchIcon");
            renderer = go.AddComponent<SpriteRenderer>();
            var ctrl = go.AddComponent<SourceBasedSpriteCtrl>();
            ctrl.spritePc = pc;
            ctrl.spriteXbox = pad;
        });
        // Before any joystick is active, the first frame shows the PC sprite.
        Engine.Frame();
        Assert.Same(pc, renderer.sprite);

        // The pad sprite is checked before any frame runs. The switch therefore happens when the
        // active controller changes, not on a later update.
        InputScript.SetController(0, ControllerType.Joystick);
        Assert.Same(pad, renderer.sprite);
        Engine.Frame();
        Assert.Same(pad, renderer.sprite);
    }

    [Fact]
    public void PadVibrationRumblesThePlayersAndTheEnemysPadsAfterItsDelayForItsDuration()
    {
        GameObject enemy = null;
        PlayMakerFSM actions = null;
        PadVibration vibration = null;
        // The enemy is a second player read from the Player2 source, so its pad is pad Two. The
        // Hit state holds the only PadVibration action.
        Level((go, fsm) =>
        {
            actions = fsm;
            enemy = new GameObject("MetalRhino");
            enemy.AddComponent<PlayerController>();
            enemy.AddComponent<InputController>().inputSource = InputManager.InputSource.Player2;
            fsm.Fsm.AddState("Idle").AddTransition("HIT", "Hit");
            vibration = fsm.Fsm.AddState("Hit").AddAction<PadVibration>();
        });
        // The action's values are set after the build and before HIT is sent. Entering Hit reads
        // these, not the action's defaults.
        vibration.enemyPlayer.Value = enemy;
        vibration.lowIntensity.Value = 0.3f;
        vibration.highIntensity.Value = 0.6f;
        vibration.duration.Value = 0.5f;
        vibration.delay.Value = 0.2f;
        // Both pads are zeroed first, so values left from earlier tests cannot satisfy the checks.
        XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.One, 0f, 0f);
        XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.Two, 0f, 0f);

        actions.SendEvent("HIT");
        // Six frames in, pad One is still silent because the 0.2 second delay has not passed.
        Engine.RunFrames(6);
        Assert.Equal(0f, XInputDotNetPure.GamePad.GetVibration(XInputDotNetPure.PlayerIndex.One).x);
        Engine.RunFrames(10);
        // Sixteen frames in, both pads rumble at the low and high intensities, 0.3 and 0.6.
        Assert.Equal(new Vector2(0.3f, 0.6f), XInputDotNetPure.GamePad.GetVibration(XInputDotNetPure.PlayerIndex.One));
        Assert.Equal(new Vector2(0.3f, 0.6f), XInputDotNetPure.GamePad.GetVibration(XInputDotNetPure.PlayerIndex.Two));
        // Thirty more frames cover the 0.5 second duration, after which both pads are back at
        // zero.
        Engine.RunFrames(30);
        Assert.Equal(new Vector2(0f, 0f), XInputDotNetPure.GamePad.GetVibration(XInputDotNetPure.PlayerIndex.One));
        Assert.Equal(new Vector2(0f, 0f), XInputDotNetPure.GamePad.GetVibration(XInputDotNetPure.PlayerIndex.Two));
    }

    [Fact]
    public void LongPressBecomesHoldThenRelease()
    {
        Level();
        var entries = Record(player.SpecificInputCtrl);

        Press("Punch");
        // Holding Punch for 25 frames is long enough for Hold instead of Tap. Letting go then
        // gives Release before Up.
        Engine.RunFrames(25);
        Press("Punch", 0f);
        Engine.Frame();

        Assert.Equal("Down,Hold,Release,Up", Types(entries));
    }
}

/// <summary>
/// Jump, landing and landing-material tests. Most of them use the Idle/Jump graph built by
/// JumpTree.
/// </summary>
public class JumpTests : MovementTest
{
    /// <summary>Idle -JUMP-> Jump (SetVelocity with the JumpListener's force, CheckGrounded) -LAND-> Idle; GroundChecker at the feet.</summary>
    static void JumpTree(GameObject go, PlayMakerFSM fsm)
    {
        // The player moves to layer 8 and the checker's mask 1 selects layer 0 only. The checker
        // therefore looks at the ground and not at the player's own capsule.
        go.layer = 8;
        go.AddComponent<JumpCtrl>();
        var feet = new GameObject("GroundChecker");
        feet.transform.SetParent(go.transform, false);
        // A default capsule is 2 high and centred on the object, so one unit down is its bottom.
        // The feet sensor sits there.
        feet.transform.localPosition = new Vector3(0f, -1f, 0f);
        var checker = feet.AddComponent<GroundChecker>();
        checker.mask = 1;
        checker.sensorDiameter = 0.2f;

        // JumpListener writes this jumpForce variable and SetVelocity in Jump reads it. The Jump
        // state applies whatever force the listener worked out.
        var force = fsm.FsmVariables.GetFsmVector3("jumpForce");
        var idle = fsm.Fsm.AddState("Idle");
        var listener = idle.AddAction<JumpListener>();
        listener.jumpForce = force;
        listener.jumpEvent = FsmEvent.GetFsmEvent("JUMP");
        idle.AddTransition("JUMP", "Jump");

        var jump = fsm.Fsm.AddState("Jump");
        jump.AddAction<SetVelocity>().targetVelocity = force;
        var grounded = jump.AddAction<CheckGrounded>();
        grounded.delayed = true;
        grounded.groundedEvent = FsmEvent.GetFsmEvent("LAND");
        jump.AddTransition("LAND", "Idle");
    }

    // A grounded check made on entry that leaves its state at once fires nothing later: the next jump stays a jump.
    [Fact]
    public void AJumpAfterAGroundedCheckOnEntryStaysAJump()
    {
        // A Check state is added next to JumpTree. On entry it sends STAND or FALL at once. Jump
        // also gets a FALL transition, so a stray late FALL would show up as Fall.
        Level((go, fsm) =>
        {
            JumpTree(go, fsm);
            fsm.Fsm.GetState("Idle").AddTransition("CHECK", "Check");
            var check = fsm.Fsm.AddState("Check");
            var grounded = check.AddAction<CheckGrounded>();
            grounded.groundedEvent = FsmEvent.GetFsmEvent("STAND");
            grounded.airborneEvent = FsmEvent.GetFsmEvent("FALL");
            check.AddTransition("STAND", "Idle").AddTransition("FALL", "Fall");
            fsm.Fsm.GetState("Jump").AddTransition("FALL", "Fall");
            fsm.Fsm.AddState("Fall");
        });
        Engine.RunFrames(20);
        // Standing on the ground, Check sends STAND during the call itself and returns to Idle
        // before any frame runs.
        player.actionsFsm.SendEvent("CHECK");
        Assert.Equal("Idle", State);

        Press("Jump");
        Engine.Frame();
        Press("Jump", 0f);
        Engine.RunFrames(10);
        // Ten frames after the jump the tree is still in Jump. No FALL from the Check action
        // reached it while the player was airborne.
        Assert.Equal("Jump", State);
    }

    [Fact]
    public void JumpPressLiftsThePlayerAndLandingReturnsToIdle()
    {
        Level(JumpTree);
        Engine.RunFrames(20);
        // Twenty frames let the player settle onto the ground before the jump.
        Assert.True(player.grounded, "standing on the ground");
        var ground = player.transform.position.y;

        Press("Jump");
        Engine.Frame();
        Press("Jump", 0f);
        Engine.RunFrames(10);
        Assert.Equal("Jump", State);
        // The listener set jumpForce y to 14, and SetVelocity applied it.
        Assert.Equal(14f, player.actionsFsm.FsmVariables.GetFsmVector3("jumpForce").Value.y, 3);
        Assert.False(player.grounded);
        Assert.True(player.transform.position.y > ground + 1f, "in the air: " + player.transform.position);

        // The 120 frames give enough time to rise, fall and let CheckGrounded send LAND back to
        // Idle.
        Engine.RunFrames(120);
        Assert.Equal("Idle", State);
        Assert.True(player.grounded);
        // After landing, the height matches the pre-jump standing height to one decimal place.
        Assert.Equal(ground, player.transform.position.y, 1);
    }

    // Each player's JumpCtrl reads its own input source: the second pad's Jump leaves player one standing.
    [Fact]
    public void AnotherPlayersJumpPressDoesNotJump()
    {
        Level(JumpTree);
        Engine.RunFrames(20);

        // Index 1 is the second Rewired player, which feeds a different input source than player
        // one's JumpCtrl.
        InputScript.Set(1, "Jump", 1f);
        Engine.Frame();
        InputScript.Set(1, "Jump", 0f);
        Engine.RunFrames(3);

        Assert.Equal("Idle", State);
    }

    [Fact]
    public void JumpKeepsHorizontalSpeedPointedTheWayThePlayerFaces()
    {
        Level(JumpTree);
        Engine.RunFrames(20);
        // The player faces left while moving right at 3, so the jump must reverse the horizontal
        // part to point the way the player faces.
        player.facingRight = false;
        player.rigidbody.velocity = new Vector3(3f, 0f, 0f);

        Press("Jump");
        Engine.Frame();

        // The speed set is 3; one step of ground friction (0.6 g dt) has taken a little of it before the jump reads it.
        Assert.InRange(player.actionsFsm.FsmVariables.GetFsmVector3("jumpForce").Value.x, -3f, -2.8f);
    }

    // r5 SetLandingMaterial: leaving the landing state gives the collider back the material it had.
    [Fact]
    public void LandingMaterialIsSwappedBackOnExit()
    {
        var own = new PhysicMaterial { name = "Own" };
        Level((go, fsm) =>
        {
            // The capsule gets its own named material before the states exist. This is the
            // material that must come back.
            go.GetComponent<Collider>().material = own;
            fsm.Fsm.AddState("Idle").AddTransition("LAND", "Land");
            fsm.Fsm.AddState("Land").AddAction<SetLandingMaterial>().physicMaterial = new FsmObject { Value = new PhysicMaterial { name = "Landing" } };
            fsm.Fsm.GetState("Land").AddTransition("DONE", "Idle");
        });

        // SendEvent changes state during the call, so the landing material is in place without a
        // frame.
        player.actionsFsm.SendEvent("LAND");
        Assert.Equal("Landing", player.MainCollider.material.name);
        player.actionsFsm.SendEvent("DONE");

        Assert.Same(own, player.MainCollider.material);
    }
}

/// <summary>
/// Position actions tested on plain objects in an empty world, without the movement level.
/// </summary>
public class PositionActionTests : GameTest
{
    // IncreaseObjectPosition adds its values to the target's position; axes set to None stay as they are.
    [Fact]
    public void IncreaseObjectPositionAddsToTheTargetsPosition()
    {
        GameObject crate = null;
        Engine.Build(() =>
        {
            crate = new GameObject("Crate");
            crate.transform.position = new Vector3(3f, 1f, 2f);
            var rhino = Scenes.Character("Rhino", PlayerController.Character.Rhino, new Vector3(0f, 0f, 0f));
            var fsm = rhino.AddComponent<PlayMakerFSM>();
            fsm.FsmName = "Props";
            var move = fsm.Fsm.AddState("Move").AddAction<IncreaseObjectPosition>();
            // The action's owner is the Rhino, but it moves the crate named here.
            move.target = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = crate };
            // No extra targets, so only the crate moves.
            move.otherTargets = new FsmArray();
            move.X = 2f;
            // A UseVariable float with no variable behind it is the "None" case, so y is left
            // alone.
            move.Y = new FsmFloat { UseVariable = true };
            move.Z = -0.5f;
            move.space = Space.World;
        });
        // One frame is enough, so the offset is applied as the state runs.
        Engine.RunFrames(1);

        // Worked example: (3, 1, 2) plus x 2 and z -0.5, with y kept, gives (5, 1, 1.5).
        Assert.Equal(new Vector3(5f, 1f, 1.5f), crate.transform.position);
    }

    // SmoothApproachToPlayer eases the player to the closest approach point and finishes on arrival, its height kept by default.
    [Fact]
    public void SmoothApproachFinishesAtTheApproachPoint()
    {
        GameObject rhino = null;
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            var ledge = new GameObject("Ledge");
            ledge.transform.position = new Vector3(5f, 0f, 0f);
            var point = new GameObject("Point");
            point.transform.SetParent(ledge.transform);
            // The approach point is a child of the ledge and carries ApproachTargetCtrl. The
            // action is given the ledge and finds the point under it.
            point.transform.position = new Vector3(5f, 2f, 1f);
            point.AddComponent<ApproachTargetCtrl>();
            rhino = Scenes.Character("Rhino", PlayerController.Character.Rhino, new Vector3(0f, 0f, 0f));
            fsm = rhino.AddComponent<PlayMakerFSM>();
            fsm.FsmName = "Approach";
            fsm.Fsm.AddState("Approach").AddTransition("FINISHED", "Done")
                .AddAction<SmoothApproachToPlayer>().target = ledge;
            fsm.Fsm.AddState("Done");
        });
        // 300 frames give the easing time to arrive and send FINISHED into Done.
        Engine.RunFrames(300);

        Assert.Equal("Done", fsm.ActiveStateName);
        // The player ends at the point's x 5 and z 1. Height is not checked.
        Assert.Equal(5f, rhino.transform.position.x, 3);
        Assert.Equal(1f, rhino.transform.position.z, 3);
    }

    // UnparentTransform without recursive search unparents its target itself, and leaves it active on entry and on a reset exit.
    [Fact]
    public void UnparentTransformWithoutRecursiveSearchUnparentsTheTarget()
    {
        GameObject lid = null;
        Engine.Build(() =>
        {
            var crate = new GameObject("Crate");
            lid = new GameObject("Lid");
            lid.transform.SetParent(crate.transform);
            var fsm = new GameObject("Crane").AddComponent<PlayMakerFSM>();
            fsm.FsmName = "Props";
            // FINISHED leaves Drop at once, so the exit with resetOnExit also runs before the
            // checks.
            var unparent = fsm.Fsm.AddState("Drop").AddTransition("FINISHED", "Done").AddAction<UnparentTransform>();
            unparent.gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = lid };
            unparent.recursiveSearch = false;
            unparent.resetOnExit = true;
            fsm.Fsm.AddState("Done");
        });
        Engine.RunFrames(1);

        // After the exit the lid still has no parent, so the reset on exit did not re-attach it to
        // the crate.
        Assert.Null(lid.transform.parent);
        Assert.True(lid.activeSelf);
    }
}

/// <summary>
/// Velocity-setting and position-freeze tests on the movement level.
/// </summary>
public class VelocityTests : MovementTest
{
    // r5 SetVelocityExt: with followFacing, a left-facing player reaches the mirrored target, whatever its speed before.
    [Fact]
    public void SetVelocityExtFollowingFacingReachesTheMirroredTarget()
    {
        Level((go, fsm) =>
        {
            fsm.Fsm.AddState("Idle").AddTransition("KICK", "Kick");
            var set = fsm.Fsm.AddState("Kick").AddAction<SetVelocityExt>();
            set.targetVelocity = new Vector3(5f, 0f, 0f);
            set.followFacing = true;
            set.ignoreY = true;
            set.ignoreZ = true;
        });
        // The player is lifted 20 up, away from the ground, so no ground friction affects x during
        // the checked frame.
        player.transform.position = new Vector3(0f, 20f, 0f);
        player.facingRight = false;
        player.rigidbody.velocity = new Vector3(-2f, 0f, 0f);

        player.actionsFsm.SendEvent("KICK");
        Engine.Frame();

        // Worked example: a target x of 5, mirrored for a left-facing player, is -5. The earlier
        // -2 plays no part.
        Assert.Equal(-5f, player.rigidbody.velocity.x, 2);
    }

    // A y freeze that replaces a running x freeze frees x as well, so the player moves on after it.
    [Fact]
    public void ANewFreezeFreesTheAxesOfTheFreezeItReplaced()
    {
        Level();
        // This first freeze is still running when the second call replaces it two frames later.
        player.FreezePosition(true, false, false, 0f, 1f, false);
        Engine.RunFrames(2);
        player.FreezePosition(false, true, false, 0f, 0.1f, false);
        Engine.RunFrames(12);

        float x = player.transform.position.x;
        player.rigidbody.velocity = new Vector3(5f, 0f, 0f);
        Engine.RunFrames(10);

        // A speed of 5 held for ten frames must move the player more than 0.3 along x. That only
        // happens if no freeze is still holding x.
        Assert.True(player.transform.position.x - x > 0.3f, "moved " + (player.transform.position.x - x));
    }
}

/// <summary>
/// Coyote-time tests: a jump shortly after losing the ground is still allowed.
/// </summary>
public class CoyoteTests : MovementTest
{
    /// <summary>Idle -FALL-> Fall -JUMP-> Jump; only CoyoteCounterCtrl sends JUMP, for a short while after leaving the ground.</summary>
    static void FallTree(GameObject go, PlayMakerFSM fsm)
    {
        go.layer = 8;
        var feet = new GameObject("GroundChecker");
        feet.transform.SetParent(go.transform, false);
        feet.transform.localPosition = new Vector3(0f, -1f, 0f);
        var checker = feet.AddComponent<GroundChecker>();
        checker.mask = 1;
        var coyote = feet.AddComponent<CoyoteCounterCtrl>();
        // Jumps are accepted for 0.2 seconds after leaving the ground. CoyoteCounterCtrl sends the
        // named event "JUMP" into the tree.
        coyote.maxTimeForJump = 0.2f;
        coyote.jumpEvent = "JUMP";

        var idle = fsm.Fsm.AddState("Idle");
        // The delayed CheckGrounded in Idle sends FALL once the feet lose the ground.
        var grounded = idle.AddAction<CheckGrounded>();
        grounded.delayed = true;
        grounded.airborneEvent = FsmEvent.GetFsmEvent("FALL");
        idle.AddTransition("FALL", "Fall");
        fsm.Fsm.AddState("Fall").AddTransition("JUMP", "Jump");
        fsm.Fsm.AddState("Jump");
    }

    /// <summary>
    /// Three frames off the ground is inside the 0.2 second window and must jump. Thirty frames is
    /// past it and must stay in Fall.
    /// </summary>
    [Theory]
    [InlineData(3, "Jump")]
    [InlineData(30, "Fall")]
    public void JumpIsAllowedShortlyAfterLeavingTheGround(int framesOff, string expected)
    {
        Level(FallTree);
        Engine.RunFrames(10);
        Assert.True(player.grounded);
        Assert.Equal("Idle", State);

        // Switching off the ground object removes the support, so the player starts falling.
        GameObject.Find("Ground").SetActive(false);
        Engine.RunFrames(framesOff);
        Assert.Equal("Fall", State);
        Press("Jump");
        Engine.Frame();

        Assert.Equal(expected, State);
    }
}

/// <summary>
/// Dash tests covering entry, release, cooldown, and deactivation during cooldown.
/// </summary>
public class DashTests : MovementTest
{
    /// <summary>Idle -DASH-> Dash -END-> Idle, from DashCtrl through DashListenerOneButton; the Dash state also carries Ducking, whose flag must live exactly as long as the state.</summary>
    static void DashTree(GameObject go, PlayMakerFSM fsm)
    {
        // After each dash, a new one is refused for 0.5 seconds.
        go.AddComponent<DashCtrl>().dashCooldown = 0.5f;
        var idle = fsm.Fsm.AddState("Idle");
        // The same listener type is used in both states: its pressed event starts the dash and, in
        // Dash, its released event ends it.
        idle.AddAction<DashListenerOneButton>().pressedEvent = FsmEvent.GetFsmEvent("DASH");
        idle.AddTransition("DASH", "Dash");
        var dash = fsm.Fsm.AddState("Dash");
        dash.AddAction<DashListenerOneButton>().releasedEvent = FsmEvent.GetFsmEvent("END");
        // Ducking is tied to the Dash state. The flag must be set while the state is active and
        // cleared when it is left.
        dash.AddAction<Ducking>();
        dash.AddTransition("END", "Idle");
    }

    [Fact]
    public void DashButtonEntersDashAndReleaseLeavesIt()
    {
        Level(DashTree);
        Press("Dash");
        Engine.Frame();
        Assert.Equal("Dash", State);
        Assert.True(player.DashCtrl.DashActive);
        Assert.True(player.ducking);

        Press("Dash", 0f);
        Engine.Frame();
        Assert.Equal("Idle", State);
        Assert.False(player.DashCtrl.DashActive);
        Assert.False(player.ducking);
    }

    [Fact]
    public void DashPressDuringCooldownIsIgnored()
    {
        Level(DashTree);
        Press("Dash");
        Engine.Frame();
        Press("Dash", 0f);
        Engine.Frame();
        // This press comes two frames after the first dash, inside the 0.5 second cooldown, so
        // Idle must hold.
        Press("Dash");
        Engine.Frame();
        Assert.Equal("Idle", State);

        Press("Dash", 0f);
        // Forty frames without input outlast the cooldown, so the next press must dash.
        Engine.RunFrames(40);
        Press("Dash");
        Engine.Frame();
        Assert.Equal("Dash", State);
    }

    // Deactivating the player during the dash cooldown must not block dashing once it is back.
    [Fact]
    public void DashWorksAgainAfterThePlayerIsDeactivatedDuringTheCooldown()
    {
        Level(DashTree);
        Press("Dash");
        Engine.Frame();
        Press("Dash", 0f);
        Engine.Frame();
        // The player is inactive for one frame in the middle of the cooldown. The dash must still
        // be allowed once the cooldown time has passed.
        player.gameObject.SetActive(false);
        Engine.Frame();
        player.gameObject.SetActive(true);
        Engine.RunFrames(40);
        Press("Dash");
        Engine.Frame();
        Assert.Equal("Dash", State);
    }
}

/// <summary>
/// Roll tests: a held stick must roll only once.
/// </summary>
public class RollTests : MovementTest
{
    // A roll stick held past the dead zone rolls once: RollListener in the Roll state hears no second roll.
    [Fact]
    public void HeldRollStickRollsOnce()
    {
        Level((go, fsm) =>
        {
            go.AddComponent<RollCtrl>().sensitivity = 0.5f;
            // Both states get the same RollListener. From Idle a roll goes to Roll. From Roll a
            // second roll would go to Again, so Again shows a repeat.
            foreach (var name in new[] { "Idle", "Roll" })
            {
                var listener = fsm.Fsm.AddState(name).AddAction<RollListener>();
                listener.fromTime = 0f;
                listener.horizontal = FsmEvent.GetFsmEvent("ROLL");
                fsm.Fsm.GetState(name).AddTransition("ROLL", name == "Idle" ? "Roll" : "Again");
            }
            fsm.Fsm.AddState("Again");
        });
        // A full value is above the 0.5 sensitivity and stays held for all five frames.
        Press("RollHorizontal");
        Engine.RunFrames(5);
        Assert.Equal("Roll", State);
    }
}

/// <summary>
/// Wall-standing and sudden-stop tests.
/// </summary>
public class WallAndVelocityTests : MovementTest
{
    // WallStandListener keeps the stand while Rhino touches the wall it latched.
    [Fact]
    public void StandingAgainstAWallStaysOnTheWall()
    {
        Level((go, fsm) =>
        {
            var wall = new GameObject("Wall");
            wall.tag = "Wall";
            wall.transform.position = new Vector3(1.5f, 0f, 0f);
            wall.AddComponent<BoxCollider>().size = new Vector3(1f, 10f, 10f);
            // Both listeners share the "Wall" variable: the Air listener latches the wall it meets
            // and the Stand listener checks contact with that same wall.
            var latched = fsm.FsmVariables.GetFsmGameObject("Wall");
            var air = fsm.Fsm.AddState("Air").AddAction<WallStandListener>();
            air.onWallEvent = FsmEvent.GetFsmEvent("ON_WALL");
            air.allWallTypes = true;
            air.wall = latched;
            fsm.Fsm.GetState("Air").AddTransition("ON_WALL", "Stand");
            var stand = fsm.Fsm.AddState("Stand").AddAction<WallStandListener>();
            stand.offWallEvent = FsmEvent.GetFsmEvent("OFF_WALL");
            stand.allWallTypes = true;
            stand.wall = latched;
            fsm.Fsm.GetState("Stand").AddTransition("OFF_WALL", "Air");
        });

        // The speed is set again every frame so the player keeps pressing into the wall instead of
        // slowing or bouncing away.
        for (int i = 0; i < 30; i++)
        {
            player.rigidbody.velocity = new Vector3(3f, 0f, 0f);
            Engine.Frame();
        }

        Assert.Equal("Stand", State);
    }

    // CheckVelocityChange fires its drastic-change event when the speed changes by more than the threshold, not while it holds.
    [Fact]
    public void DrasticChangeFiresOnASuddenStopOnly()
    {
        Level((go, fsm) =>
        {
            var check = fsm.Fsm.AddState("Slide").AddAction<CheckVelocityChange>();
            check.drasticChangeEvent = FsmEvent.GetFsmEvent("STOPPED");
            check.changeThreshold = 3f;
            check.minThreshold = 0f;
            fsm.Fsm.GetState("Slide").AddTransition("STOPPED", "Stop");
            fsm.Fsm.AddState("Stop");
            // The body starts at speed 5 inside the build, so the first measured speed already
            // matches the held speed. No jump from 0 to 5 reaches the check.
            go.GetComponent<Rigidbody>().velocity = new Vector3(5f, 0f, 0f);
        });
        for (int i = 0; i < 10; i++)
        {
            player.rigidbody.velocity = new Vector3(5f, 0f, 0f);
            Engine.Frame();
        }
        Assert.Equal("Slide", State);

        // The drop from 5 to 0 is a change of 5, above the threshold of 3, so STOPPED must follow
        // within two frames.
        player.rigidbody.velocity = Vector3.zero;
        Engine.RunFrames(2);

        Assert.Equal("Stop", State);
    }
}

/// <summary>
/// Tests of the input listener actions: timing windows, taps, grabs, combos, and listeners that
/// fire on entry.
/// </summary>
public class MoveInputTests : MovementTest
{
    /// <summary>
    /// One press frame and one release frame, so each Tap advances the world by two frames.
    /// </summary>
    static void Tap(string action)
    {
        Press(action);
        Engine.Frame();
        Press(action, 0f);
        Engine.Frame();
    }

    /// <summary>
    /// Builds Idle with the caller's listener and a MOVE transition to an empty Move state.
    /// Reaching Move means the listener sent its event.
    /// </summary>
    static PlayerController Listening(System.Action<FsmState> listener)
    {
        return Level((go, fsm) =>
        {
            var idle = fsm.Fsm.AddState("Idle");
            listener(idle);
            idle.AddTransition("MOVE", "Move");
            fsm.Fsm.AddState("Move");
        });
    }

    [Fact]
    public void InputListenerSendsItsEventForTheRightButtonInsideTheWindow()
    {
        Listening(idle =>
        {
            var listener = idle.AddAction<InputListener>();
            listener.input = InputManager.InputAction.Punch;
            listener.inputType = InputEntry.Type.Down;
            listener.toTime = 10f;
            listener.waitAnimationEnd = false;
            listener.inputEvent = FsmEvent.GetFsmEvent("MOVE");
        });
        // A tap on another button must not satisfy a Punch listener.
        Tap("Kick");
        Assert.Equal("Idle", State);
        Tap("Punch");
        Assert.Equal("Move", State);
    }

    [Fact]
    public void InputListenerIgnoresAPressAfterItsWindow()
    {
        Listening(idle =>
        {
            var listener = idle.AddAction<InputListener>();
            listener.input = InputManager.InputAction.Punch;
            listener.inputType = InputEntry.Type.Down;
            // The window closes 0.2 seconds after entry, and the 30 frames below are meant to run
            // past it.
            listener.toTime = 0.2f;
            listener.waitAnimationEnd = false;
            listener.inputEvent = FsmEvent.GetFsmEvent("MOVE");
        });
        Engine.RunFrames(30);
        Tap("Punch");
        Assert.Equal("Idle", State);
    }

    // BasicInputListener keeps listening on the frames after entry and sends its event on a later press.
    [Fact]
    public void BasicInputListenerHearsAPressAfterEntry()
    {
        Listening(idle =>
        {
            var listener = idle.AddAction<BasicInputListener>();
            listener.inputAction = InputManager.InputAction.Punch;
            listener.eventIfInput = FsmEvent.GetFsmEvent("MOVE");
        });
        Tap("Punch");
        Assert.Equal("Move", State);
    }

    // SingleInputListener whose window opens at entry takes a press made on the frame its state is entered.
    [Fact]
    public void SingleInputListenerTakesAPressMadeAsItsStateIsEntered()
    {
        Level((go, fsm) =>
        {
            fsm.Fsm.AddState("Stand").AddTransition("LISTEN", "Listen");
            var listen = fsm.Fsm.AddState("Listen");
            listen.AddAction<PlayAnimation>().name = "idle";
            var listener = listen.AddAction<SingleInputListener>();
            listener._input = InputManager.InputAction.Punch;
            listener._inputEvent = FsmEvent.GetFsmEvent("MOVE");
            listen.AddTransition("MOVE", "Move");
            fsm.Fsm.AddState("Move");
        });
        // Seventy frames in Stand, then Punch is pressed one frame before LISTEN. The press is
        // already down when Listen is entered.
        Engine.RunFrames(70);
        Press("Punch");
        Engine.Frame();
        player.actionsFsm.SendEvent("LISTEN");
        Assert.Equal("Move", State);
    }

    // IdleInputListener sends the move event of the stick's stronger axis, whichever way the stick points.
    [Theory]
    [InlineData("MoveHorizontal", 1f, "MoveX")]
    [InlineData("MoveHorizontal", -1f, "MoveX")]
    [InlineData("MoveVertical", 1f, "MoveZ")]
    [InlineData("MoveVertical", -1f, "MoveZ")]
    public void IdleInputListenerSendsTheMoveOfTheStrongerAxis(string axis, float value, string state)
    {
        Level((go, fsm) =>
        {
            // Each case adds FatalityWeaponSlotCtrl beside IdleInputListener, same as the punch
            // test below.
            go.AddComponent<FatalityWeaponSlotCtrl>();
            var idle = fsm.Fsm.AddState("Idle");
            var listener = idle.AddAction<IdleInputListener>();
            listener.bufferSeconds = 0.05f;
            listener.moveHorizontalEvent = FsmEvent.GetFsmEvent("MOVE_X");
            listener.moveVerticalEvent = FsmEvent.GetFsmEvent("MOVE_Z");
            idle.AddTransition("MOVE_X", "MoveX").AddTransition("MOVE_Z", "MoveZ");
            fsm.Fsm.AddState("MoveX");
            fsm.Fsm.AddState("MoveZ");
        });
        // Each stick direction is held for ten frames. Both signs of an axis must lead to that
        // axis's state.
        Press(axis, value);
        Engine.RunFrames(10);
        Assert.Equal(state, State);
    }

    // IdleInputListener sends one punch for a held press: the next state's own punch step is not reached.
    [Fact]
    public void IdleInputListenerSendsOnePunchForAHeldPress()
    {
        Level((go, fsm) =>
        {
            go.AddComponent<FatalityWeaponSlotCtrl>();
            var idle = fsm.Fsm.AddState("Idle");
            var listener = idle.AddAction<IdleInputListener>();
            listener.bufferSeconds = 0.05f;
            listener.punchEvent = FsmEvent.GetFsmEvent("PUNCH");
            idle.AddTransition("PUNCH", "Punch");
            // Punch has its own PUNCH transition. A second PUNCH sent for the held press would end
            // in Punch2.
            fsm.Fsm.AddState("Punch").AddTransition("PUNCH", "Punch2");
            fsm.Fsm.AddState("Punch2");
        });
        Press("Punch");
        Engine.RunFrames(10);
        Assert.Equal("Punch", State);
    }

    // DuckListener: letting the stick back to neutral while ducked sends the release event.
    [Fact]
    public void DuckListenerReleasesWhenTheStickReturnsToNeutral()
    {
        Level((go, fsm) =>
        {
            fsm.Fsm.AddState("Stand").AddTransition("DUCK", "Duck");
            var listener = fsm.Fsm.AddState("Duck").AddAction<DuckListener>();
            listener.threshold = 0.6f;
            listener.releaseEvent = FsmEvent.GetFsmEvent("STAND");
            fsm.Fsm.GetState("Duck").AddTransition("STAND", "Stand");
        });
        // The stick is already down when DUCK is sent, so Duck starts past its 0.6 threshold.
        Press("MoveVertical", -1f);
        player.actionsFsm.SendEvent("DUCK");
        Engine.RunFrames(3);
        Assert.Equal("Duck", State);
        Press("MoveVertical", 0f);
        Engine.Frame();
        Assert.Equal("Stand", State);
    }

    [Fact]
    public void MultipleTapListenerNeedsAllItsTaps()
    {
        Listening(idle =>
        {
            var listener = idle.AddAction<MultipleTapListener>();
            listener.input = InputManager.InputAction.Punch;
            // Three taps are needed within five seconds. After two taps the state must still be
            // Idle.
            listener.taps = 3;
            listener.toTime = 5f;
            listener.waitAnimationEnd = false;
            listener.inputEvent = FsmEvent.GetFsmEvent("MOVE");
        });
        Tap("Punch");
        Tap("Punch");
        Assert.Equal("Idle", State);
        Tap("Punch");
        Assert.Equal("Move", State);
    }

    /// <summary>JGListener waiting for the animation grabs at exitTime only after Punch and Jump together, on every entry.</summary>
    [Fact]
    public void JGListenerWaitingForTheAnimationGrabsOnlyAfterPunchAndJump()
    {
        Listening(idle =>
        {
            idle.AddAction<PlayAnimation>().name = "idle";
            var listener = idle.AddAction<JGListener>();
            listener.grabEvent = FsmEvent.GetFsmEvent("MOVE");
            listener.waitAnimationEnd = true;
            listener.fromTime = 0.1f;
            listener.exitTime = 0.8f;
        });
        // The transition is added to the running tree after Level, so the test can return to Idle
        // and check a fresh entry.
        player.actionsFsm.Fsm.GetState("Move").AddTransition("BACK", "Idle");
        // Fifty frames with nothing pressed must not grab, even though the animation runs through
        // its window.
        Engine.RunFrames(50);
        Assert.Equal("Idle", State);

        Press("Punch");
        Press("Jump");
        Engine.Frame();
        Assert.Equal("Move", State);

        Press("Punch", 0f);
        Press("Jump", 0f);
        // Both buttons are released before Idle is entered again. The 70 idle frames that follow
        // must not grab without a new press.
        player.actionsFsm.SendEvent("BACK");
        Engine.RunFrames(70);
        Assert.Equal("Idle", State);
    }

    // JGListener arms the grab only for Punch and Jump inside its fromTime..toTime window of the animation.
    [Theory]
    [InlineData(2)]
    [InlineData(55)]
    public void JGListenerIgnoresPunchAndJumpOutsideItsWindow(int frames)
    {
        Listening(idle =>
        {
            idle.AddAction<PlayAnimation>().name = "idle";
            var listener = idle.AddAction<JGListener>();
            listener.grabEvent = FsmEvent.GetFsmEvent("MOVE");
            listener.waitAnimationEnd = false;
            listener.fromTime = 0.3f;
            listener.toTime = 0.7f;
        });
        // Two frames is before the 0.3 mark of the one-second idle animation, and 55 frames is
        // meant to be past 0.7. Punch and Jump must be ignored in both cases.
        Engine.RunFrames(frames);
        Press("Punch");
        Press("Jump");
        Engine.Frame();
        Assert.Equal("Idle", State);
    }

    // JGListener that grabs on entry from held Punch and Jump leaves no handler behind to grab again from a later state.
    [Fact]
    public void JGListenerGrabbingOnEntryHearsNoPressInALaterState()
    {
        Level((go, fsm) =>
        {
            fsm.Fsm.AddState("Stand").AddTransition("GRAB", "Grab");
            var grab = fsm.Fsm.AddState("Grab");
            grab.AddAction<PlayAnimation>().name = "idle";
            var listener = grab.AddAction<JGListener>();
            listener.grabEvent = FsmEvent.GetFsmEvent("MOVE");
            listener.waitAnimationEnd = false;
            grab.AddTransition("MOVE", "Move").AddTransition("AWAY", "Away");
            fsm.Fsm.AddState("Move").AddTransition("BACK", "Grab");
            fsm.Fsm.AddState("Away").AddTransition("MOVE", "Wrong");
            fsm.Fsm.AddState("Wrong");
        });
        // Both buttons are held a frame before GRAB, so the grab fires as Grab is entered and the
        // tree is in Move right after SendEvent.
        Press("Punch");
        Press("Jump");
        Engine.Frame();
        player.actionsFsm.SendEvent("GRAB");
        Assert.Equal("Move", State);
        Press("Punch", 0f);
        Press("Jump", 0f);
        Engine.Frame();

        // BACK and AWAY run with no frame between them. Grab is re-entered with the buttons up and
        // left at once for Away, where a stray MOVE would lead to Wrong.
        player.actionsFsm.SendEvent("BACK");
        player.actionsFsm.SendEvent("AWAY");
        Press("Punch");
        Press("Jump");
        Engine.Frame();
        Assert.Equal("Away", State);
    }

    // ForwardChargeListener that fires on entry from queued input leaves no handler behind: the same combo later is not sent into the next state.
    [Fact]
    public void ForwardChargeListenerFiringOnEntryHearsNoLaterCombo()
    {
        Level((go, fsm) =>
        {
            fsm.Fsm.AddState("Stand").AddTransition("CHARGE", "Charge");
            var listener = fsm.Fsm.AddState("Charge").AddAction<ForwardChargeListener>();
            listener.inputEvent = FsmEvent.GetFsmEvent("MOVE");
            fsm.Fsm.GetState("Charge").AddTransition("MOVE", "Move");
            fsm.Fsm.AddState("Move").AddTransition("MOVE", "Move2");
            fsm.Fsm.AddState("Move2");
        });
        // A forward tap, then forward held with Punch pressed, gives the combo that
        // ForwardChargeListener reacts to when Charge is entered.
        Tap("MoveHorizontal");
        Press("MoveHorizontal");
        Press("Punch");
        Engine.Frame();
        player.actionsFsm.SendEvent("CHARGE");
        Assert.Equal("Move", State);

        Press("Punch", 0f);
        Engine.Frame();
        Press("MoveHorizontal", 0f);
        Engine.Frame();
        // The same combo is made again in Move. Move's own MOVE transition would lead to Move2 if
        // a leftover handler sent the event.
        Press("MoveHorizontal");
        Press("Punch");
        Engine.Frame();
        Assert.Equal("Move", State);
    }

    // Enters Listen with input that sends MOVE at once, comes back to Listen and leaves for Away: the same input again sends nothing from Away.
    static void HeardOnEntryOnly(System.Action<FsmState> listener, System.Action input)
    {
        Level((go, fsm) =>
        {
            fsm.Fsm.AddState("Stand").AddTransition("LISTEN", "Listen");
            var listen = fsm.Fsm.AddState("Listen");
            listener(listen);
            listen.AddTransition("MOVE", "Move").AddTransition("AWAY", "Away");
            fsm.Fsm.AddState("Move").AddTransition("BACK", "Listen");
            fsm.Fsm.AddState("Away").AddTransition("MOVE", "Wrong");
            fsm.Fsm.AddState("Wrong");
        });
        // The input callback runs its own frames before LISTEN, so the press it makes is recent
        // when Listen is entered.
        input();
        player.actionsFsm.SendEvent("LISTEN");
        Assert.Equal("Move", State);

        // If re-entering Listen on BACK sent MOVE again, the tree would stay in Move. Move has no
        // AWAY transition, so the final check would fail.
        player.actionsFsm.SendEvent("BACK");
        player.actionsFsm.SendEvent("AWAY");
        // Input made again from Away may reach only a leftover handler. Any MOVE it sends would
        // lead to Wrong.
        input();
        Assert.Equal("Away", State);
    }

    // InputListener that fires on entry from a tap made as its state is entered leaves no handler behind to fire from a later state.
    [Fact]
    public void InputListenerFiringOnEntryHearsNoTapInALaterState()
    {
        HeardOnEntryOnly(listen =>
        {
            var listener = listen.AddAction<InputListener>();
            listener.input = InputManager.InputAction.Punch;
            // Listens for Tap entries, the kind the Tap helper produces.
            listener.inputType = InputEntry.Type.Tap;
            listener.toTime = 10f;
            listener.waitAnimationEnd = false;
            listener.inputEvent = FsmEvent.GetFsmEvent("MOVE");
        }, () => Tap("Punch"));
    }

    // StruggleListener that releases on entry from a tap made as its state is entered leaves no handler behind to release from a later state.
    [Fact]
    public void StruggleListenerReleasingOnEntryHearsNoTapInALaterState()
    {
        HeardOnEntryOnly(listen =>
        {
            var listener = listen.AddAction<StruggleListener>();
            // The counter starts at 0 and the goal is 1, so one horizontal tap completes the
            // struggle and sends the release event.
            listener.struggleCounter = 0;
            listener.struggleGoal = 1;
            listener.releaseEvent = FsmEvent.GetFsmEvent("MOVE");
        }, () => Tap("MoveHorizontal"));
    }

    // LungePunchListener that lunges on entry from a tap and punch just made leaves no handler behind to lunge from a later state.
    [Fact]
    public void LungePunchListenerFiringOnEntryHearsNoLungeInALaterState()
    {
        HeardOnEntryOnly(listen =>
        {
            listen.AddAction<LungePunchListener>().inputEvent = FsmEvent.GetFsmEvent("MOVE");
        }, () =>
        {
            // Punch is released first so the next press is a fresh Down. The forward tap comes
            // before it, giving tap-then-punch.
            Press("Punch", 0f);
            Tap("MoveHorizontal");
            Press("Punch");
            Engine.Frame();
        });
    }

    // MultipleTapListener needing one tap that fires on entry leaves no handler behind to fire from a later state.
    [Fact]
    public void MultipleTapListenerFiringOnEntryHearsNoTapInALaterState()
    {
        HeardOnEntryOnly(listen =>
        {
            var listener = listen.AddAction<MultipleTapListener>();
            listener.input = InputManager.InputAction.Punch;
            // One tap is enough, so the tap made before entry completes the count.
            listener.taps = 1;
            listener.toTime = 10f;
            listener.waitAnimationEnd = false;
            listener.inputEvent = FsmEvent.GetFsmEvent("MOVE");
        }, () => Tap("Punch"));
    }

    // DirectedInputListener that fires on entry from a tap made as its state is entered leaves no handler behind to fire from a later state.
    [Fact]
    public void DirectedInputListenerFiringOnEntryHearsNoTapInALaterState()
    {
        HeardOnEntryOnly(listen =>
        {
            var listener = listen.AddAction<DirectedInputListener>();
            listener.input = InputManager.InputAction.Punch;
            listener.toTime = 10f;
            listener.waitAnimationEnd = false;
            listener.inputEvent = FsmEvent.GetFsmEvent("MOVE");
        }, () =>
        {
            // The stick is held to give the punch a direction. It stays held for the rest of the
            // test, including the repeat from Away.
            Press("MoveHorizontal");
            Tap("Punch");
        });
    }

    // CombosCtrl: a combo whose last section is a pause completes when the pause runs out and starts over.
    [Fact]
    public void ComboEndingInAPauseCompletesAndStartsOver()
    {
        CombosCtrl combos = null;
        Level((go, fsm) =>
        {
            go.AddComponent<FsmCtrl>();
            fsm.Fsm.AddState("Idle");
            var combo = ScriptableObject.CreateInstance<ZalveLor.Combos.Combo>();
            // Three sections: one left at defaults, a Punch section, and a closing Pause with no
            // cancelling actions. The pause running out is what ends the combo.
            combo.sections = new[]
            {
                new ZalveLor.Combos.ComboSection(),
                new ZalveLor.Combos.ComboSection { inputAction = InputManager.InputAction.Punch },
                new ZalveLor.Combos.ComboSection { sectionType = ZalveLor.Combos.ComboSectionType.Pause, pauseCancelActions = new InputManager.InputAction[0] },
            };
            combos = go.AddComponent<CombosCtrl>();
            combos.playerCombos = new[] { combo };
        });
        var completed = 0;
        // The handler is added after Level, so it counts completions from this point on.
        combos.ComboSequenceCompleted += (s, e) => completed++;
        Tap("Punch");
        Engine.RunFrames(30);
        Tap("Punch");
        Engine.RunFrames(30);
        // Each Punch tap plus 30 frames completes the combo once. A count of 2 shows the combo
        // restarted after the first run.
        Assert.Equal(2, completed);
    }
}

/// <summary>
/// Wall-stand tests through a trigger sensor, for a wall with WallCtrl and for a wall known by tag.
/// </summary>
public class WallStandTests : MovementTest
{
    /// <summary>Air -ON_WALL-> WallStand -OFF_WALL-> Air from WallJumpListener and a WallStandSensor reaching to x 1.1; a wall at x 1.5.</summary>
    static void WallTree(GameObject go, PlayMakerFSM fsm, bool wallCtrl)
    {
        var sensor = new GameObject("WallSensor");
        sensor.transform.SetParent(go.transform, false);
        // The sensor sphere sits 0.8 out with radius 0.3, so it reaches x 1.1. The wall is 1 wide
        // at x 1.5, so it spans 1.0 to 2.0, and the two overlap between 1.0 and 1.1.
        sensor.transform.localPosition = new Vector3(0.8f, 0f, 0f);
        var reach = sensor.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.radius = 0.3f;
        sensor.AddComponent<WallStandSensor>();
        var wall = new GameObject("Wall");
        wall.transform.position = new Vector3(1.5f, 0f, 0f);
        wall.AddComponent<BoxCollider>().size = new Vector3(1f, 4f, 4f);
        // With wallCtrl, the wall is marked by a WallCtrl that allows wall jumps. Otherwise only
        // the "Wall" tag identifies it.
        if (wallCtrl)
            wall.AddComponent<WallCtrl>().allowWallJump = true;
        else
            wall.tag = "Wall";

        // The Air listener stores the wall it finds in the shared "wall" variable, and the
        // WallStand listener checks contact with that stored wall.
        var stored = fsm.FsmVariables.GetFsmGameObject("wall");
        var air = fsm.Fsm.AddState("Air");
        var found = air.AddAction<WallJumpListener>();
        found.onWall = FsmEvent.GetFsmEvent("ON_WALL");
        found.wallReference = stored;
        air.AddTransition("ON_WALL", "WallStand");
        var stand = fsm.Fsm.AddState("WallStand");
        var lost = stand.AddAction<WallJumpListener>();
        lost.offWall = FsmEvent.GetFsmEvent("OFF_WALL");
        lost.wallReference = stored;
        stand.AddTransition("OFF_WALL", "Air");
    }

    /// <summary>On a WallCtrl wall and on a wall known by its tag only, the stand holds while touching and ends on leaving.</summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void WallStandHoldsWhileTouchingTheWallAndEndsOnLeavingIt(bool wallCtrl)
    {
        Level((go, fsm) => WallTree(go, fsm, wallCtrl));
        // Ten frames let the sensor's overlap be seen and ON_WALL move the tree into WallStand.
        Engine.RunFrames(10);
        Assert.Equal("WallStand", State);

        // Moved to x 10, the wall spans 9.5 to 10.5, far beyond the sensor's reach at 1.1.
        // OFF_WALL must follow within five frames.
        GameObject.Find("Wall").transform.position = new Vector3(10f, 0f, 0f);
        Engine.RunFrames(5);

        Assert.Equal("Air", State);
    }
}
