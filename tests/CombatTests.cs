/*
 * Tests the game's combat code in a simulated engine. Each test builds characters inside
 * Engine.Build, drives them by sending events to their PlayMaker FSMs or by setting input through
 * InputScript, advances time with Engine.RunFrames, and then checks life, FSM state names,
 * component fields and raised events. CombatTest holds the shared construction. Character makes a
 * standard fighter whose Fist hitbox sits 1 m along +x from its Body zone. Attack and Reactions
 * wire small FSMs on attacker and victim, and Press sets an input and runs frames. Positions
 * decide which hitboxes and sensors overlap, and frame counts decide whether a delay has run out
 * yet.
 */
using HutongGames.PlayMaker;
using Rewired;
using UnityEngine;
using Xunit;
using ZalveLor;
using ZalveLor.CharacterSpecific;

/// <summary>Shared setup: two characters built from src/'s classes, side by side, with hit boxes and FSMs.</summary>
public abstract class CombatTest : GameTest
{
    /// <summary>A character with a kinematic body, a PlayerController, ActionTree and Reactions FSMs (empty), a HitController,
    /// one HitCollider zone ("Body") and one attack trigger ("Fist") reaching 1 m in front.</summary>
    protected static GameObject Character(string name, PlayerController.Character character, float x)
    {
        // Each character is a fresh root object placed on the x axis. The tests rely on these x
        // values to decide which hitboxes and sensors overlap.
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0f, 0f);
        // The body is kinematic, so it stays where it is put. Tests that need forces, pulls or
        // springs turn isKinematic off themselves.
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<CapsuleCollider>();
        var player = go.AddComponent<PlayerController>();
        player.character = character;
        // A max life of 1000 is the baseline every damage assertion subtracts from. For example, a
        // 30-damage hit leaves 970.
        player.maxLife = 1000f;
        // Two PlayMakerFSM components share the object, and only FsmName tells them apart. Fsm()
        // looks them up by this name, so these strings must match the ones the tests pass.
        go.AddComponent<PlayMakerFSM>().FsmName = "ActionTree";
        go.AddComponent<PlayMakerFSM>().FsmName = "Reactions";
        go.AddComponent<FsmCtrl>();
        go.AddComponent<HitController>();
        // The Body zone is a trigger at the character's own position, so an attacker's Fist at the
        // same x overlaps it.
        var body = Child(go, "Body", 0f);
        body.AddComponent<BoxCollider>().isTrigger = true;
        body.AddComponent<HitCollider>();
        // The Fist sits 1 m along +x from the character, whichever way it faces. A character at 0
        // therefore reaches a target placed at 1 but not one at 5.
        var fist = Child(go, "Fist", 1f);
        fist.AddComponent<BoxCollider>().isTrigger = true;
        // The trigger is named to match the triggerName that Attack gives its ActionTrigger.
        fist.AddComponent<ZalveLor.Trigger>().name = "Fist";
        return go;
    }

    /// <summary>
    /// Parents the child without keeping its world position, then sets its local x. Under an
    /// unrotated, unscaled parent, the child's world x is the parent's x plus the given x.
    /// </summary>
    protected static GameObject Child(GameObject parent, string name, float x)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = new Vector3(x, 0f, 0f);
        return child;
    }

    /// <summary>
    /// Returns the first PlayMakerFSM on the object whose FsmName matches, or null when none does.
    /// Callers dereference the result directly, so a misspelt name fails with a
    /// NullReferenceException rather than an assertion message.
    /// </summary>
    protected static PlayMakerFSM Fsm(GameObject go, string name)
    {
        foreach (var fsm in go.GetComponents<PlayMakerFSM>())
            if (fsm.FsmName == name)
                return fsm;
        return null;
    }

    /// <summary>Attacker's ActionTree: Idle --ATTACK--> Attack (ActionTrigger on "Fist") --HIT--> Landed.</summary>
    protected static ActionTrigger Attack(GameObject attacker, float damage, bool blockBreak = false)
    {
        // The tests treat the first state added as the start state, so the attacker waits in Idle
        // until ATTACK moves it to Attack, where the ActionTrigger runs.
        var fsm = Fsm(attacker, "ActionTree").Fsm;
        fsm.AddState("Idle").AddTransition("ATTACK", "Attack");
        var trigger = fsm.AddState("Attack").AddAction<ActionTrigger>();
        trigger.triggerName = "Fist";
        // HIT_HIGH is the event the victim's Reactions FSM answers by moving to Hurt.
        trigger.reactionName = "HIT_HIGH";
        trigger.damage = damage;
        trigger.blockBreak = blockBreak;
        // When the trigger lands, it raises HIT, which moves the attacker to Landed. Tests read
        // Landed as proof that the hit registered on the attacker's side.
        trigger.hitEvent = FsmEvent.GetFsmEvent("HIT");
        fsm.GetState("Attack").AddTransition("HIT", "Landed");
        fsm.AddState("Landed");
        // The trigger is returned so callers can set further fields before the scene starts, such
        // as a coin reward.
        return trigger;
    }

    /// <summary>Victim's Reactions FSM: Ready --HIT_HIGH--> Hurt, Ready --REACTION--> Default, Ready --DEATH--> Dead.</summary>
    protected static void Reactions(GameObject victim)
    {
        var fsm = Fsm(victim, "Reactions").Fsm;
        // Ready is added first, so the victim starts there. HIT_HIGH leads to Hurt. REACTION leads
        // to Default, the state the tests expect for a reaction name with no transition of its
        // own.
        fsm.AddState("Ready").AddTransition("HIT_HIGH", "Hurt").AddTransition("REACTION", "Default");
        fsm.AddState("Hurt");
        fsm.AddState("Default");
        // DEATH is a global transition, so Dead can be reached from Ready, Hurt or Default alike.
        fsm.AddGlobalTransition("DEATH", "Dead");
        fsm.AddState("Dead");
    }

    protected static void AddInput()
    {
        // Tests that read buttons create the InputManager inside Engine.Build, before the
        // characters whose InputControllers use it.
        new GameObject("Input").AddComponent<InputManager>();
    }

    protected static void Press(string action, float value, int frames = 1)
    {
        // The value stays set after the frames run. So Press(action, 1f) followed by Press(action,
        // 0f, n) is a one-frame tap followed by n frames with the button released.
        InputScript.Set(0, action, value);
        Engine.RunFrames(frames);
    }

    protected static string State(GameObject go, string fsm)
    {
        // Reads the active state name of the named FSM. An unknown FSM name throws, through Fsm's
        // null.
        return Fsm(go, fsm).ActiveStateName;
    }

    protected static PlayerController Player(GameObject go)
    {
        return go.GetComponent<PlayerController>();
    }
}

public class HitTests : CombatTest
{
    /// <summary>
    /// These fields are assigned inside Fight's build callback so the test methods can read them
    /// afterwards.
    /// </summary>
    GameObject rhino, sheep;

    void Fight()
    {
        Engine.Build(() =>
        {
            // The Sheep at 1 puts its Body zone exactly where Rhino's Fist is (0 + 1), so the
            // attack overlaps it as soon as the hitbox opens.
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 1f);
            Attack(rhino, 30f);
            Reactions(sheep);
        });
        Engine.RunFrames(2);
    }

    [Fact]
    public void ActionTriggerOpensTheHitBoxAndTheHitDamagesAndReacts()
    {
        Fight();
        // Full life is checked before the attack, so the later 970 can only come from this one
        // hit.
        Assert.Equal(1000f, Player(sheep).life);

        // ATTACK moves the ActionTree to Attack. The three frames that follow let the opened
        // hitbox meet the Body zone and let HIT move the Rhino to Landed.
        Fsm(rhino, "ActionTree").SendEvent("ATTACK");
        Engine.RunFrames(3);

        // 30 damage taken from 1000 life leaves 970.
        Assert.Equal(970f, Player(sheep).life);
        Assert.Equal("Hurt", State(sheep, "Reactions"));
        Assert.Equal("Landed", State(rhino, "ActionTree"));
        // The victim's HitCollider is expected to record the Rhino as the object that hit it.
        Assert.Equal(rhino, sheep.GetComponentInChildren<HitCollider>().lastOffender);
    }

    // A coin-rewarding attack still lands (hit event and all) on a target that carries no coin reward.
    [Fact]
    public void ACoinRewardAttackLandsOnATargetWithoutReward()
    {
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 1f);
            var attack = Attack(rhino, 30f);
            // The coin reward is switched on, but the Sheep is built with nothing beyond
            // Character's parts. The hit must still deal its 30 damage and raise HIT.
            attack.addCoinRewardToHitPlayers = true;
            attack.coinsReward = 5;
            Reactions(sheep);
        });
        Engine.RunFrames(2);

        Fsm(rhino, "ActionTree").SendEvent("ATTACK");
        Engine.RunFrames(3);

        Assert.Equal(970f, Player(sheep).life);
        Assert.Equal("Landed", State(rhino, "ActionTree"));
    }
}

public class VomitTests : CombatTest
{
    // Vomit particles flying along the system's forward hurt the player they reach, once they have flown that far.
    [Fact]
    public void VomitHurtsThePlayerItsParticlesReach()
    {
        GameObject sheep = null, rhino = null;
        ParticleSystem vomit = null;
        Engine.Build(() =>
        {
            // The Sheep emits the vomit. The Rhino stands 3 m along x and is the only character
            // given a Reactions FSM.
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 0f);
            rhino = Character("Rhino", PlayerController.Character.Rhino, 3f);
            Reactions(rhino);
            // The emitter sits at x 1, 1 m in front of the Sheep, so the particles must cover 2 m
            // to reach the Rhino at x 3.
            var fx = Child(sheep, "Vomit", 1f);
            // A 90 degree turn about y maps the system's forward (+z) onto +x, which points the
            // spray at the Rhino.
            fx.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            vomit = fx.AddComponent<ParticleSystem>();
            var main = vomit.main;
            // At 10 m/s with a 0.4 s lifetime, a particle can fly 4 m. That is enough for the 2 m
            // gap, which takes 0.2 s to cover.
            main.startSpeedMultiplier = 10f;
            main.startLifetimeMultiplier = 0.4f;
            var collision = vomit.collision;
            // Collision and collision messages are switched on so that particle hits on the Rhino
            // can be reported and turned into a reaction.
            collision.enabled = true;
            collision.sendCollisionMessages = true;
            var ctrl = fx.AddComponent<VomitFXCtrl>();
            // HIT_HIGH matches the Rhino's Reactions transition to Hurt, which the test checks at
            // the end.
            ctrl.reactionData = new ReactionData { reactionName = "HIT_HIGH", damage = 5f };
            // The Sheep is named as offender, and the last assertion checks that it takes none of
            // its own damage.
            ctrl.offender = sheep;
        });
        Engine.RunFrames(2);

