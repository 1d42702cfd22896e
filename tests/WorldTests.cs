using System;
using Action = System.Action;
using HutongGames.PlayMaker;
using PathologicalGames;
using Rewired;
using UnityEngine;
using Xunit;
using ZalveLor;
using ZalveLor.Sensors;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>The first level of the start, with the managers and player parts a level with pickups, weapons and a shop has.</summary>
public abstract class WorldTest : GameTest
{
    protected static PlayerController Rhino { get { return PlayersManager.Instance.MainPlayer; } }

    /// <summary>Boots into the first level, built as the start builds it plus whatever <paramref name="extras"/> adds in the same scene load.</summary>
    protected static void BootWith(Action extras)
    {
        Scenes.Register();
        SceneManager.AddScene(Scenes.FirstLevel, () =>
        {
            Scenes.BuildFirstLevel();
            LevelManagers();
            extras();
        });
        SceneManager.LoadScene(0);
        Engine.RunFrames(3);
    }

    /// <summary>The level's audio and sound effects given pooled sources and pickup sounds, collectables save and the weapons list.</summary>
    static void LevelManagers()
    {
        var sfxPrefab = new GameObject("SfxSource");
        sfxPrefab.AddComponent<AudioSource>();
        sfxPrefab.AddComponent<AudioReverbFilter>();
        sfxPrefab.AddComponent<AudioSourceController>();
        sfxPrefab.SetActive(false);
        new GameObject("Audio").AddComponent<SpawnPool>();
        new GameObject("Everything").AddComponent<SpawnPool>();

        var managers = new GameObject("LevelManagers");
        var audio = UnityEngine.Object.FindObjectOfType<AudioManager>();
        audio.sfxPrefab = sfxPrefab;
        audio.musicPrefab = sfxPrefab;
        UnityEngine.Object.FindObjectOfType<SoundFXManager>().references = new[]
        {
            new SoundFXManager.SoundFXReference { id = "pickup", audio = new AudioClip { length = 0.5f } }
        };
        managers.AddComponent<CollectableItemsManager>();
        managers.AddComponent<WeaponsManager>().weapons = new[]
        {
            new WeaponsManager.Weapon { weaponName = WeaponsManager.WeaponType.Shotgun }
        };

        var rhino = GameObject.Find("Rhino");
        var player = rhino.GetComponent<PlayerController>();
        player.magazinePickupSoundFx = "pickup";
        player.coinPickSoundFx = "pickup";
    }

    protected static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>A pickup object with a trigger PlayerSensor at x.</summary>
    protected static GameObject Pickup(string name, float x)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0f, 0f);
        go.AddComponent<SphereCollider>().isTrigger = true;
        go.AddComponent<PlayerSensor>();
        return go;
    }

    protected static PlayMakerFSM ActionTree(GameObject character)
    {
        return Array.Find(character.GetComponents<PlayMakerFSM>(), f => f.FsmName == "ActionTree");
    }

    protected static void Press(string action)
    {
        InputScript.Set(0, action, 1f);
        Engine.Frame();
        InputScript.Set(0, action, 0f);
        Engine.Frame();
    }
}

public class WeaponsTests : WorldTest
{
    // J18: a magazine on the ground loads the player's shells; once unlocked, Gadget fires the ActionTree's shoot event and the magazine check lets it fire.
    [Fact]
    public void MagazinePickupLoadsTheShotgunAndGadgetShootsOnceUnlocked()
    {
        BootWith(() =>
        {
            var rhino = GameObject.Find("Rhino");
            var inventory = Child(rhino, "Weapons").AddComponent<WeaponInventoryCtrl>();
            var shotgun = Child(inventory.gameObject, "Shotgun").AddComponent<WeaponCtrl>();
            shotgun.weaponName = WeaponsManager.WeaponType.Shotgun;
            shotgun.effectsOnShoot = new ParticleSystem[0];

            var idle = ActionTree(rhino).Fsm.GetState("Idle");
            var listener = idle.AddAction<ShootListener>();
            listener.targetWeapon = WeaponsManager.WeaponType.Shotgun;
            listener.shootEvent = FsmEvent.GetFsmEvent("SHOOT");
            listener.denyIfFatalityWeapon = false;
            idle.AddTransition("SHOOT", "Shoot");
            var shoot = ActionTree(rhino).Fsm.AddState("Shoot");
            var check = shoot.AddAction<CheckWeaponMagazine>();
            check.canShootEvent = FsmEvent.GetFsmEvent("CAN_SHOOT");
            check.emptyMagazineEvent = FsmEvent.GetFsmEvent("EMPTY");
            shoot.AddTransition("CAN_SHOOT", "Fire");
            shoot.AddTransition("EMPTY", "Idle");
            ActionTree(rhino).Fsm.AddState("Fire");

            var magazine = Pickup("Magazine", 5f).AddComponent<MagazineCtrl>();
            magazine.bullets = 2;
            magazine.bulletModels = new GameObject[0];
            magazine.pickUpConditions = new ZalveLor.Conditions.SensePlayerCondition[0];
        });
        var actions = Rhino.actionsFsm;

        Assert.Equal(2, Rhino.Bullets);
        Assert.Null(GameObject.Find("Magazine"));

        Press("Gadget");
        Assert.Equal("Idle", actions.ActiveStateName);

        Rhino.UnlockShotgun();
        Press("Gadget");
        Assert.Equal("Fire", actions.ActiveStateName);
    }
}

