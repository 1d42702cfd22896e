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

    /// <summary>Audio (pooled sound effects), pickup sounds, collectables save and the weapons list.</summary>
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
        var audio = managers.AddComponent<AudioManager>();
        audio.sfxPrefab = sfxPrefab;
        audio.musicPrefab = sfxPrefab;
        managers.AddComponent<SoundFXManager>().references = new[]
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
    // J18: a magazine on the ground loads the shotgun; once unlocked, Gadget fires the ActionTree's shoot event.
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
            shotgun.bulletsAvailable = 1;

            var idle = ActionTree(rhino).Fsm.GetState("Idle");
            var listener = idle.AddAction<ShootListener>();
            listener.targetWeapon = WeaponsManager.WeaponType.Shotgun;
            listener.shootEvent = FsmEvent.GetFsmEvent("SHOOT");
            listener.denyIfFatalityWeapon = false;
            idle.AddTransition("SHOOT", "Shoot");
            ActionTree(rhino).Fsm.AddState("Shoot");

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
        Assert.Equal("Shoot", actions.ActiveStateName);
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
        var heal = Child(GameObject.Find("Rhino"), "Heal").AddComponent<HealCtrl>();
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

    // J19: walking over a wine bottle and a coin collects them (the coin count is saved); Heal drinks the bottle.
    [Fact]
    public void BottleAndCoinArePickedUpAndHealDrinksTheBottle()
    {
        BootWith(() =>
        {
            var rhino = GameObject.Find("Rhino");
            var heal = Child(rhino, "Heal").AddComponent<HealCtrl>();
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

    // J22: engaged, the AI's constant direction drives the sheep's virtual input, so its ActionTree walks it left; disengaged it idles.
    [Fact]
    public void EngagedEnemySteersThroughVirtualInputAndIdlesWhenDisengaged()
    {
        Boot();
        var sheep = Sheep;
        PutRhinoAt(9f);
        Engine.RunFrames(20);
        Assert.Equal("Walk", ActionTree(sheep.gameObject).ActiveStateName);
        Assert.True(sheep.transform.position.x < 11.5f);

        PutRhinoAt(-30f);
        Assert.Equal("Idle", ActionTree(sheep.gameObject).ActiveStateName);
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

    static SpawnWavesManager.SpawnWave Wave(params SpawnWavesManager.SpawnWaveElement[] elements)
    {
        return new SpawnWavesManager.SpawnWave
        {
            spawnElements = elements,
            startTriggerProps = new SpawnWavesManager.PropTrigger[0], endTriggerProps = new SpawnWavesManager.PropTrigger[0],
            startTriggerGates = new SpawnWavesManager.GateStateTrigger[0], endTriggerGates = new SpawnWavesManager.GateStateTrigger[0],
            activateObjectsStart = new GameObject[0], activateObjectsEnd = new GameObject[0],
            disableObjectsStart = new GameObject[0], disableObjectsEnd = new GameObject[0],
        };
    }

    // J24: the waves manager spawns its enemy from the wave's pool at a spawn point; the win-condition enemy's death ends the waves and removes it.
    [Fact]
    public void WaveSpawnsItsPooledEnemyAndEndsWhenItDies()
    {
        SpawnWavesManager waves = null;
        BootWith(() =>
        {
            var spawnPoint = new GameObject("WaveSpawn");
            spawnPoint.transform.position = new Vector3(20f, 0f, 3f);
            waves = new GameObject("Arena").AddComponent<SpawnWavesManager>();
            waves.safetyDeathTriggers = new GameObject[0];
            waves.saveIdentifiersEnd = new ZalveLor.SaveGame.SaveGameIdentifier[0];
            waves.waves = new[]
            {
                Wave(new SpawnWavesManager.SpawnWaveElement
                {
                    prefab = EnemyPrefab(), quantity = 1, availableSpawnPoints = new[] { spawnPoint.transform }, startEvent = "",
                    deathIsWinCondition = true, destroyIfWinCondition = true, destroyIfWinConditionDelay = 0.1f,
                })
            };
            waves.PreloadAllWaves(0f, 0);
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
}