        vomit.Play();
        // Six frames are about 0.1 s at 60 frames a second. That is 1 m of flight, short of the 2
        // m gap, so the Rhino is still untouched.
        Engine.RunFrames(6);
        Assert.Equal(1000f, Player(rhino).life);
        // After 24 more frames, about 0.5 s in all, the particles have had time to cover the gap
        // within their 0.4 s life.
        Engine.RunFrames(24);

        // The test asserts only a drop below 1000, not an exact amount.
        Assert.True(Player(rhino).life < 1000f);
        Assert.Equal("Hurt", State(rhino, "Reactions"));
        Assert.Equal(1000f, Player(sheep).life);
    }
}

public class StartLevelHitTests : CombatTest
{
    // In the start's first level, Rhino's punch opens his fist's hitbox on the animation's HIT_START, and the Sheep
    // in front of him loses life and plays its hit reaction.
    [Fact]
    public void RhinosPunchInTheStartsLevelTakesTheSheepsLife()
    {
        // Boot starts the game. The Sheep is then looked up by name in the loaded scene, not built
        // by this file's helpers.
        Boot();
        var sheep = GameObject.Find("Sheep");
        // The Sheep is moved to x 6.6, where the test expects Rhino's punch to reach it.
        Player(sheep).SetPosition(new Vector3(6.6f, 0f, 0f));
        Engine.RunFrames(10);
        Assert.Equal(1000f, Player(sheep).life);

        // This is a one-frame press of Punch. The 15 released frames that follow give the punch
        // animation time to reach HIT_START and the hit time to land.
        Press("Punch", 1f);
        Press("Punch", 0f, 15);

        // The 100 damage and the Hit state come from the level's own characters, not from Attack
        // or Reactions in this file.
        Assert.Equal(900f, Player(sheep).life);
        Assert.Equal("Hit", State(sheep, "Reactions"));
    }
}

public class HitRuleTests : CombatTest
{
    GameObject rhino, sheep;

    /// <summary>Rhino at 0 and a reacting sheep at 5; Rhino's ActionTree goes Idle --SLAM--> Slam, whose action setup fills in.</summary>
    void Slam<T>(System.Action<T> setup) where T : FsmStateAction, new()
    {
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            // The Sheep stands at 5, far beyond the Fist's reach at 1. Any damage in these tests
            // therefore comes from the action under test, not from a hitbox.
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 5f);
            Reactions(sheep);
            var fsm = Fsm(rhino, "ActionTree").Fsm;
            fsm.AddState("Idle").AddTransition("SLAM", "Slam");
            // setup receives the new action inside the build, so its fields are in place before
            // Slam is first entered.
            setup(fsm.AddState("Slam").AddAction<T>());
        });
        Engine.RunFrames(2);
    }

    /// <summary>An attack naming a hitbox the attacker lacks ignores the animation's hit events and still ends.</summary>
    [Fact]
    public void AnAttackWithAnUnknownHitBoxStillEndsWithItsAnimation()
    {
        GameObject rhino = null;
        Engine.Build(() =>
        {
            // The Rhino is built with Scenes.Character rather than this file's helper. It is given
            // a Fist, while the attack below names Kick, a hitbox the Rhino lacks.
            rhino = Scenes.Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
            var fist = Child(rhino, "Fist", 1f);
            fist.AddComponent<BoxCollider>().isTrigger = true;
            fist.AddComponent<ZalveLor.Trigger>().name = "Fist";
            var fsm = rhino.AddComponent<PlayMakerFSM>();
            fsm.FsmName = "ActionTree";
            fsm.Fsm.AddState("Idle").AddTransition("ATTACK", "Kick");
            var kick = fsm.Fsm.AddState("Kick");
            var animation = kick.AddAction<PlayAnimation>();
            animation.name = "punch";
            // The punch animation's finish event, KICK_END, is what must bring the FSM back to
            // Idle.
            animation.finishEvent = FsmEvent.GetFsmEvent("KICK_END");
            var trigger = kick.AddAction<ActionTrigger>();
            trigger.triggerName = "Kick";
            // With useAnimationEvents set, the trigger follows the animation's hit events. Here
            // those events find no Kick hitbox to open.
            trigger.useAnimationEvents = true;
            kick.AddTransition("KICK_END", "Idle");
        });
        Engine.RunFrames(2);
        var exceptions = new System.Collections.Generic.List<string>();
        // RegisterLogCallback keeps a single static handler. Every logged message containing
        // Exception is collected, so a throw caused by the missing hitbox fails the test.
        Application.RegisterLogCallback((message, trace, type) => { if (message.Contains("Exception")) exceptions.Add(message); });

        Fsm(rhino, "ActionTree").SendEvent("ATTACK");
        // 45 frames are allowed for the punch animation to run to its finish event.
        Engine.RunFrames(45);
        // Clears the static handler, so later tests do not write into this test's list.
        Application.RegisterLogCallback(null);

        Assert.Empty(exceptions);
        Assert.Equal("Idle", State(rhino, "ActionTree"));
    }

    [Fact]
    public void OneAttackOverlappingTwoZonesDamagesOnce()
    {
        GameObject rhino = null, sheep = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 1f);
            // The Head zone at the Sheep's centre overlaps the Body zone, so the Fist at x 1
            // touches both zones at once.
            var head = Child(sheep, "Head", 0f);
            head.AddComponent<BoxCollider>().isTrigger = true;
            head.AddComponent<HitCollider>().position = HitCollider.Position.BackUpper;
            Attack(rhino, 30f);
            Reactions(sheep);
        });
        Engine.RunFrames(2);

        Fsm(rhino, "ActionTree").SendEvent("ATTACK");
        Engine.RunFrames(3);

        // The expected life is 970, not 940: overlapping two zones of one victim must count as a
        // single hit.
        Assert.Equal(970f, Player(sheep).life);
    }

    // Knockback follows the hitter's facing (Sheep faces right); PlayerBack turns it the other way.
    [Theory]
    [InlineData(AdjustDirectionWhenHit.EDirection.PlayerFront, 3f)]
    [InlineData(AdjustDirectionWhenHit.EDirection.PlayerBack, -3f)]
    public void KnockbackFollowsTheHittersFacingAndPlayerBackReversesIt(AdjustDirectionWhenHit.EDirection direction, float x)
    {
        // The FsmVector3 is held in a local so the test can read the value the action writes back
        // into it.
        var knockBack = new FsmVector3 { Value = new Vector3(3f, 1f, 0f) };
        Slam<AdjustDirectionWhenHit>(adjust =>
        {
            adjust.enemy = sheep;
            adjust.knockBack = knockBack;
            adjust.forceDirection = direction;
        });

        Fsm(rhino, "ActionTree").SendEvent("SLAM");
        Engine.RunFrames(1);

        // PlayerFront keeps the 3 m push along +x, and PlayerBack negates x alone. In both cases y
        // stays 1.
        Assert.Equal(new Vector3(x, 1f, 0f), knockBack.Value);
    }

    [Fact]
    public void TriggerReactionHitsTheTargetAndAnUnknownReactionFallsBackToReaction()
    {
        Slam<TriggerReaction>(reaction =>
        {
            // SpecifyGameObject aims the action at the Sheep set on the next line rather than at
            // the FSM's owner.
            reaction.player = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject };
            reaction.player.GameObject.Value = sheep;
            // The Sheep's Reactions FSM has no SPIN_AROUND transition, so the test expects the
            // REACTION fallback to Default instead.
            reaction.reactionName = "SPIN_AROUND";
            reaction.damage = 40f;
            reaction.delay = 0.1f;
        });

        Fsm(rhino, "ActionTree").SendEvent("SLAM");
        Engine.RunFrames(2);
        // Two frames are about 0.033 s at 60 frames a second, short of the 0.1 s delay, so no
        // damage has landed yet.
        Assert.Equal(1000f, Player(sheep).life);
        Engine.RunFrames(10);

        // After the delay, 40 damage taken from 1000 leaves 960.
        Assert.Equal(960f, Player(sheep).life);
        Assert.Equal("Default", State(sheep, "Reactions"));
    }

    // r5 TriggerReactionRepeated: maxIterations 3 lands 3 reactions, not 5.
    [Fact]
    public void TriggerReactionRepeatedStopsAtMaxIterations()
    {
        GameObject rhino = null, sheep = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 5f);
            Reactions(sheep);
            // The FSM is built by hand here rather than through Slam, because the drain needs its
            // own event and action.
            var fsm = Fsm(rhino, "ActionTree").Fsm;
            fsm.AddState("Idle").AddTransition("DRAIN", "Drain");
            var repeated = fsm.AddState("Drain").AddAction<TriggerReactionRepeated>();
            repeated.player = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject };
            repeated.player.GameObject.Value = sheep;
            // Each repeated reaction deals 10 damage.
            repeated.data = new ReactionData { reactionName = "HIT_HIGH", damage = 10f, blockBreak = true };
            repeated.initialDelay = 0f;
            repeated.delayBetween = 0.1f;
            // With no initial delay and 0.1 s between hits, 60 frames (about 1 s at 60 frames a
            // second) would fit roughly ten hits. maxIterations 3 must cap them.
            repeated.maxIterations = 3;
            // An empty conditions array leaves nothing that could filter the Sheep out.
            repeated.conditions = new ZalveLor.Conditions.SensePlayerCondition[0];
        });
        Engine.RunFrames(2);

        Fsm(rhino, "ActionTree").SendEvent("DRAIN");
        Engine.RunFrames(60);

        // Three hits of 10 give 1000 - 30 = 970. Five would have given 950.
        Assert.Equal(970f, Player(sheep).life);
    }

    // TriggerReaction's per-character conditions pick which of the hit players react.
    [Fact]
    public void TriggerReactionHitsOnlyThePlayersItsPerCharacterConditionsAllow()
    {
        GameObject boar = null;
        Slam<TriggerReaction>(reaction =>
        {
            // The Boar is created inside setup, which runs within Slam's Engine.Build, so it
            // exists before the scene starts. At x 6 it is out of every hitbox's reach.
            boar = Character("Boar", PlayerController.Character.Boar, 6f);
            Reactions(boar);
            reaction.player = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject };
            reaction.player.GameObject.Value = sheep;
            // The Boar is offered as an extra target through otherPlayers, alongside the Sheep
            // named in player.
            reaction.otherPlayers = new FsmArray { Values = new object[] { boar } };
            reaction.reactionName = "HIT_HIGH";
            reaction.damage = 40f;
            var onlySheep = ScriptableObject.CreateInstance<ZalveLor.Conditions.SpecificCharacterCondition>();
            onlySheep.character = PlayerController.Character.SheepNew;
            // The only per-character condition accepts SheepNew, so the Boar must be passed over
            // and keep its 1000 life.
            reaction.perCharacterConditions = new ZalveLor.Conditions.SensePlayerCondition[] { onlySheep };
        });

        Fsm(rhino, "ActionTree").SendEvent("SLAM");
        Engine.RunFrames(10);

        Assert.Equal(960f, Player(sheep).life);
        Assert.Equal(1000f, Player(boar).life);
    }

    // A coin-rewarding TriggerReaction still hits a target that carries no coin reward, and only once.
    [Fact]
    public void TriggerReactionWithACoinRewardHitsATargetWithoutRewardOnce()
    {
        Slam<TriggerReaction>(reaction =>
        {
            reaction.player = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject };
            reaction.player.GameObject.Value = sheep;
            reaction.reactionName = "HIT_HIGH";
            reaction.damage = 40f;
            // As in the ActionTrigger coin test, the reward is switched on while the Sheep carries
            // nothing for it.
            reaction.addCoinRewardToHitPlayers = true;
            reaction.coinsReward = 5;
        });

        Fsm(rhino, "ActionTree").SendEvent("SLAM");
        Engine.RunFrames(10);

        // The expected 960 rather than 920, together with Hurt, shows that the reaction ran
        // exactly once.
        Assert.Equal(960f, Player(sheep).life);
        Assert.Equal("Hurt", State(sheep, "Reactions"));
    }

    // Each MultipleTriggerReaction entry hits its player once, after its delay, at the zone it names.
    [Fact]
    public void MultipleTriggerReactionHitsEachTargetOnceAtItsZone()
    {
        GameObject head = null;
        Slam<MultipleTriggerReaction>(reactions =>
        {
            // The Head zone is 0.5 m along x from the Sheep's centre, at world x 5.5. It is tagged
            // BackUpper, the zone the entry names, so its position differs from the Body zone's.
            head = Child(sheep, "Head", 0.5f);
            head.AddComponent<BoxCollider>().isTrigger = true;
            head.AddComponent<HitCollider>().position = HitCollider.Position.BackUpper;
            reactions.triggerReactions = new[]
            {
                new TriggerReactionData
                {
                    // Each entry carries its own player, zone, damage, knockback, block-break
                    // flag, delay and conditions.
                    player = sheep,
                    hitCollider = HitCollider.Position.BackUpper,
                    reactionName = "HIT_HIGH",
                    damage = 40f,
                    knockback = Vector3.zero,
                    blockBreak = false,
                    delay = 0.1f,
                    conditions = new ZalveLor.Conditions.SensePlayerCondition[0]
                }
            };
        });
        Vector3? hitPoint = null;
        // Captures the hit point that the Sheep's HitController reports. If no Hit event is
        // raised, hitPoint stays null and the final comparison fails.
        sheep.GetComponent<HitController>().Hit += (o, e) => hitPoint = e.hitPoint;

        Fsm(rhino, "ActionTree").SendEvent("SLAM");
        Engine.RunFrames(30);

        // One 40-damage hit leaves 960. A second hit would leave 920.
        Assert.Equal(960f, Player(sheep).life);
        // The hit is expected at the Head zone's world position, not at the Sheep's centre.
        Assert.Equal(head.transform.position, hitPoint);
    }

    [Fact]
    public void ApplyDamageGoesThroughTheDamageManagerAfterItsDelay()
    {
        GameObject sheep = null;
        Engine.Build(() =>
        {
            // The DamageManager is created before the Sheep. The test name states that ApplyDamage
            // goes through it.
            new GameObject("Damage").AddComponent<DamageManager>();
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 0f);
            var fsm = Fsm(sheep, "ActionTree").Fsm;
            fsm.AddState("Idle").AddTransition("BURN", "Burn");
            var damage = fsm.AddState("Burn").AddAction<ApplyDamage>();
            damage.damage = 25f;
            damage.delay = 0.5f;
        });
        Engine.RunFrames(2);

        Fsm(sheep, "ActionTree").SendEvent("BURN");
        // 20 frames are about 0.33 s at 60 frames a second, inside the 0.5 s delay, so life is
        // still full.
        Engine.RunFrames(20);
        Assert.Equal(1000f, Player(sheep).life);
        Engine.RunFrames(15);

        // 35 frames in all are about 0.58 s, past the delay, so the Sheep has 1000 - 25 = 975.
        Assert.Equal(975f, Player(sheep).life);
    }

    [Fact]
    public void MultipleActionTriggerOpensEveryNamedHitBox()
    {
        GameObject rhino = null, sheep = null, goat = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            // An Elbow hitbox 1 m along -x covers the Goat at -1, while the Fist at +1 covers the
            // Sheep.
            var back = Child(rhino, "Elbow", -1f);
            back.AddComponent<BoxCollider>().isTrigger = true;
            back.AddComponent<ZalveLor.Trigger>().name = "Elbow";
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 1f);
            // The Goat is a second SheepNew character, placed on the Rhino's other side.
            goat = Character("Goat", PlayerController.Character.SheepNew, -1f);
            Reactions(sheep);
            Reactions(goat);
            var fsm = Fsm(rhino, "ActionTree").Fsm;
            fsm.AddState("Idle").AddTransition("SPIN", "Spin");
            var triggers = fsm.AddState("Spin").AddAction<MultipleActionTrigger>();
            // Both hitbox names go in one FsmArray, and the action is expected to open each of
            // them.
            triggers.triggersNames = new FsmArray { Values = new object[] { "Fist", "Elbow" } };
            triggers.reactionName = "HIT_HIGH";
            triggers.damage = 10f;
        });
        Engine.RunFrames(2);

        Fsm(rhino, "ActionTree").SendEvent("SPIN");
        Engine.RunFrames(3);

        // Each victim takes 10 damage once and is left with 990.
        Assert.Equal(990f, Player(sheep).life);
        Assert.Equal(990f, Player(goat).life);
        Assert.Equal("Hurt", State(goat, "Reactions"));
    }
}