public class ThrowTests : WorldTest
{
    // r5 ThrowShuriken: the shuriken starts at the thrower plus spawnOffset, its x mirrored when facing left.
    [Fact]
    public void ShurikenSpawnsAtTheMirroredOffset()
    {
        BootWith(() =>
        {
            var prefab = new GameObject("Shuriken");
            prefab.transform.position = new Vector3(100f, 0f, 0f);
            prefab.AddComponent<Rigidbody>().isKinematic = true;
            prefab.AddComponent<BoxCollider>().isTrigger = true;
            prefab.AddComponent<PlayerSensor>();
            prefab.AddComponent<ShurikenCtrl>().reactionData = new ReactionData();

            var tree = ActionTree(GameObject.Find("Rhino")).Fsm;
            tree.GetState("Idle").AddTransition("THROW", "Throw");
            var thrower = tree.AddState("Throw").AddAction<ThrowShuriken>();
            thrower.shurikenPrefab = prefab;
            thrower.damage = 10f;
            thrower.speed = 0f;
            thrower.delay = 0f;
            thrower.spawnOffset = new Vector3(1f, 1.5f, 0f);
            thrower.shurikens = new[] { new ShurikenCtrl.ShurikenData() };
        });
        Rhino.facingRight = false;
        var from = Rhino.transform.position;

        Rhino.actionsFsm.SendEvent("THROW");
        Engine.Frame();

        var thrown = Array.Find(UnityEngine.Object.FindObjectsOfType<ShurikenCtrl>(), s => s.ready);
        Assert.Equal(from + new Vector3(-1f, 1.5f, 0f), thrown.transform.position);
    }
}

public class PickupsTests : WorldTest
{
    static void BottleLevel()
    {
        BottleLevelAt(5f);
    }

    static void BottleLevelAt(float x)
    {
        var heal = GameObject.Find("Rhino").GetComponentInChildren<HealCtrl>();
        heal.healHpPercent = 0.5f;
        var bottle = Pickup("Bottle", x).AddComponent<LifeBottleCtrl>();
        bottle.wineMesh = Child(bottle.gameObject, "Wine");
        bottle.pickable = true;
    }

    // J19: a taken bottle stays taken: reloading the level restores the bottle count from the save and the bottle removes itself.
    [Fact]
    public void TakenBottleStaysTakenAfterTheLevelReloads()
    {
        BootWith(() => BottleLevelAt(8f));
        Rhino.transform.position = new Vector3(8f, 0f, 0f);
        Engine.RunFrames(60);
        Assert.Equal(1, Rhino.HealCtrl.FullBottles);

        SceneManager.LoadScene(Scenes.FirstLevel);
        Engine.RunFrames(3);

        Assert.Null(GameObject.Find("Bottle"));
        Assert.Equal(1, Rhino.HealCtrl.FullBottles);
    }

    // J19: Heal with no full bottle left reports the bottles finished and leaves life alone.
    [Fact]
    public void HealWithoutFullBottlesReportsThemFinished()
    {
        BootWith(BottleLevel);
        var finished = false;
        Rhino.HealCtrl.BottlesFinished += (s, e) => finished = true;
        Rhino.life = 300f;
        Press("Heal");
        Assert.Equal(800f, Rhino.life, 3);

        Engine.RunFrames(2);
        Rhino.life = 300f;
        Press("Heal");
        Assert.Equal(300f, Rhino.life, 3);
        Assert.True(finished);
    }

    // J19: a coin placed near Rhino flies to him and is counted once, though his touch and the coin's own distance check reach it in one frame.
    [Fact]
    public void CoinFlyingToRhinoCountsOnce()
    {
        BootWith(() =>
        {
            var coin = Pickup("Coin", 7.2f);
            coin.GetComponent<SphereCollider>().radius = 0.1f;
            coin.AddComponent<Rigidbody>();
            coin.AddComponent<CoinCtrl>().pickable = true;
        });
        Engine.RunFrames(30);
        Assert.Null(GameObject.Find("Coin"));
        Assert.Equal(1, Rhino.Coins);
    }

    // J19: walking over a wine bottle and a coin collects them (the coin count is saved); Heal drinks the bottle.
    [Fact]
    public void BottleAndCoinArePickedUpAndHealDrinksTheBottle()
    {
        BootWith(() =>
        {
            var heal = GameObject.Find("Rhino").GetComponentInChildren<HealCtrl>();
            heal.healHpPercent = 0.5f;
            heal.healCooldown = 1f;

            var bottle = Pickup("Bottle", 5f).AddComponent<LifeBottleCtrl>();
            bottle.wineMesh = Child(bottle.gameObject, "Wine");
            bottle.pickable = true;
            Pickup("Coin", 7f).AddComponent<CoinCtrl>().pickable = true;
        });
        Engine.RunFrames(30);
        Assert.Null(GameObject.Find("Bottle"));
        Assert.Null(GameObject.Find("Coin"));
        Assert.Equal(1, Rhino.HealCtrl.FullBottles);
        Assert.Equal(1, Rhino.Coins);

        Rhino.life = 300f;
        Press("Heal");

        Assert.Equal(800f, Rhino.life, 3);
        Assert.Equal(0, Rhino.HealCtrl.FullBottles);
        Assert.Equal(1, Rhino.HealCtrl.EmptyBottles);
        Engine.RunFrames(60);
        Assert.Equal(1, ZalveLor.SaveGame.SaveGameManager.LoadIdentifier<int>(ZalveLor.SaveGame.SaveGameIdentifier.G_Rhino_Coins, 0));
    }
}