public class DeathTests : CombatTest
{
    [Fact]
    public void ALethalHitKillsRaisesDeathSendsDeathAndDestroysTheListedParts()
    {
        GameObject rhino = null, sheep = null, horns = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 1f);
            // With deathSendsEvent set, the test expects the death to reach the Reactions FSM and
            // end it in Dead through the global DEATH transition.
            Player(sheep).deathSendsEvent = true;
            horns = Child(sheep, "Horns", 0f);
            var destroy = sheep.AddComponent<DeathDestroyCtrl>();
            // The Horns child is listed for destruction on death.
            destroy.toDestroy = new[] { horns };
            // onDestroy is given an empty UnityEvent rather than left null.
            destroy.onDestroy = new UnityEngine.Events.UnityEvent();
            // 5000 damage against 1000 life. Life is expected to stop at 0, not go negative.
            Attack(rhino, 5000f);
            Reactions(sheep);
        });
        Engine.RunFrames(2);
        Player(sheep).grounded = true;
        int deaths = 0;
        // The handler is subscribed before the hit so that every raise of Death is counted. The
        // test expects exactly one.
        Player(sheep).Death += p => deaths++;

        Fsm(rhino, "ActionTree").SendEvent("ATTACK");
        Engine.RunFrames(3);

        Assert.Equal(0f, Player(sheep).life);
        Assert.True(Player(sheep).dead);
        Assert.Equal(1, deaths);
        Assert.Equal("Dead", State(sheep, "Reactions"));
        // The check uses == rather than Assert.Null because a destroyed object is expected to
        // compare equal to null while the C# reference still exists.
        Assert.True(horns == null);
        // Killing a SheepNew adds to the attacker's sheepKilled count.
        Assert.Equal(1, Player(rhino).score.sheepKilled);
    }

    [Fact]
    public void KnockingOutTheSecondPlayerCountsAsAPlayerKill()
    {
        GameObject rhino = null, metalRhino = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            // A MetalRhino victim is expected to count under playerKilled instead, leaving
            // sheepKilled at 0.
            metalRhino = Character("MetalRhino", PlayerController.Character.MetalRhino, 1f);
            Attack(rhino, 5000f);
            Reactions(metalRhino);
        });
        Engine.RunFrames(2);

        Fsm(rhino, "ActionTree").SendEvent("ATTACK");
        Engine.RunFrames(3);

        Assert.True(Player(metalRhino).dead);
        Assert.Equal(1, Player(rhino).score.playerKilled);
        Assert.Equal(0, Player(rhino).score.sheepKilled);
    }

    [Fact]
    public void KillPlayerActionRaisesDeath()
    {
        GameObject sheep = null;
        Engine.Build(() =>
        {
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 0f);
            var fsm = Fsm(sheep, "ActionTree").Fsm;
            fsm.AddState("Idle").AddTransition("FALL", "Fall");
            // No target is set on KillPlayer, and the test expects the FSM's owner, the Sheep, to
            // die.
            fsm.AddState("Fall").AddAction<KillPlayer>();
        });
        Engine.RunFrames(2);
        int deaths = 0;
        Player(sheep).Death += p => deaths++;

        Fsm(sheep, "ActionTree").SendEvent("FALL");
        Engine.RunFrames(1);

        // Death is raised once after a single frame in Fall.
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void DeathTriggerKillsOnlyTheKillableCharacters()
    {
        GameObject rhino = null, sheep = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 20f);
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 20f);
            var pit = new GameObject("Pit");
            // The pit shares x 20 with both characters, so its trigger overlaps both bodies from
            // the start.
            pit.transform.position = new Vector3(20f, 0f, 0f);
            pit.AddComponent<BoxCollider>().isTrigger = true;
            pit.AddComponent<ZalveLor.Sensors.PlayerSensor>();
            // Only SheepNew is listed, so the Rhino standing in the same trigger must keep its
            // 1000 life.
            pit.AddComponent<DeathTriggerCtrl>().killableCharacters = new[] { PlayerController.Character.SheepNew };
        });
        Engine.RunFrames(3);

        // The Sheep's life is expected to reach 0 and the Sheep to be marked dead, without any
        // hit.
        Assert.Equal(0f, Player(sheep).life);
        Assert.True(Player(sheep).dead);
        Assert.Equal(1000f, Player(rhino).life);
    }

    /// <summary>A death trigger raises Death once, not once from the life setter and again from Die.</summary>
    [Fact]
    public void DeathTriggerRaisesDeathOnce()
    {
        GameObject sheep = null;
        Engine.Build(() =>
        {
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 20f);
            var pit = new GameObject("Pit");
            pit.transform.position = new Vector3(20f, 0f, 0f);
            pit.AddComponent<BoxCollider>().isTrigger = true;
            pit.AddComponent<ZalveLor.Sensors.PlayerSensor>();
            // killsEveryone is used here instead of a character list.
            pit.AddComponent<DeathTriggerCtrl>().killsEveryone = true;
        });
        int deaths = 0;
        // The handler is added right after the build, before any frame runs, so the first death is
        // seen. A second raise would make deaths 2.
        Player(sheep).Death += p => deaths++;

        Engine.RunFrames(3);

        Assert.True(Player(sheep).dead);
        Assert.Equal(1, deaths);
    }
}