public class EnemyAITests : WorldTest
{
    static PlayerController Sheep { get { return GameObject.Find("Sheep").GetComponent<PlayerController>(); } }

    static PlayMakerFSM AiTree { get { return GameObject.Find("Sheep").GetComponentInChildren<AIDecisionCtrl>().GetComponent<PlayMakerFSM>(); } }

    static void PutRhinoAt(float x)
    {
        Rhino.transform.position = new Vector3(x, 0f, 0f);
        Engine.RunFrames(5);
    }

    // J21: the sheep's sensor finds Rhino, AITargetCtrl locks one of Rhino's target locks and the decision tree engages; leaving releases it.
    [Fact]
    public void EnemySensesThePlayerTargetsItAndLosesIt()
    {
        Boot();
        var targeting = GameObject.Find("Sheep").GetComponentInChildren<AITargetCtrl>();
        Assert.Equal("Idle", AiTree.ActiveStateName);

        PutRhinoAt(9f);
        Assert.Same(Rhino, targeting.bestTarget.targetPlayer);
        Assert.Equal("Engage", AiTree.ActiveStateName);

        PutRhinoAt(-30f);
        Assert.Null(targeting.bestTarget);
        Assert.Equal("Idle", AiTree.ActiveStateName);
    }

    // J22: engaged, the AI's direction to its target drives the sheep's virtual input, so its ActionTree walks it left to the
    // target and stops there; disengaged it idles.
    [Fact]
    public void EngagedEnemySteersThroughVirtualInputAndIdlesWhenDisengaged()
    {
        Boot();
        var sheep = Sheep;
        PutRhinoAt(8f);
        Engine.RunFrames(10);
        Assert.Equal("Walk", ActionTree(sheep.gameObject).ActiveStateName);
        Assert.True(sheep.transform.position.x < 11.5f);
        Engine.RunFrames(60);
        Assert.Equal("Idle", ActionTree(sheep.gameObject).ActiveStateName);
        Assert.InRange(sheep.transform.position.x, 9.6f - 0.8f, 9.6f + 0.8f);

        PutRhinoAt(-30f);
        Assert.Equal("Idle", ActionTree(sheep.gameObject).ActiveStateName);
    }

    // J22: AIForceTransition fakes the idle state's punch listener; the ActionTree starts the punch action and the AI reports success.
    [Fact]
    public void ForcedTransitionReportsSuccessWhenTheActionStarts()
    {
        BootWith(() =>
        {
            var sheep = GameObject.Find("Sheep");
            Child(sheep, "Actions").AddComponent<ActionCtrl>();
            ActionTree(sheep).Fsm.GetState("Punch").AddAction<ZalveLor.Action>().actionName = "punch";
            var ai = Array.Find(sheep.GetComponentsInChildren<PlayMakerFSM>(), f => f.FsmName == "AIDecisionTree").Fsm;
            ai.GetState("Idle").AddTransition("FORCE", "Force");
            var force = ai.AddState("Force").AddAction<AIForceTransition>();
            force.targetActionName = "Punch";
            force.successEvent = FsmEvent.GetFsmEvent("DONE");
            force.failEvent = FsmEvent.GetFsmEvent("FAIL");
            ai.GetState("Force").AddTransition("DONE", "Done").AddTransition("FAIL", "Failed");
            ai.AddState("Done");
            ai.AddState("Failed");
        });
        AiTree.SendEvent("FORCE");
        Engine.Frame();

        Assert.Equal("Punch", ActionTree(Sheep.gameObject).ActiveStateName);
        Assert.Equal("Done", AiTree.ActiveStateName);
    }

    // J21: a pack's group that wakes before its pup switches the pup's AI and sensing off; when Rhino comes they wake AI
    // first, and the pup still hears its target being acquired and engages.
    [Fact]
    public void APupWokenAfterItsGroupEngagesRhino()
    {
        PlayMakerFSM pupAi = null;
        BootWith(() =>
        {
            var pack = Pickup("Pack", -30f);
            pack.GetComponent<SphereCollider>().radius = 6f;
            pack.AddComponent<EnemyGroup>().playerSensor = pack.GetComponent<PlayerSensor>();
            var pup = Scenes.Sheep(new Vector3(-28f, 0f, 0f));
            pup.transform.SetParent(pack.transform, true);
            pupAi = pup.GetComponentInChildren<AIDecisionCtrl>(true).GetComponent<PlayMakerFSM>();
        });
        Assert.False(pupAi.gameObject.activeSelf);

        PutRhinoAt(-30f);
        Engine.RunFrames(5);

        Assert.True(pupAi.gameObject.activeSelf);
        Assert.Equal("Engage", pupAi.ActiveStateName);
    }
}

public class EnemyVersionTests : WorldTest
{
    /// <summary>A "BigSheep" enemy whose AI FSM checks its version against "Big": Check -SAME-> Same, -OTHER-> Other.</summary>
    static PlayMakerFSM VersionCheck(bool stringContains, bool weighted)
    {
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            var sheep = Scenes.Character("Sheep", PlayerController.Character.SheepNew, Vector3.zero);
            var enemy = Child(sheep, "Enemy").AddComponent<ZalveLor.CharacterSpecific.EnemyCtrl>();
            enemy.version = ScriptableObject.CreateInstance<EnemyVersion>();
            enemy.version.versionName = "BigSheep";
            enemy.version.enemySkin = "";
            fsm = sheep.AddComponent<PlayMakerFSM>();
            fsm.FsmName = "AIDecisionTree";
            var check = fsm.Fsm.AddState("Check");
            if (weighted)
            {
                var random = check.AddAction<EnemyGetVersionNameRandom>();
                random.compareWith = "Big";
                random.stringContains = stringContains;
                random.eventsIfEquals = new[] { FsmEvent.GetFsmEvent("SAME") };
                random.weightsIfEquals = new FsmFloat[] { 1f };
                random.eventsIfDifferent = new[] { FsmEvent.GetFsmEvent("OTHER") };
                random.weightsIfDifferent = new FsmFloat[] { 1f };
            }
            else
            {
                var exact = check.AddAction<EnemyGetVersionName>();
                exact.compareWith = "Big";
                exact.stringContains = stringContains;
                exact.eventIfEquals = FsmEvent.GetFsmEvent("SAME");
                exact.eventIfDifferent = FsmEvent.GetFsmEvent("OTHER");
            }
            check.AddTransition("SAME", "Same").AddTransition("OTHER", "Other");
            fsm.Fsm.AddState("Same");
            fsm.Fsm.AddState("Other");
        });
        Engine.RunFrames(2);
        return fsm;
    }

    // J25: stringContains set matches a version name containing the text; unset asks for the exact name.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void VersionCheckMatchesByContainsOnlyWhenStringContainsIsSet(bool weighted)
    {
        Assert.Equal("Same", VersionCheck(true, weighted).ActiveStateName);
        Engine.Reset();
        Assert.Equal("Other", VersionCheck(false, weighted).ActiveStateName);
    }
}

public class PointTests : WorldTest
{
    // GetPointRandom picks only among the points it names.
    [Fact]
    public void GetPointRandomPicksOnlyAmongTheNamedPoints()
    {
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            foreach (var name in new[] { "A", "B", "C" })
                new GameObject(name).AddComponent<PointCtrl>();
            fsm = new GameObject("Picker").AddComponent<PlayMakerFSM>();
            var pick = fsm.Fsm.AddState("Pick").AddAction<GetPointRandom>();
            pick.pointNames = new[] { "A", "B" };
            pick.storeObject = fsm.FsmVariables.GetFsmGameObject("point");
            fsm.Fsm.GetState("Pick").AddTransition(FsmEvent.Finished.Name, "Picked");
            fsm.Fsm.AddState("Picked").AddTransition("AGAIN", "Pick");
        });
        Engine.RunFrames(2);

        var picked = new System.Collections.Generic.HashSet<string>();
        for (var i = 0; i < 30; i++)
        {
            picked.Add(fsm.FsmVariables.GetFsmGameObject("point").Value.name);
            fsm.SendEvent("AGAIN");
        }

        Assert.DoesNotContain("C", picked);
    }
}

public class SensorTests : WorldTest
{
    // r6 PlayerSensor: a character that dies in a sensor is lost once; dying again later, elsewhere, reports nothing from that sensor.
    [Fact]
    public void ACharacterThatDiedInASensorIsNotLostAgainAfterRespawning()
    {
        PlayerSensor sensor = null;
        PlayerController sheep = null;
        BootWith(() =>
        {
            sensor = Pickup("Sensor", 30f).GetComponent<PlayerSensor>();
            var go = Scenes.Character("Goat", PlayerController.Character.SheepNew, new Vector3(30f, 0f, 0f));
            go.GetComponent<Rigidbody>().useGravity = false;
            Child(go, "Body").AddComponent<HitCollider>();
            sheep = go.GetComponent<PlayerController>();
        });
        var lost = 0;
        sensor.PlayerLost += (s, e) => lost++;
        Assert.Contains(sheep, sensor.detectedPlayers);

        sheep.life = 0f;
        Assert.Equal(1, lost);
        sheep.transform.position = new Vector3(50f, 0f, 0f);
        sheep.SendMessage("OnSpawned");
        Engine.RunFrames(3);
        sheep.life = 0f;

        Assert.Equal(1, lost);
    }
}

/// <summary>J22: nav-mesh steering turned into a stick direction.</summary>
public class NavSteeringTests : GameTest
{
    // AINavGetDirection reads the agent's movement in depth as the stick's vertical.
    [Fact]
    public void NavDirectionTurnsDepthMovementIntoVertical()
    {
        UnityEngine.AI.NavMeshAgent agent = null;
        PlayMakerFSM ai = null;
        Engine.Build(() =>
        {
            var sheep = new GameObject("Sheep");
            sheep.AddComponent<PlayerController>();
            agent = sheep.AddComponent<UnityEngine.AI.NavMeshAgent>();
            ai = sheep.AddComponent<PlayMakerFSM>();
            ai.FsmName = "AIDecisionTree";
            var steer = ai.Fsm.AddState("Steer").AddAction<AINavGetDirection>();
            steer.velocity = ai.FsmVariables.GetFsmVector2("Stick");
            steer.everyFrame = true;
        });
        Engine.RunFrames(1);

        agent.destination = new Vector3(0f, 0f, 10f);
        Engine.RunFrames(5);

        Assert.Equal(new Vector2(0f, 1f), ai.FsmVariables.GetFsmVector2("Stick").Value);
    }
}