public class DefenceTests : CombatTest
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BlockingStopsAHitUnlessItBreaksTheBlock(bool blockBreak)
    {
        GameObject rhino = null, sheep = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 1f);
            Attack(rhino, 30f, blockBreak);
            Reactions(sheep);
            var fsm = Fsm(sheep, "ActionTree").Fsm;
            fsm.AddState("Idle").AddTransition("GUARD", "Guard");
            // allCollidersBlock puts every hit zone under the guard, including the single Body
            // zone the Fist meets.
            fsm.AddState("Guard").AddAction<Blocking>().allCollidersBlock = true;
            // FsmEvents.BLOCK moves the guarding Sheep to Blocked, which the non-breaking case
            // checks.
            fsm.GetState("Guard").AddTransition(FsmEvents.BLOCK, "Blocked");
            fsm.AddState("Blocked");
        });
        Engine.RunFrames(2);
        // No frame runs between GUARD and ATTACK. The test relies on SendEvent moving the FSM to
        // Guard at once, as other tests read state straight after SendEvent.
        Fsm(sheep, "ActionTree").SendEvent("GUARD");

        Fsm(rhino, "ActionTree").SendEvent("ATTACK");
        Engine.RunFrames(3);

        // A block keeps all 1000 life and leaves Reactions in Ready. A block-breaking hit deals
        // the full 30 damage and moves Reactions to Hurt.
        Assert.Equal(blockBreak ? 970f : 1000f, Player(sheep).life);
        Assert.Equal(blockBreak ? "Hurt" : "Ready", State(sheep, "Reactions"));
        if (!blockBreak)
            Assert.Equal("Blocked", State(sheep, "ActionTree"));
    }

    /// <summary>
    /// Builds an input manager and a Rhino whose InputController reads Player1, and adds component
    /// T to it. After this, Press drives T through the tech or grab buttons.
    /// </summary>
    GameObject Rhino<T>() where T : Component
    {
        GameObject rhino = null;
        Engine.Build(() =>
        {
            AddInput();
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            rhino.AddComponent<InputController>().inputSource = InputManager.InputSource.Player1;
            rhino.AddComponent<T>();
        });
        Engine.RunFrames(2);
        return rhino;
    }

    [Fact]
    public void TechCtrlFollowsTheTechButton()
    {
        var tech = Rhino<TechCtrl>().GetComponent<TechCtrl>();
        var states = new System.Collections.Generic.List<TechCtrl.TechState>();
        // The event argument carries Started or Ended. The order of those values is checked at the
        // end.
        tech.TechPerformed += (s, e) => states.Add(e.state);

        Press("Tech", 1f);
        // This is checked while the button is still held, one frame after the press.
        Assert.True(tech.TechActive);
        Press("Tech", 0f);

        Assert.False(tech.TechActive);
        Assert.Equal(new[] { TechCtrl.TechState.Started, TechCtrl.TechState.Ended }, states);
    }

    // IsTechActiveExt sends its event when the tech button comes a little after the state is entered, inside its window.
    [Fact]
    public void TechPressedSoonAfterEnteringTheStateIsCaught()
    {
        GameObject rhino = null;
        Engine.Build(() =>
        {
            AddInput();
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            rhino.AddComponent<InputController>().inputSource = InputManager.InputSource.Player1;
            rhino.AddComponent<TechCtrl>();
            var fsm = Fsm(rhino, "ActionTree").Fsm;
            // Knocked is the only state added before its transition, so it is active as soon as
            // the FSM starts. IsTechActiveExt's 0.5 s window opens then.
            var check = fsm.AddState("Knocked").AddAction<IsTechActiveExt>();
            check.maxCheckTime = 0.5f;
            check.active = FsmEvent.GetFsmEvent("TECH");
            fsm.GetState("Knocked").AddTransition("TECH", "Teched");
            fsm.AddState("Teched");
        });
        // Five frames, about 0.083 s at 60 frames a second, pass before the press, still inside
        // the window.
        Engine.RunFrames(5);

        // The button is held for two frames. The press alone must send TECH and move the FSM to
        // Teched.
        Press("Tech", 1f, 2);

        Assert.Equal("Teched", State(rhino, "ActionTree"));
    }

    [Fact]
    public void ParryNeedsTheTransformationAndAQuickRelease()
    {
        var parry = Rhino<ParryCtrl>().GetComponent<ParryCtrl>();
        // The tap must be released within 0.15 s to count as a parry.
        parry.maxTimeToRelease = 0.15f;
        int parries = 0;
        parry.ParryPerformed += (s, e) => parries++;

        Press("Tech", 1f);
        Press("Tech", 0f);
        // Without the transformation in the save data, even a quick tap gives no parry.
        Assert.Equal(0, parries);

        // Marks the Rhino as transformed in the save data, the condition the test name says
        // parrying needs.
        ZalveLor.SaveGame.SaveGameManager.SaveIdentifier(ZalveLor.SaveGame.SaveGameIdentifier.G_Rhino_Transformed, true);
        // The button is held for 30 frames, about 0.5 s at 60 frames a second. That is far past
        // 0.15 s, so the release that follows is too slow.
        Press("Tech", 1f, 30);
        Press("Tech", 0f);
        Assert.Equal(0, parries);
        // A one-frame hold and release falls within 0.15 s and gives the single parry.
        Press("Tech", 1f);
        Press("Tech", 0f);

        Assert.Equal(1, parries);
    }

    [Fact]
    public void EvasionNeedsTheTransformationAndFiresOncePerTechWithStickDown()
    {
        var evasion = Rhino<EvasionCtrl>().GetComponent<EvasionCtrl>();
        int evasions = 0;
        evasion.EvasionPerformed += (s, e) => evasions++;

        // The stick is held down before the transformation is saved, so this tech must not evade.
        InputScript.Set(0, "MoveVertical", -1f);
        Press("Tech", 1f, 3);
        Assert.Equal(0, evasions);
        Press("Tech", 0f);

        ZalveLor.SaveGame.SaveGameManager.SaveIdentifier(ZalveLor.SaveGame.SaveGameIdentifier.G_Rhino_Transformed, true);
        // Ten frames of holding with the stick down must give exactly one evasion, not one per
        // frame.
        Press("Tech", 1f, 10);
        Assert.Equal(1, evasions);
        InputScript.Set(0, "MoveVertical", 0f);
        Press("Tech", 0f);
        InputScript.Set(0, "MoveVertical", -1f);
        // Releasing both inputs and pressing tech again with the stick down is a new tech, so the
        // count reaches 2.
        Press("Tech", 1f);

        Assert.Equal(2, evasions);
    }

    /// <summary>An attacker already in the front sensor when the guard starts is evaded once its attack becomes avoidable,
    /// but only when the attack is avoidable by evasion and the attacker faces the guard.</summary>
    [Theory]
    [InlineData(CounterType.Evasion, true, "Evade")]
    [InlineData(CounterType.ParryAndEvasion, true, "Evade")]
    [InlineData(CounterType.Parry, true, "Guard")]
    [InlineData(CounterType.Evasion, false, "Guard")]
    public void GuardEvadesAnAttackerAlreadyInRangeWhenItsAttackBecomesAvoidable(CounterType allowed, bool facesGuard, string after)
    {
        GameObject rhino = null, sheep = null;
        Engine.Build(() =>
        {
            new GameObject("SlowMotion").AddComponent<SlowMotionManager>();
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            Child(rhino, "Skeleton", 0f).AddComponent<Spine.Unity.SkeletonAnimation>();
            var front = Child(rhino, "FrontSensor", 1f);
            front.AddComponent<SphereCollider>().isTrigger = true;
            // excludeOwnerIfPlayer keeps the Rhino's own body out of its front sensor, leaving the
            // Sheep as what the sensor detects.
            front.AddComponent<ZalveLor.Sensors.PlayerSensor>().excludeOwnerIfPlayer = true;
            var guard = Fsm(rhino, "ActionTree");
            guard.Fsm.AddState("Idle").AddTransition("GUARD", "Guard");
            var evasion = guard.Fsm.AddState("Guard").AddAction<CheckEvasion>();
            evasion.evasionEvent = FsmEvent.GetFsmEvent("EVADE");
            // The guard accepts only evasion. Each row varies what the attacker's SetAvoidable
            // allows.
            evasion.counterType = CounterType.Evasion;
            // The offender FSM variable receives the attacker that is evaded. The final assertion
            // reads it back.
            evasion.offender = guard.FsmVariables.GetFsmGameObject("offender");
            guard.Fsm.GetState("Guard").AddTransition("EVADE", "Evade");
            guard.Fsm.AddState("Evade");

            sheep = Character("Sheep", PlayerController.Character.SheepNew, 1.5f);
            Child(sheep, "Evadable", 0f).AddComponent<EvasionTargetController>();
            var attack = Fsm(sheep, "ActionTree").Fsm;
            attack.AddState("Idle").AddTransition("ATTACK", "Attack");
            var avoidable = attack.AddState("Attack").AddAction<SetAvoidable>();
            // While the Sheep's attack state is active, it marks the attack as avoidable by Rhino
            // characters, using the counter type from the test row.
            avoidable.alwaysInState = true;
            avoidable.customTargetIsCharacter = true;
            avoidable.customCharacterTarget = PlayerController.Character.Rhino;
            avoidable.allowedType = allowed;
            // The Sheep stands to the Rhino's right, so facing the guard means facing left.
            // facingRight is therefore the inverse of facesGuard.
            Player(sheep).facingRight = !facesGuard;
        });
        Engine.RunFrames(2);
        var angry = ScriptableObject.CreateInstance<PlayerVersion>();
        angry.versionName = "Angry";
        // The Angry version is given to the Rhino after startup and before the guard begins.
        Player(rhino).SetPlayerVersion(angry);

        Fsm(rhino, "ActionTree").SendEvent("GUARD");
        Engine.RunFrames(1);
        // The guard is entered a frame before the attack, so the Sheep is already in the sensor
        // when checking starts.
        Assert.Equal("Guard", State(rhino, "ActionTree"));
        Fsm(sheep, "ActionTree").SendEvent("ATTACK");
        Engine.RunFrames(1);

        // Evade needs two things: a type that includes evasion (Evasion or ParryAndEvasion) and an
        // attacker facing the guard. Parry alone, or an attacker facing away, leaves the Rhino in
        // Guard.
        Assert.Equal(after, State(rhino, "ActionTree"));
        if (after == "Evade")
            Assert.Equal(sheep, Fsm(rhino, "ActionTree").FsmVariables.GetFsmGameObject("offender").Value);
    }
}