public class FsmSwitchingTests : WorldTest
{
    // J23: switching a character to its Reactions FSM pauses ActionTree and AI; GoToActionsFSM brings the ActionTree back with an event.
    [Fact]
    public void ReactionsTakeOverAndGoToActionsFsmHandsBack()
    {
        BootWith(() =>
        {
            var reactions = Array.Find(GameObject.Find("Sheep").GetComponents<PlayMakerFSM>(), f => f.FsmName == "Reactions");
            reactions.Fsm.GetState("Ready").AddTransition("RECOVER", "Recover");
            reactions.Fsm.AddState("Recover").AddAction<GoToActionsFSM>().targetEvent = "PUNCH";
        });
        var sheep = GameObject.Find("Sheep").GetComponent<PlayerController>();
        var ai = sheep.GetComponentInChildren<AIDecisionCtrl>().GetComponent<PlayMakerFSM>();

        sheep.FsmCtrl.CurrFsm = sheep.reactionsFsm;
        Assert.False(sheep.actionsFsm.enabled);
        Assert.False(ai.enabled);
        Assert.True(sheep.reactionsFsm.enabled);

        sheep.reactionsFsm.SendEvent("RECOVER");
        Engine.Frame();
        Assert.Same(sheep.actionsFsm, sheep.FsmCtrl.CurrFsm);
        Assert.False(sheep.reactionsFsm.enabled);
        Assert.True(ai.enabled);
        Assert.Equal("Punch", sheep.actionsFsm.ActiveStateName);
    }

    // J23: a character without a Reactions FSM still gets its ActionTree as the current FSM.
    [Fact]
    public void CharacterWithoutReactionsFsmRunsItsActionTree()
    {
        PlayMakerFSM actions = null;
        FsmCtrl fsmCtrl = null;
        Engine.Build(() =>
        {
            var go = new GameObject("Crate");
            go.AddComponent<PlayerController>();
            actions = go.AddComponent<PlayMakerFSM>();
            actions.FsmName = "ActionTree";
            fsmCtrl = go.AddComponent<FsmCtrl>();
        });
        Assert.Same(actions, fsmCtrl.CurrFsm);
        Assert.True(actions.enabled);
    }
}

public class TimerTests : GameTest
{
    // An unscaled Timer rings after one real second in half-speed slow motion.
    [Fact]
    public void UnscaledTimerRingsAfterOneRealSecondInSlowMotion()
    {
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            fsm = new GameObject("Timer").AddComponent<PlayMakerFSM>();
            var timer = fsm.Fsm.AddState("Wait").AddAction<Timer>();
            timer.time = 1f;
            timer.unscaledTime = true;
            timer.finishEvent = FsmEvent.GetFsmEvent("RING");
            fsm.Fsm.GetState("Wait").AddTransition("RING", "Rang");
            fsm.Fsm.AddState("Rang");
        });
        Time.timeScale = 0.5f;

        Engine.RunFrames(57);
        Assert.Equal("Wait", fsm.ActiveStateName);
        Engine.RunFrames(6);
        Assert.Equal("Rang", fsm.ActiveStateName);
    }

    // FloatAddOvertime with clamping on holds a value stepped from just below the maximum at the maximum.
    [Fact]
    public void FloatAddOvertimeClampsAStepPastTheMaximum()
    {
        FloatAddOvertime add = null;
        Engine.Build(() =>
        {
            var fsm = new GameObject("Gauge").AddComponent<PlayMakerFSM>();
            add = fsm.Fsm.AddState("Fill").AddAction<FloatAddOvertime>();
            add.value = 9.5f;
            add.increase = 1f;
            add.interval = 0.1f;
            add.startDelay = 0f;
            add.clampValue = true;
            add.clampMin = 0f;
            add.clampMax = 10f;
        });

        Engine.RunFrames(30);

        Assert.Equal(10f, add.value.Value);
    }
}