public class GrabTests : CombatTest
{
    [Fact]
    public void GrabbingMarksTheTargetHoldsTheFrontLockAndLetsGoWhenTheTargetDies()
    {
        GameObject rhino = null, sheep = null;
        TargetLock front = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            // The front TargetLock sits 1 m along x, where the Sheep stands.
            front = Child(rhino, "LockFront", 1f).AddComponent<TargetLock>();
            front.position = TargetLock.Position.Front;
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 1f);
            var fsm = Fsm(rhino, "ActionTree").Fsm;
            fsm.AddState("Idle").AddTransition("GRAB", "Hold");
            var grab = fsm.AddState("Hold").AddAction<Grabbing>();
            grab.targetPlayer = sheep;
            // Grabbing is given the Sheep directly, and TARGET_DEAD returns the FSM to Idle when
            // the Sheep dies.
            grab.targetDeathEvent = FsmEvent.GetFsmEvent("TARGET_DEAD");
            fsm.GetState("Hold").AddTransition("TARGET_DEAD", "Idle");
        });
        Engine.RunFrames(2);

        Fsm(rhino, "ActionTree").SendEvent("GRAB");
        Engine.RunFrames(1);
        // Entering Hold is expected to give the Sheep a GrabTarget that points back to the Rhino's
        // controller, and to take the front lock.
        Assert.Equal(Player(rhino), sheep.GetComponent<GrabTarget>().grabber);
        Assert.False(front.available);

        // Die is called directly, without any damage.
        Player(sheep).Die();
        Engine.RunFrames(1);

        Assert.Equal("Idle", State(rhino, "ActionTree"));
        Assert.True(sheep.GetComponent<GrabTarget>() == null);
        // After the target's death, its GrabTarget must be gone and the lock free again.
        Assert.True(front.available);
    }

    // r5 SnapObjectToBone: the bone's spring holds the grabbed character or object and pins it; the holder is left alone.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SnapToBoneHoldsTheTargetNotTheHolder(bool targetIsCharacter)
    {
        GameObject rhino = null, sheep = null, hand = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            hand = Child(rhino, "Hand", 1f);
            hand.AddComponent<Spine.Unity.BoneFollower>();
            if (targetIsCharacter)
                sheep = Character("Sheep", PlayerController.Character.SheepNew, 3f);
            else
            {
                // A plain crate with a dynamic body replaces the Sheep in the false row, at the
                // same x 3.
                sheep = new GameObject("Crate");
                sheep.transform.position = new Vector3(3f, 0f, 0f);
                sheep.AddComponent<Rigidbody>();
                sheep.AddComponent<BoxCollider>();
            }
            foreach (var body in new[] { rhino.GetComponent<Rigidbody>(), sheep.GetComponent<Rigidbody>() })
            {
                // Both bodies are dynamic, without gravity, and with drag 10. The hold can then
                // move the target, and the target settles within the 60 frames.
                body.isKinematic = false;
                body.useGravity = false;
                body.drag = 10f;
            }
            var fsm = Fsm(rhino, "ActionTree").Fsm;
            fsm.AddState("Idle").AddTransition("SNAP", "Snap");
            var snap = fsm.AddState("Snap").AddAction<SnapObjectToBone>();
            snap.target = sheep;
            snap.boneFollowerName = "Hand";
        });
        Engine.RunFrames(2);
        // The Rhino's constraints are recorded before the snap, to show afterwards that the action
        // left them as they were.
        var rhinoConstraints = rhino.GetComponent<Rigidbody>().constraints;

        Fsm(rhino, "ActionTree").SendEvent("SNAP");
        Engine.RunFrames(2);
        // The hand starts at x 1 with the target 2 m beyond it at x 3. Moving the hand to x 2 is
        // expected to bring the target to 4, keeping the 2 m offset taken at the snap.
        hand.transform.localPosition = new Vector3(2f, 0f, 0f);
        Engine.RunFrames(60);

        // Precision 1 compares the values to one decimal place. The Rhino must not be pulled
        // toward its hand.
        Assert.Equal(0f, rhino.transform.position.x, 1);
        Assert.Equal(4f, sheep.transform.position.x, 1);
        Assert.Equal(rhinoConstraints, rhino.GetComponent<Rigidbody>().constraints);
        // While held, the target is pinned in z and in rotation.
        Assert.Equal(RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation, sheep.GetComponent<Rigidbody>().constraints);
    }

    /// <summary>Rhino's 3 m sensor holds Sheep at 1; Goat waits at 20; both are marked by mark. Rhino's ActionTree goes
    /// LOOK into Look, whose sense action (setup gives it the sensor, FOUND and the Victim variable) leads on FOUND to
    /// Found. After Found, Goat steps into the sensor; Sheep must stay the Victim.</summary>
    void SensedOnEntryStaysTheTarget<T>(System.Action<GameObject> mark,
        System.Action<T, ZalveLor.Sensors.PlayerSensor, FsmEvent, FsmGameObject> setup) where T : FsmStateAction, new()
    {
        GameObject rhino = null, sheep = null, goat = null;
        PlayMakerFSM actions = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            var reach = Child(rhino, "Reach", 0f);
            reach.AddComponent<SphereCollider>().isTrigger = true;
            // A 3 m trigger sphere is centred on the Rhino. The Sheep at 1 is inside it and the
            // Goat at 20 is not.
            reach.GetComponent<SphereCollider>().radius = 3f;
            var sensor = reach.AddComponent<ZalveLor.Sensors.PlayerSensor>();
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 1f);
            goat = Character("Goat", PlayerController.Character.SheepNew, 20f);
            actions = Fsm(rhino, "ActionTree");
            actions.Fsm.AddState("Idle").AddTransition("LOOK", "Look");
            setup(actions.Fsm.AddState("Look").AddAction<T>(), sensor, FsmEvent.GetFsmEvent("FOUND"),
                actions.FsmVariables.GetFsmGameObject("Victim"));
            actions.Fsm.GetState("Look").AddTransition("FOUND", "Found");
            actions.Fsm.AddState("Found");
        });
        // mark runs after the build and before the first frame, so both characters already carry
        // the sensed condition when sensing starts.
        mark(sheep);
        mark(goat);
        Engine.RunFrames(2);

        actions.SendEvent("LOOK");
        Engine.RunFrames(1);
        // The Sheep is found in the frame in which Look is entered.
        Assert.Equal("Found", State(rhino, "ActionTree"));
        // The Goat now steps into the sphere at x -1, after the state has moved on to Found. The
        // Victim must stay the Sheep.
        goat.transform.position = new Vector3(-1f, 0f, 0f);
        Engine.RunFrames(3);

        // Assert.Same checks reference identity, not equality.
        Assert.Same(sheep, actions.FsmVariables.GetFsmGameObject("Victim").Value);
    }

    // SenseKOPlayer that finds a knocked-out player on entry lets go of the sensor when its state is left.
    [Fact]
    public void AKnockedOutPlayerSensedOnEntryStaysTheGrabTarget()
    {
        // Both characters are marked as knocked out. The SheepNew character filter matches both of
        // them, so only the entry timing tells them apart.
        SensedOnEntryStaysTheTarget<SenseKOPlayer>(p => Player(p).knockedOut = true, (sense, sensor, found, victim) =>
        {
            sense.playerSensorVar = new FsmObject { Value = sensor };
            sense.sensedEvent = found;
            sense.sensedPlayer = victim;
            sense.character = new FsmEnum { Value = PlayerController.Character.SheepNew };
        });
    }

    // SenseJugglePlayer that finds a juggled player on entry lets go of the sensor when its state is left.
    [Fact]
    public void AJuggledPlayerSensedOnEntryStaysTheTarget()
    {
        // Both characters are put on the Projectile layer, which is the mark this test uses for a
        // juggled player.
        SensedOnEntryStaysTheTarget<SenseJugglePlayer>(p => p.layer = ZalveLor.Layers.Projectile, (sense, sensor, found, victim) =>
        {
            sense.playerSensorVar = new FsmObject { Value = sensor };
            sense.sensedEvent = found;
            sense.sensedPlayer = victim;
            sense.character = new FsmEnum { Value = PlayerController.Character.SheepNew };
        });
    }

    [Fact]
    public void GrabCtrlFollowsTheGrabButton()
    {
        GameObject rhino = null;
        Engine.Build(() =>
        {
            AddInput();
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            rhino.AddComponent<InputController>().inputSource = InputManager.InputSource.Player1;
            rhino.AddComponent<GrabCtrl>();
        });
        Engine.RunFrames(2);
        var grab = rhino.GetComponent<GrabCtrl>();
        var states = new System.Collections.Generic.List<GrabCtrl.GrabState>();
        // The event argument carries Started or Ended. The order of those values is checked at the
        // end.
        grab.GrabPerformed += (s, e) => states.Add(e.state);

        Press("Grab", 1f);
        // This is checked while the button is still held, one frame after the press.
        Assert.True(grab.GrabActive);
        Press("Grab", 0f);

        Assert.False(grab.GrabActive);
        Assert.Equal(new[] { GrabCtrl.GrabState.Started, GrabCtrl.GrabState.Ended }, states);
    }

    // A throwable taken in hand by GrabThrowable and tossed by LaunchThrowable with gravity on falls as it flies.
    [Fact]
    public void AThrowableTossedWithGravityFalls()
    {
        GameObject rhino = null;
        Engine.Build(() =>
        {
            new GameObject("Everything").AddComponent<PathologicalGames.SpawnPool>();
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            // Child first places the hand at local x 0.5. It is then moved to (0.5, 2, 0), so the
            // hand is 2 m up.
            Child(rhino, "RightHand", 0.5f).transform.localPosition = new Vector3(0.5f, 2f, 0f);
            var prefab = new GameObject("Bottle");
            // The prefab is kept inactive.
            prefab.SetActive(false);
            prefab.AddComponent<BoxCollider>();
            prefab.AddComponent<ThrowableController>();
            var sensor = Child(prefab, "Sensor", 0f);
            sensor.AddComponent<BoxCollider>().isTrigger = true;
            sensor.AddComponent<ZalveLor.Sensors.PlayerSensor>();
            var fsm = Fsm(rhino, "ActionTree").Fsm;
            // Grab is the first state added, so GrabThrowable runs as soon as the FSM starts and
            // puts a bottle in the right hand.
            var grab = fsm.AddState("Grab").AddAction<GrabThrowable>();
            grab.hand = TossThrowable.Hand.Right;
            grab.prefab = prefab;
            fsm.GetState("Grab").AddTransition("THROW", "Throw");
            var toss = fsm.AddState("Throw").AddAction<LaunchThrowable>();
            toss.hand = TossThrowable.Hand.Right;
            toss.tossForce = 5f;
        });
        Engine.RunFrames(2);
        // The bottle is read after startup, while it is in the hand and before the throw.
        var bottle = Player(rhino).rightHandThrowable;

        Fsm(rhino, "ActionTree").SendEvent("THROW");
        Engine.RunFrames(20);

        // Below 1.9 means the bottle has dropped at least 0.1 m below the hand's 2 m height during
        // 20 frames of flight.
        Assert.True(bottle.transform.position.y < 1.9f);
    }
}

public class PullAndBinTests : CombatTest
{
    [Fact]
    public void PullPlayerBringsTheTargetToTheOffsetAndHoldsItByAJointUntilTheStateEnds()
    {
        GameObject rhino = null, sheep = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 4f);
            Child(rhino, "WallCheck", 0f).AddComponent<WallCheckController>();
            Child(sheep, "WallCheck", 0f).AddComponent<WallCheckController>();
            // Scale x -1 mirrors the Rhino, so the 1.5 offset lands at x -1.5, on the opposite
            // side from the Sheep's start at 4.
            rhino.transform.localScale = new Vector3(-1f, 1f, 1f);
            var fsm = Fsm(rhino, "ActionTree").Fsm;
            fsm.AddState("Idle").AddTransition("PULL", "Pull");
            var pull = fsm.AddState("Pull").AddAction<PullPlayer>();
            pull.player = sheep;
            pull.offset = new Vector3(1.5f, 0f, 0f);
            fsm.GetState("Pull").AddTransition("DROP", "Idle");
        });
        Engine.RunFrames(2);
        var actions = Fsm(rhino, "ActionTree");

        actions.SendEvent("PULL");
        Engine.RunFrames(1);
        // After one frame, the Sheep is at the mirrored offset, within a precision of 3 decimal
        // places.
        Assert.Equal(-1.5f, sheep.transform.position.x, 3);
        // PullPlayer is expected to add a FixedJoint to the Rhino, connected to the Sheep's body.
        var joint = rhino.GetComponent<FixedJoint>();
        Assert.Equal(sheep.GetComponent<Rigidbody>(), joint.connectedBody);

        actions.SendEvent("DROP");
        Engine.RunFrames(1);

        // Leaving Pull removes the joint. The == check also matches a destroyed component.
        Assert.True(rhino.GetComponent<FixedJoint>() == null);
    }

    /// <summary>A kinematic trash bin at x 0 with its two forms and a 3 m reaction range that squashes Rhinos.</summary>
    static TrashBinCtrl Bin()
    {
        var go = new GameObject("TrashBin");
        go.AddComponent<Rigidbody>().isKinematic = true;
        var bin = go.AddComponent<TrashBinCtrl>();
        bin.mainCollider = go.AddComponent<BoxCollider>();
        // Each form of the bin has its own collider, mesh and collider group as separate children
        // at the bin's origin. The assertions check that SetCompressed switches one set off and
        // the other on.
        bin.mainCompressedCollider = Child(go, "FlatCollider", 0f).AddComponent<BoxCollider>();
        bin.mesh = Child(go, "Mesh", 0f);
        bin.compressedMesh = Child(go, "FlatMesh", 0f);
        bin.colliders = Child(go, "Colliders", 0f);
        bin.compressedColliders = Child(go, "FlatColliders", 0f);
        bin.groundHitParticles = Child(go, "Dust", 0f);
        Child(go, "Ground", 0f).AddComponent<SquareGroundChecker>();
        var range = Child(go, "Range", 0f);
        range.AddComponent<SphereCollider>().radius = 3f;
        // A 3 m trigger sphere detects players near the bin. A Rhino at 1 is inside it.
        range.GetComponent<SphereCollider>().isTrigger = true;
        bin.reactionRangeSensor = range.AddComponent<ZalveLor.Sensors.PlayerSensor>();
        // SQUASHED is the reaction sent to nearby Rhinos. SquashableRhino wires it to a Squashed
        // state.
        bin.grabberOnCompressedReaction = "SQUASHED";
        return bin;
    }

    static GameObject SquashableRhino(float x)
    {
        var rhino = Character("Rhino", PlayerController.Character.Rhino, x);
        Reactions(rhino);
        // SQUASHED gets its own transition from Ready, so a squash can be told apart from the
        // other reactions.
        Fsm(rhino, "Reactions").Fsm.GetState("Ready").AddTransition("SQUASHED", "Squashed");
        Fsm(rhino, "Reactions").Fsm.AddState("Squashed");
        return rhino;
    }

    // ForceImpulseTowards gives each pushed character a velocity change toward the named point, scaled by forceMultiplier.
    [Fact]
    public void ForceImpulseTowardsScalesThePushByItsMultiplier()
    {
        GameObject rhino = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            var body = rhino.GetComponent<Rigidbody>();
            body.isKinematic = false;
            body.useGravity = false;
            var point = new GameObject("PushPoint");
            // The push point is 10 m along +x from the Rhino at 0, so the unit direction toward it
            // is (1, 0, 0).
            point.transform.position = new Vector3(10f, 0f, 0f);
            point.AddComponent<PointCtrl>();
            var fsm = Fsm(rhino, "ActionTree").Fsm;
            fsm.AddState("Idle").AddTransition("PUSH", "Push");
            var push = fsm.AddState("Push").AddAction<ForceImpulseTowards>();
            // A default FsmOwnerDefault leaves the push on the FSM's owner, the Rhino.
            push.toPush = new FsmOwnerDefault();
            push.forceMultiplier = new Vector3(5f, 1f, 1f);
            push.targetPointName = "PushPoint";
        });
        Engine.RunFrames(2);

        Fsm(rhino, "ActionTree").SendEvent("PUSH");
        Engine.RunFrames(1);

        // The direction (1, 0, 0) scaled by forceMultiplier (5, 1, 1) gives an x velocity of 5,
        // checked to two decimal places.
        Assert.Equal(5f, rhino.GetComponent<Rigidbody>().velocity.x, 2);
    }

    // SmoothPullPlayer skips a slime among the extra players and still pulls the ones after it.
    [Fact]
    public void SmoothPullSkipsASlimeAndPullsTheNextPlayer()
    {
        GameObject rhino = null, sheep = null, slime = null, goat = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 4f);
            // The Slime at 6 is listed before the Goat in additionalPlayers, so the pull must get
            // past it to reach the Goat.
            slime = Character("Slime", PlayerController.Character.Slime, 6f);
            goat = Character("Goat", PlayerController.Character.SheepNew, 5f);
            foreach (var go in new[] { rhino, sheep, slime, goat })
                Child(go, "WallCheck", 0f).AddComponent<WallCheckController>();
            var fsm = Fsm(rhino, "ActionTree").Fsm;
            fsm.AddState("Idle").AddTransition("PULL", "Pull");
            var pull = fsm.AddState("Pull").AddAction<SmoothPullPlayer>();
            pull.player = sheep;
            pull.additionalPlayers = new FsmArray { Values = new object[] { slime, goat } };
            pull.otherPlayersConditions = new ZalveLor.Conditions.SensePlayerCondition[0];
            pull.offset = new Vector3(1.5f, 0f, 0f);
            // A pullTime of 0.05 s is well inside the 30 frames run afterwards.
            pull.pullTime = 0.05f;
            pull.onlyX = true;
            pull.ignoreY = true;
            pull.xSignBasedOnPosition = false;
            pull.overrideNotPullable = false;
            pull.onlyIfGrounded = false;
        });
        Engine.RunFrames(2);

        Fsm(rhino, "ActionTree").SendEvent("PULL");
        Engine.RunFrames(30);

        Assert.Equal(1.5f, sheep.transform.position.x, 1);
        // The Slime is compared exactly: it must not move at all.
        Assert.Equal(6f, slime.transform.position.x);
        // The Goat, listed after the Slime, still ends at the 1.5 offset.
        Assert.Equal(1.5f, goat.transform.position.x, 1);
    }

    [Fact]
    public void ACompressedTrashBinSwapsItsFormAndMakesNearbyRhinosReact()
    {
        GameObject rhino = null;
        TrashBinCtrl bin = null;
        Engine.Build(() =>
        {
            // The EventsManager is needed for the StartListening call below.
            new GameObject("Events").AddComponent<EventsManager>();
            rhino = SquashableRhino(1f);
            bin = Bin();
        });
        Engine.RunFrames(2);
        Assert.True(bin.mesh.activeSelf);
        Assert.False(bin.compressedMesh.activeSelf);
        bool announced = false;
        // Listens for the event that SetCompressed is expected to announce.
        EventsManager.StartListening("TrashBinPressed", () => announced = true);

        // No frame runs after this call. The swap, the announcement and the Rhino's reaction are
        // all expected at once.
        bin.SetCompressed();

        Assert.False(bin.mesh.activeSelf);
        Assert.True(bin.compressedMesh.activeSelf);
        Assert.False(bin.mainCollider.enabled);
        Assert.True(bin.mainCompressedCollider.enabled);
        Assert.True(announced);
        Assert.Equal("Squashed", State(rhino, "Reactions"));
    }

    /// <summary>A Sheep in range before the Rhino no longer stops the Rhino's squash reaction.</summary>
    [Fact]
    public void ASheepInRangeFirstDoesNotSpareTheRhinoTheSquash()
    {
        GameObject sheep = null, rhino = null;
        TrashBinCtrl bin = null;
        Engine.Build(() =>
        {
            new GameObject("Events").AddComponent<EventsManager>();
            sheep = Character("Sheep", PlayerController.Character.SheepNew, -1f);
            Reactions(sheep);
            rhino = SquashableRhino(1f);
            bin = Bin();
        });
        Engine.RunFrames(2);
        // The Sheep at -1 is asserted to be first in the sensor's list. This is the order in which
        // it must no longer spare the Rhino.
        Assert.Equal(sheep, System.Linq.Enumerable.First(bin.reactionRangeSensor.detectedPlayers).gameObject);

        bin.SetCompressed();

        Assert.Equal("Squashed", State(rhino, "Reactions"));
        // Only the Rhino is squashed, and the Sheep stays in Ready.
        Assert.Equal("Ready", State(sheep, "Reactions"));
    }
}