public class FsmChangeActionsTests : CombatTest
{
    // J23: FsmChangeActionsCtrl runs its reactions actions on the character when a hit makes Reactions current and reverts them on the way back.
    [Fact]
    public void AHitDisablesTheHitCollidersUntilTheActionsFsmIsBack()
    {
        GameObject rhino = null, sheep = null;
        Engine.Build(() =>
        {
            rhino = Character("Rhino", PlayerController.Character.Rhino, 0f);
            sheep = Character("Sheep", PlayerController.Character.SheepNew, 1f);
            sheep.AddComponent<FsmChangeActionsCtrl>().onReactionsFsm = new ZalveLor.CustomAction.PlayerControllerAction[]
            {
                ScriptableObject.CreateInstance<ZalveLor.CustomAction.ADisableHitColliders>()
            };
            Attack(rhino, 30f);
            Reactions(sheep);
            Fsm(sheep, "Reactions").Fsm.GetState("Hurt").AddTransition("RECOVER", "Recover");
            Fsm(sheep, "Reactions").Fsm.AddState("Recover").AddAction<GoToActionsFSM>();
        });
        Engine.RunFrames(2);
        var body = sheep.GetComponentInChildren<HitCollider>().GetComponent<Collider>();

        Fsm(rhino, "ActionTree").SendEvent("ATTACK");
        Engine.RunFrames(3);
        Assert.Equal("Hurt", State(sheep, "Reactions"));
        Assert.False(body.enabled);
        Assert.False(Player(sheep).hittable);

        Fsm(sheep, "Reactions").SendEvent("RECOVER");
        Engine.RunFrames(1);
        Assert.Same(Player(sheep).actionsFsm, Player(sheep).FsmCtrl.CurrFsm);
        Assert.True(body.enabled);
    }
}

public class WavesTests : WorldTest
{
    /// <summary>An inactive enemy prefab built like the start's characters (PlayerController, FsmCtrl, Reactions and ActionTree FSMs).</summary>
    static GameObject EnemyPrefab()
    {
        var prefab = Scenes.Character("Junkie", PlayerController.Character.SheepNew, new Vector3(0f, -50f, 0f));
        Scenes.ActionTree(prefab);
        var hurtbox = Child(prefab, "Hurtbox");
        hurtbox.AddComponent<BoxCollider>().isTrigger = true;
        hurtbox.AddComponent<HitCollider>();
        prefab.SetActive(false);
        return prefab;
    }

    /// <summary>An arena with one wave of the one element, and nothing to trigger, open or save; call inside the scene build.</summary>
    static SpawnWavesManager Arena(SpawnWavesManager.SpawnWaveElement element)
    {
        var waves = new GameObject("Arena").AddComponent<SpawnWavesManager>();
        waves.safetyDeathTriggers = new GameObject[0];
        waves.saveIdentifiersEnd = new ZalveLor.SaveGame.SaveGameIdentifier[0];
        waves.waves = new[]
        {
            new SpawnWavesManager.SpawnWave
            {
                spawnElements = new[] { element },
                startTriggerProps = new SpawnWavesManager.PropTrigger[0], endTriggerProps = new SpawnWavesManager.PropTrigger[0],
                startTriggerGates = new SpawnWavesManager.GateStateTrigger[0], endTriggerGates = new SpawnWavesManager.GateStateTrigger[0],
                activateObjectsStart = new GameObject[0], activateObjectsEnd = new GameObject[0],
                disableObjectsStart = new GameObject[0], disableObjectsEnd = new GameObject[0],
            }
        };
        return waves;
    }

    // J24: an arena with no start sensor makes its pools and spawns its enemy from the wave's pool at a spawn point; the win-condition enemy's death ends the waves and removes it.
    [Fact]
    public void WaveSpawnsItsPooledEnemyAndEndsWhenItDies()
    {
        SpawnWavesManager waves = null;
        BootWith(() =>
        {
            var spawnPoint = new GameObject("WaveSpawn");
            spawnPoint.transform.position = new Vector3(20f, 0f, 3f);
            waves = Arena(new SpawnWavesManager.SpawnWaveElement
            {
                prefab = EnemyPrefab(), quantity = 1, availableSpawnPoints = new[] { spawnPoint.transform }, startEvent = "",
                deathIsWinCondition = true, destroyIfWinCondition = true, destroyIfWinConditionDelay = 0.1f,
            });
        });
        var ended = false;
        waves.WavesEnded += (s, e) => ended = true;
        Engine.RunFrames(3);

        var enemy = Assert.Single(waves.CurrentPlayers);
        Assert.Equal("Arena_0", enemy.transform.parent.name);
        Assert.True(enemy.gameObject.activeInHierarchy);
        Assert.Equal(20f, enemy.transform.position.x, 1);
        Assert.Equal(3f, enemy.transform.position.z, 1);
        Assert.Same(enemy.actionsFsm, enemy.FsmCtrl.CurrFsm);

        enemy.life = 0f;
        Engine.RunFrames(30);
        Assert.True(ended);
        Assert.True(enemy == null);
    }

    // J24: a state win condition with the destroy option ends the wave even while another enemy of that wave still lives.
    [Fact]
    public void StateWinConditionEndsTheWaveWithAnotherEnemyAlive()
    {
        SpawnWavesManager waves = null;
        BootWith(() =>
        {
            var prefab = EnemyPrefab();
            var spawn = new[] { new GameObject("WaveSpawn").transform };
            waves = Arena(new SpawnWavesManager.SpawnWaveElement
            {
                prefab = prefab, quantity = 1, availableSpawnPoints = spawn, startEvent = "",
                fsmStateIsWinCondition = "Punch", destroyIfStateCondition = true,
            });
            waves.waves[0].spawnElements = new[] { waves.waves[0].spawnElements[0],
                new SpawnWavesManager.SpawnWaveElement { prefab = prefab, quantity = 1, availableSpawnPoints = spawn, startEvent = "" } };
        });
        var ended = false;
        waves.WavesEnded += (s, e) => ended = true;
        Engine.RunFrames(3);
        Assert.Equal(2, waves.CurrentPlayers.Count);

        foreach (var enemy in waves.CurrentPlayers.ToArray())
            enemy.actionsFsm.SendEvent("PUNCH");
        Engine.RunFrames(3);
        Assert.True(ended);
    }