public class AttackSetupTests : CombatTest
{
    // AdjustDirection and SetAdjustedVector on Auto choose facing or distance anew on each entry, from the player given then.
    [Fact]
    public void AutoAdjustmentIsChosenAgainOnEachEntry()
    {
        GameObject rhino = null, sheep = null;
        AdjustDirection adjust = null;
        SetAdjustedVector set = null;
        PlayMakerFSM actions = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 1f);
            actions = Fsm(rhino, "ActionTree");
            actions.Fsm.AddState("Idle").AddTransition("KNOCK", "Knock");
            var knock = actions.Fsm.AddState("Knock");
            adjust = knock.AddAction<AdjustDirection>();
            adjust.player = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject };
            adjust.vector = actions.FsmVariables.GetFsmVector3("Push");
            adjust.adjustType = AdjustDirection.AdjustType.Auto;
            set = knock.AddAction<SetAdjustedVector>();
            // set shares adjust's FsmOwnerDefault object. Setting adjust.player's GameObject
            // inside the loop therefore retargets both actions.
            set.player = adjust.player;
            set.vector = actions.FsmVariables.GetFsmVector3("Knockback");
            set.value = new Vector3(2f, 0f, 0f);
            set.adjustType = SetAdjustedVector.AdjustType.Auto;
            // Going back to Idle on FINISHED lets KNOCK be sent again on the next pass.
            knock.AddTransition("FINISHED", "Idle");
        });
        Engine.RunFrames(2);
        Player(rhino).facingRight = true;
        Player(sheep).facingRight = true;

        // The first pass targets the Rhino and the second the Sheep. Only the second pass's result
        // is checked, so a choice kept over from the first entry would show up.
        foreach (var target in new[] { rhino, sheep })
        {
            adjust.player.GameObject.Value = target;
            // The Push vector is reset to (2, 0, 0) before each entry, so the result reflects a
            // single adjustment.
            adjust.vector.Value = new Vector3(2f, 0f, 0f);
            actions.SendEvent("KNOCK");
            Engine.RunFrames(1);
        }

        // Both vectors end at (-2, 0, 0) after the Sheep entry: the 2 m value reversed along x.
        Assert.Equal(new Vector3(-2f, 0f, 0f), adjust.vector.Value);
        Assert.Equal(new Vector3(-2f, 0f, 0f), set.vector.Value);
    }

    // GetGroundpoundOffset stores the target's offset and finishes, so the state goes on.
    [Fact]
    public void GroundpoundOffsetIsStoredAndTheStateMovesOn()
    {
        GameObject rhino = null, sheep = null;
        GetGroundpoundOffset get = null;
        Engine.Build(() =>
        {
            var sheet = ScriptableObject.CreateInstance<GroundpoundOffsetsSheet>();
            // The sheet holds one offset, (0, 0.5, 0), for SheepNew, the Sheep's character.
            sheet.offsets = new[] { new OffsetData { character = PlayerController.Character.SheepNew, offset = new Vector3(0f, 0.5f, 0f) } };
            new GameObject("Offsets").AddComponent<GroundpoundOffsetManager>().offsetSheet = sheet;
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 1f);
            var fsm = Fsm(rhino, "ActionTree").Fsm;
            fsm.AddState("Idle").AddTransition("POUND", "Aim");
            get = fsm.AddState("Aim").AddAction<GetGroundpoundOffset>();
            get.targetEntity = sheep;
            fsm.GetState("Aim").AddTransition("FINISHED", "Pound");
            fsm.AddState("Pound");
        });
        Engine.RunFrames(2);

        Fsm(rhino, "ActionTree").SendEvent("POUND");
        Engine.RunFrames(2);

        Assert.Equal(new Vector3(0f, 0.5f, 0f), get.storedOffset.Value);
        // Reaching Pound shows that the action finished, so FINISHED carried the state on.
        Assert.Equal("Pound", State(rhino, "ActionTree"));
    }
}

public class ComboTests : CombatTest
{
    [Fact]
    public void HitsCountInTheComboGiveAdrenalineThenALockModeThatRunsOut()
    {
        // All specials are marked unlocked in the save data before the build.
        ZalveLor.SaveGame.SaveGameManager.SaveIdentifier(ZalveLor.SaveGame.SaveGameIdentifier.G_All_Specials_Unlocked, true);
        GameObject rhino = null, sheep = null;
        ComboController combo = null;
        AdrenalineCtrl adrenaline = null;
        TMPro.TextMeshProUGUI counter = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            rhino.AddComponent<PlayableCharacterCtrl>().id = 0;
            rhino.AddComponent<ZalveLor.NewZalveLor.Scripts.Controllers.SpecialMovesFsmCtrl>();
            var comboGo = Child(rhino, "Combo", 0f);
            combo = comboGo.AddComponent<ComboController>();
            // maxRage 30 is the rage level the lock mode is expected to reach.
            combo.maxRage = 30f;
            combo.timeBeforeReset = 5f;
            adrenaline = comboGo.AddComponent<AdrenalineCtrl>();
            // One hit enters maintenance and adds 5 rage. Two hits start a lock mode that lasts 1
            // s.
            adrenaline.maintenanceModeHits = 1;
            adrenaline.maintenanceAdrenalineIncrease = 5f;
            adrenaline.lockModeHits = 2;
            adrenaline.lockModeDuration = 1f;
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 1f);
            sheep.AddComponent<ComboRegistrationCtrl>();
            Reactions(sheep);
            Attack(rhino, 10f);
            // Landed leads back to Attack on ATTACK, so the second ATTACK starts a new hit.
            Fsm(rhino, "ActionTree").Fsm.GetState("Landed").AddTransition("ATTACK", "Attack");