    // J24: once the watched enemy reaches the win-condition state the watch ends; its later state changes leave the manager alone.
    [Fact]
    public void EndedStateWatchIgnoresTheEnemysLaterStates()
    {
        SpawnWavesManager waves = null;
        BootWith(() =>
        {
            var prefab = EnemyPrefab();
            prefab.AddComponent<VirtualInputController>();
            waves = Arena(new SpawnWavesManager.SpawnWaveElement
            {
                prefab = prefab, quantity = 1, availableSpawnPoints = new[] { new GameObject("WaveSpawn").transform },
                startEvent = "", fsmStateIsWinCondition = "Punch",
            });
        });
        Engine.RunFrames(3);
        var enemy = Assert.Single(waves.CurrentPlayers);
        var errors = new System.Collections.Generic.List<string>();
        Application.RegisterLogCallback((message, stack, type) => { if (type == LogType.Error) errors.Add(message); });
        try
        {
            enemy.actionsFsm.SendEvent("PUNCH");
            Engine.Frame();
            enemy.actionsFsm.SendEvent("PUNCH_END");
            Engine.RunFrames(3);
        }
        finally
        {
            Application.RegisterLogCallback(null);
        }
        Assert.Equal("Idle", enemy.actionsFsm.ActiveStateName);
        Assert.Empty(errors);
    }

    // J24: in a level WorldManager does not preload, the player passing the arena's preload sensor makes its pools; a Slime
    // entering the start sensor then starts the wave, which spawns its enemy from them.
    [Fact]
    public void ThePreloadSensorMakesThePoolsTheStartedWaveSpawnsFrom()
    {
        SpawnWavesManager waves = null;
        BootWith(() =>
        {
            var preload = Pickup("PreloadSensor", 0f);
            preload.GetComponent<SphereCollider>().radius = 8f;
            waves = Arena(new SpawnWavesManager.SpawnWaveElement
            {
                prefab = EnemyPrefab(), quantity = 1, availableSpawnPoints = new[] { new GameObject("WaveSpawn").transform }, startEvent = "",
            });
            waves.preloadElementsSensor = preload.GetComponent<PlayerSensor>();
            waves.startWaveSensor = Pickup("StartSensor", 40f).GetComponent<PlayerSensor>();
        });
        Engine.RunFrames(3);
        Assert.Empty(waves.CurrentPlayers);

        Engine.Build(() => Scenes.Character("Slime", PlayerController.Character.Slime, new Vector3(40f, 0f, 0f)));
        Engine.RunFrames(5);

        Assert.Equal("Arena_0", Assert.Single(waves.CurrentPlayers).transform.parent.name);
    }

    // J24: a wave's enemy handed to a slime spawner waits hidden in it; the spawner's open animation reveals it at the spawn point.
    [Fact]
    public void SlimeSpawnerRevealsTheWaveEnemyItWasHanded()
    {
        SpawnWavesManager waves = null;
        SlimeSpawnerCtrl spawner = null;
        BootWith(() =>
        {
            var go = new GameObject("Spawner");
            go.AddComponent<Animator>();
            spawner = go.AddComponent<SlimeSpawnerCtrl>();
            spawner.spawnParticles = Child(go, "Particles");
            spawner.spawnPoint = Child(go, "Exit").transform;
            spawner.spawnPoint.position = new Vector3(15f, 0f, 2f);
            waves = Arena(new SpawnWavesManager.SpawnWaveElement
            {
                prefab = EnemyPrefab(), quantity = 1, useSpawners = true, availableSpawners = new[] { spawner }, startEvent = "",
            });
        });
        Engine.RunFrames(3);
        var enemy = Assert.Single(waves.CurrentPlayers);
        Assert.False(enemy.gameObject.activeSelf);

        spawner.SpawnSavedPrefab();

        Assert.True(enemy.gameObject.activeSelf);
        Assert.Equal(15f, enemy.transform.position.x, 1);
        Assert.Equal(2f, enemy.transform.position.z, 1);
    }

    // J24/J38: the fight message shown at a wave start plays its sound once, also after the message object was turned off and on.
    [Fact]
    public void FightMessagePlaysOnceAtTheWaveStartAfterBeingReenabled()
    {
        SpawnWavesManager waves = null;
        GameObject message = null;
        BootWith(() =>
        {
            var spawnPoint = new GameObject("WaveSpawn");
            spawnPoint.transform.position = new Vector3(20f, 0f, 3f);
            waves = Arena(new SpawnWavesManager.SpawnWaveElement
            {
                prefab = EnemyPrefab(), quantity = 1, availableSpawnPoints = new[] { spawnPoint.transform }, startEvent = "",
            });
            waves.startWaveSensor = Pickup("ArenaEntry", 60f).GetComponent<PlayerSensor>();
            waves.PreloadAllWaves(0f, 0);

            message = new GameObject("FightMessage");
            message.AddComponent<Animator>();
            var fight = message.AddComponent<FightMessageCtrl>();
            fight.showMessageSound = "pickup";
            fight.additionalSounds = new string[0];
        });
        message.SetActive(false);
        message.SetActive(true);

        waves.Begin();
        Engine.RunFrames(3);

        Assert.Single(Array.FindAll(UnityEngine.Object.FindObjectsOfType<AudioSourceController>(), c => c.Source.isPlaying));
    }

    // J24: src's PoolManager hands a released instance back on the next spawn from the same pool instead of making a new one.
    [Fact]
    public void PoolManagerReusesAReleasedInstance()
    {
        GameObject prefab = null;
        BootWith(() =>
        {
            prefab = new GameObject("Spark");
            prefab.SetActive(false);
        });

        var first = PoolManager.instantiate(prefab, true, "Everything");
        Assert.True(first.activeSelf);
        PoolManager.release(first, "Everything");
        Assert.False(first.activeSelf);

        Assert.Same(first, PoolManager.instantiate(prefab, true, "Everything"));
    }
}

public class ShopTests : WorldTest
{
    static T UiChild<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>The shop screen: event system, fader, shop data for "Station" offering two full bottles, and one item costing 3 coins.</summary>
    static void ShopScreen()
    {
        var eventSystem = new GameObject("EventSystem");
        eventSystem.AddComponent<UnityEngine.EventSystems.EventSystem>();
        eventSystem.AddComponent<Rewired.Integration.UnityUI.RewiredStandaloneInputModule>();

        var fader = new GameObject("Fader");
        var faderCtrl = fader.AddComponent<Fader>();
        faderCtrl.CanvasGroup = fader.AddComponent<CanvasGroup>();
        faderCtrl.overlay = UiChild<UnityEngine.UI.Image>(fader, "Overlay");
        var loading = Child(fader, "Loading").AddComponent<AnimatedImageCtrl>();
        loading.targetImage = UiChild<UnityEngine.UI.Image>(fader, "LoadingImage");
        loading.spriteSequence = ScriptableObject.CreateInstance<SpriteSequence>();
        loading.spriteSequence.frames = new Sprite[0];
        faderCtrl.animatedLoadingImage = loading;

        var data = new GameObject("ShopData").AddComponent<ShopDataManager>();
        data.nextShopName = "Station";
        data.nextShopAvailableItems = new[] { new ShopDataManager.ShopItemData { type = ShopItemType.FullBottle, availability = 2 } };

        var shop = new GameObject("Shop");
        shop.AddComponent<ShopCtrl>();
        var itemObject = Child(shop, "Bottle");
        itemObject.AddComponent<UnityEngine.UI.Button>();
        itemObject.AddComponent<AudioSource>();
        var item = itemObject.AddComponent<ShopItemCtrl>();
        item.type = new ShopDataManager.ShopItemData { type = ShopItemType.FullBottle };
        item.cost = 3;
        item.onPurchaseAction = ScriptableObject.CreateInstance<BottlePurchaseAction>();
        item.costText = UiChild<TMPro.TextMeshProUGUI>(itemObject, "Cost");
        item.descriptionText = UiChild<TMPro.TextMeshProUGUI>(itemObject, "Description");
        item.numberText = UiChild<TMPro.TextMeshProUGUI>(itemObject, "Number");
        item.largePictureImage = UiChild<UnityEngine.UI.Image>(itemObject, "Picture");
        item.selectionFrameImage = UiChild<UnityEngine.UI.Image>(itemObject, "Frame");
        item.infinityImage = UiChild<UnityEngine.UI.Image>(itemObject, "Infinity");

        Child(GameObject.Find("Rhino"), "Heal").AddComponent<HealCtrl>();
    }

    // J20: buying a bottle in the shop spends its cost, gives a full bottle and lowers the stock; without enough coins the item locks.
    [Fact]
    public void BuyingABottleSpendsCoinsAndStockUntilUnaffordable()
    {
        BootWith(ShopScreen);
        var item = GameObject.Find("Bottle").GetComponent<ShopItemCtrl>();
        var button = item.GetComponent<UnityEngine.UI.Button>();
        Rhino.AddCoins(5);
        item.GetComponentInParent<ShopCtrl>().CheckItemsPurchaseable();
        Assert.True(button.interactable);

        button.onClick.Invoke();

        Assert.Equal(2, Rhino.Coins);
        Assert.Equal(1, Rhino.HealCtrl.FullBottles);
        Assert.Equal(1, item.availableStocks);
        Assert.False(button.interactable);
    }

    // r5 ShopCtrl: the shop opens with its first offered item selected, not a listed item this shop doesn't offer.
    [Fact]
    public void TheShopOpensOnItsFirstOfferedItem()
    {
        BootWith(() =>
        {
            ShopScreen();
            var shells = Child(GameObject.Find("Shop"), "Shells");
            shells.transform.SetAsFirstSibling();
            shells.AddComponent<UnityEngine.UI.Button>();
            var item = shells.AddComponent<ShopItemCtrl>();
            item.type = new ShopDataManager.ShopItemData { type = ShopItemType.ShotgunShell };
            item.selectionFrameImage = UiChild<UnityEngine.UI.Image>(shells, "Frame");
        });
        var bottle = GameObject.Find("Bottle").GetComponent<ShopItemCtrl>();

        Assert.Same(bottle.gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
        Assert.True(bottle.selectionFrameImage.gameObject.activeSelf);
    }
}