            var ui = new GameObject("HitCounter");
            counter = ui.AddComponent<TMPro.TextMeshProUGUI>();
            ui.AddComponent<Animator>();
            var bar = Child(ui, "Bar", 0f).AddComponent<UnityEngine.UI.Image>();
            // The hit counter's text is what the assertions read as the combo count.
            ui.AddComponent<HitCounterUICtrl>().counterImageBar = bar;
        });
        Engine.RunFrames(2);
        var rhinoFsm = Fsm(rhino, "ActionTree");

        rhinoFsm.SendEvent("ATTACK");
        Engine.RunFrames(3);
        Assert.Equal("1", counter.text);
        // After the first hit, the counter reads 1 and the rage is 5 from
        // maintenanceAdrenalineIncrease. That is one hit short of lockModeHits.
        Assert.Equal(5f, combo.rageLevel);
        Assert.False(combo.IsInLockMode);

        rhinoFsm.SendEvent("ATTACK");
        Engine.RunFrames(3);
        Assert.Equal("2", counter.text);
        // The second hit reaches lockModeHits 2. Lock mode starts and rage is set to maxRage, 30.
        Assert.True(combo.IsInLockMode);
        Assert.Equal(30f, combo.rageLevel);

        // lockModeDuration is 1 s: still locked after 0.9 s, over by 1.2 s.
        Engine.RunFrames(50);
        Assert.True(combo.IsInLockMode);
        Engine.RunFrames(20);
        Assert.False(combo.IsInLockMode);
    }

    // The hit counter starts hidden in the player's colour and its first hit shows the text and the bar.
    [Fact]
    public void TheFirstComboHitShowsTheHitCounterAndItsBar()
    {
        ComboController combo = null;
        PlayerController rhino = null;
        TMPro.TextMeshProUGUI counter = null;
        UnityEngine.UI.Image bar = null;
        Engine.Build(() =>
        {
            var go = Character("Rhino", PlayerController.Character.Rhino, 0f);
            go.AddComponent<PlayableCharacterCtrl>().id = 0;
            rhino = Player(go);
            // Red is set as the player's colour before the counter first appears.
            rhino.colorDefinition = Color.red;
            combo = Child(go, "Combo", 0f).AddComponent<ComboController>();
            var ui = new GameObject("HitCounter");
            counter = ui.AddComponent<TMPro.TextMeshProUGUI>();
            ui.AddComponent<Animator>();
            bar = Child(ui, "Bar", 0f).AddComponent<UnityEngine.UI.Image>();
            ui.AddComponent<HitCounterUICtrl>().counterImageBar = bar;
        });
        Engine.RunFrames(2);
        // Before any hit, the text is fully transparent and the bar is off.
        Assert.Equal(0f, counter.color.a);
        Assert.False(bar.enabled);

        // AddMove is called directly instead of through a hit, with a fresh ComboMoveType.
        combo.AddMove(new ComboController.ComboMove(ScriptableObject.CreateInstance<ComboMoveType>()), rhino);

        Assert.Equal(1f, counter.color.a);
        Assert.True(bar.enabled);
    }

    // A combo message state adds its message to the combo messages and finishes.
    [Fact]
    public void AComboMessageStateShowsItsMessageAndFinishes()
    {
        PlayMakerFSM fsm = null;
        GameObject messages = null;
        Engine.Build(() =>
        {
            new GameObject("SoundFX").AddComponent<SoundFXManager>();
            var prefab = new GameObject("Message");
            prefab.AddComponent<Animator>();
            prefab.AddComponent<ComboMessageCtrl>();
            Child(prefab, "Text", 0f).AddComponent<TMPro.TextMeshProUGUI>();
            messages = new GameObject("ComboMessages");
            messages.AddComponent<ComboMessagesCtrl>().messagePrefab = prefab;
            fsm = Fsm(Character("Rhino", PlayerController.Character.Rhino, 0f), "ActionTree");
            // Message is the only state added before its transition, so ComboMessageAdd runs when
            // the FSM starts, with no event sent.
            fsm.Fsm.AddState("Message").AddAction<ComboMessageAdd>().message = "PERFECT";
            fsm.Fsm.GetState("Message").AddTransition(FsmEvent.Finished.Name, "Done");
            fsm.Fsm.AddState("Done");
        });
        Engine.RunFrames(2);

        // The copy of the message prefab under ComboMessages is expected to show the text.
        Assert.Equal("PERFECT", messages.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("Done", fsm.ActiveStateName);
    }

    // A combo that times out ends once with its count, not again on every later frame.
    [Fact]
    public void ATimedOutComboEndsOnce()
    {
        ComboController combo = null;
        PlayerController rhino = null;
        Engine.Build(() =>
        {
            var go = Character("Rhino", PlayerController.Character.Rhino, 0f);
            go.AddComponent<ZalveLor.NewZalveLor.Scripts.Controllers.SpecialMovesFsmCtrl>();
            rhino = Player(go);
            combo = Child(go, "Combo", 0f).AddComponent<ComboController>();
            combo.enableRageMode = true;
            // The combo resets after 0.5 s. The 45 frames that follow (about 0.75 s at 60 frames a
            // second) run past that point and leave later frames in which a repeated end would
            // show.
            combo.timeBeforeReset = 0.5f;
        });
        Engine.RunFrames(2);
        var ended = new System.Collections.Generic.List<int>();
        combo.ComboEnded += (s, e) => ended.Add(e.hitCounter);

        combo.AddMove(new ComboController.ComboMove(ScriptableObject.CreateInstance<ComboMoveType>()), rhino);
        Engine.RunFrames(45);

        // Exactly one end is expected, reporting a count of 1 hit.
        Assert.Equal(new[] { 1 }, ended);
    }

    // Leaving the lock-mode override gives lock mode back to the combo's own switch.
    [Fact]
    public void AfterTheOverrideIsDisabledLockModeCanBeEnteredAgain()
    {
        ZalveLor.SaveGame.SaveGameManager.SaveIdentifier(ZalveLor.SaveGame.SaveGameIdentifier.G_All_Specials_Unlocked, true);
        ComboController combo = null;
        Engine.Build(() =>
        {
            var rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            rhino.AddComponent<ZalveLor.NewZalveLor.Scripts.Controllers.SpecialMovesFsmCtrl>();
            combo = Child(rhino, "Combo", 0f).AddComponent<ComboController>();
            combo.maxRage = 30f;
        });
        Engine.RunFrames(2);

        combo.EnableLockModeOverride();
        combo.DisableLockModeOverride();
        // After the override is switched on and off, lock mode is not on by itself.
        Assert.False(combo.IsInLockMode);
        combo.EnableLockMode();

        // The combo's own switch must be able to start lock mode again.
        Assert.True(combo.IsInLockMode);
    }
}

public class SpecialMoveTests : CombatTest
{
    [Fact]
    public void AMoveIsGatedUntilUnlockedAndTheUnlockIsAnnounced()
    {
        GameObject rhino = null;
        SpecialMovesManager manager = null;
        Engine.Build(() =>
        {
            manager = new GameObject("Specials").AddComponent<SpecialMovesManager>();
            manager.specialMoves = new[] { new SpecialMovesManager.SpecialMove { name = SpecialMovesManager.SpecialMoveType.Torpedo } };
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            rhino.AddComponent<ZalveLor.NewZalveLor.Scripts.Controllers.SpecialMovesFsmCtrl>();
            var fsm = Fsm(rhino, "ActionTree").Fsm;
            // From Idle, TRY leads to Check and LEARN leads to Learn.
            fsm.AddState("Idle").AddTransition("TRY", "Check").AddTransition("LEARN", "Learn");
            var check = fsm.AddState("Check").AddAction<CanPerformSpecialMove>();
            check.move = SpecialMovesManager.SpecialMoveType.Torpedo;
            check.canEvent = FsmEvent.GetFsmEvent("CAN");
            check.cannotEvent = FsmEvent.GetFsmEvent("CANNOT");
            fsm.GetState("Check").AddTransition("CAN", "Torpedo").AddTransition("CANNOT", "Idle");
            fsm.AddState("Learn").AddAction<UnlockSpecialMove>().move = SpecialMovesManager.SpecialMoveType.Torpedo;
            fsm.GetState("Learn").AddTransition(FsmEvent.Finished.Name, "Idle");
            fsm.AddState("Torpedo");
        });
        Engine.RunFrames(2);
        var actions = Fsm(rhino, "ActionTree");
        SpecialMovesManager.SpecialMove announced = null;
        manager.SpecialMoveUnlocked += (s, e) => announced = e.move;

        actions.SendEvent("TRY");
        // Before the unlock, Check sends CANNOT and the FSM is back in Idle at once, with no frame
        // run.
        Assert.Equal("Idle", actions.ActiveStateName);

        actions.SendEvent("LEARN");
        // One frame lets Learn unlock the move, finish and return to Idle.
        Engine.RunFrames(1);
        // The unlock event carries the Torpedo move.
        Assert.Equal(SpecialMovesManager.SpecialMoveType.Torpedo, announced.name);
        actions.SendEvent("TRY");

        // Once unlocked, the same TRY reaches Torpedo.
        Assert.Equal("Torpedo", actions.ActiveStateName);
    }

    [Fact]
    public void ABonusMoveStaysValidFor2Point3Seconds()
    {
        GameObject rhino = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            rhino.AddComponent<ZalveLor.NewZalveLor.Scripts.Controllers.SpecialMovesFsmCtrl>();
            var fsm = Fsm(rhino, "ActionTree").Fsm;
            fsm.AddState("Idle").AddTransition("BONUS", "Bonus");
            fsm.AddState("Bonus").AddAction<SetBonusSpecialMove>().targetMove = SpecialMovesManager.SpecialMoveType.Stomp;
        });
        Engine.RunFrames(2);
        var specials = rhino.GetComponent<ZalveLor.NewZalveLor.Scripts.Controllers.SpecialMovesFsmCtrl>();

        Fsm(rhino, "ActionTree").SendEvent("BONUS");
        // 130 frames are about 2.17 s at 60 frames a second, still inside 2.3 s. The 15 frames
        // after them bring the total to about 2.42 s, past it.
        Engine.RunFrames(130);
        Assert.True(specials.isBonusSpecialMoveValid);
        Assert.Equal(SpecialMovesManager.SpecialMoveType.Stomp, specials.currentBonusSpecialMove);
        Engine.RunFrames(15);

        Assert.False(specials.isBonusSpecialMoveValid);
    }

    [Fact]
    public void CanPerformSpecialMovesFollowsThePlayersFlag()
    {
        GameObject rhino = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            var fsm = Fsm(rhino, "ActionTree").Fsm;
            fsm.AddState("Idle").AddTransition("TRY", "Check");
            var check = fsm.AddState("Check").AddAction<CanPerformSpecialMoves>();
            check.can = FsmEvent.GetFsmEvent("CAN");
            check.cannot = FsmEvent.GetFsmEvent("CANNOT");
            fsm.GetState("Check").AddTransition("CAN", "Special").AddTransition("CANNOT", "Idle");
            fsm.AddState("Special");
        });
        Engine.RunFrames(2);
        var actions = Fsm(rhino, "ActionTree");

        Player(rhino).canPerformSpecialMoves = false;
        actions.SendEvent("TRY");
        // With the flag off, Check sends CANNOT and the FSM stays in Idle.
        Assert.Equal("Idle", actions.ActiveStateName);
        Player(rhino).canPerformSpecialMoves = true;
        actions.SendEvent("TRY");

        // Turning the flag on lets the same TRY reach Special.
        Assert.Equal("Special", actions.ActiveStateName);
    }
}
