/*
 * Game behaviour is checked by building small scenes in code, running frames and asserting on
 * players, scenes, saves and settings. CoreTest gives the shared pieces: Ui for the objects kept
 * across loads, AddLevel and AddLoadingScene to register scene builders by name, LevelAsset for
 * in-memory Level assets, and Enter to load a level and let it settle. The usual order is Ui, then
 * the scene registrations, then Enter, since a registered builder only runs when its scene is
 * loaded. State passes between steps through SaveGameManager ids, PlayerPrefs and the managers'
 * static instances, which is how a save made before Enter shapes the level that starts.
 */
using System.Collections.Generic;
using DefaultNamespace;
using HutongGames.PlayMaker;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;
using ZalveLor;
using ZalveLor.Localization;
using ZalveLor.NewZalveLor.Scripts.Controllers;
using ZalveLor.SaveGame;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>Small levels and the loading scene, built from src/'s classes, shared by the Core tests.</summary>
public abstract class CoreTest : GameTest
{
    /// <summary>
    /// The same name is given to WorldManager.loadSceneName in AddLevel and to the scene
    /// AddLoadingScene registers, so a level change or a respawn only works when both exist. Tests
    /// also look for it in the per-frame list of active scene names.
    /// </summary>
    protected const string Loading = "LevelLoading_Game";

    /// <summary>What the game keeps across scene loads: the localization manager and the screen fader.</summary>
    protected static void Ui()
    {
        // The fader and LocalizationManager share one object marked DontDestroyOnLoad, so both
        // outlive the LoadScene in Enter. The Boot test later asserts that a LocalizationManager
        // still exists after a trip through the loading scene.
        Engine.Build(() =>
        {
            var ui = Scenes.Fader().gameObject;
            Object.DontDestroyOnLoad(ui);
            ui.AddComponent<LocalizationManager>();
        });
    }

    /// <summary>Registers a level: ground, spawn points (id, x, facing right), Rhino at x 0 and the level's managers.</summary>
    protected static void AddLevel(string name, params (string id, float x, bool right)[] spawnPoints)
    {
        // Passing null for first is allowed, because the builder calls it with ?. and simply skips
        // it.
        AddLevel(name, null, spawnPoints);
    }

    /// <summary>The same level with first(), the level's own objects, built before everything else, so their Start runs first.</summary>
    protected static void AddLevel(string name, System.Action first, params (string id, float x, bool right)[] spawnPoints)
    {
        // The lambda is stored under the name and runs when that scene loads, not now, so first
        // and spawnPoints are read at load time. In the TrainCrash test, the level variable is
        // only set once Enter has loaded the scene.
        SceneManager.AddScene(name, () =>
        {
            // Running first before the ground and the managers creates its objects earlier. The
            // TrainCrash test relies on this to have its data manager start before
            // GlobalDataManager.
            first?.Invoke();
            Scenes.InputAndGround();

            var level = new GameObject("Level");
            // SpawnPointsCtrl sits on the parent, and every spawn point becomes one of its
            // children.
            level.AddComponent<SpawnPointsCtrl>();
            foreach (var sp in spawnPoints)
            {
                var go = new GameObject("SP_" + sp.id);
                go.transform.SetParent(level.transform);
                go.transform.position = new Vector3(sp.x, 0f, 0f);
                // The trigger sphere lets a spawn point also act as a checkpoint: in the first
                // test, moving Rhino to x -20 makes CheckpointsManager report "Bridge" as
                // LastCheckpoint.
                go.AddComponent<SphereCollider>().isTrigger = true;
                var point = go.AddComponent<SpawnPointCtrl>();
                point.id = sp.id;
                // The facing is applied on spawn and on respawn. The Bridge point, created with
                // right = false, is why the respawn test expects facingRight to be false.
                point.playerFacingRightOnSpawn = sp.right;
            }

            // Rhino is created at x 0, and the level start moves it to the chosen spawn point.
            // With ("Default", 5f, true), Rhino ends at x 5 after Enter.
            var rhino = new GameObject("Rhino");
            rhino.AddComponent<Rigidbody>();
            rhino.AddComponent<CapsuleCollider>();
            var player = rhino.AddComponent<PlayerController>();
            player.character = PlayerController.Character.Rhino;
            // A maxLife of 1000 is the value a fresh respawned Rhino is checked against. The save
            // test restores 300 from the save, which is below this cap.
            player.maxLife = 1000f;
            rhino.AddComponent<InputController>().inputSource = InputManager.InputSource.Player1;
            rhino.AddComponent<PlayableCharacterCtrl>().id = 0;
            rhino.AddComponent<HealCtrl>();

            var mixer = new AudioMixer();
            var managers = new GameObject("MainManagers");
            // Routing scene loads through Loading is what sends respawns and portal trips via the
            // loading scene.
            managers.AddComponent<WorldManager>().loadSceneName = Loading;
            var players = managers.AddComponent<PlayersManager>();
            // A respawn waits half a second, and the tests run 240 frames after a death to cover
            // it along with the loading scene.
            players.respawnTime = 0.5f;
            managers.AddComponent<CheckpointsManager>();
            managers.AddComponent<GlobalDataManager>();
            managers.AddComponent<SlowMotionManager>();
            managers.AddComponent<PostProcessingManager>().disableGlobally = true;
            managers.AddComponent<AudioManager>().mixer = mixer;
            managers.AddComponent<AudioSource>();
            // The soundtrack list is an empty array rather than null, so the level simply has no
            // tracks.
            managers.AddComponent<SoundtrackManager>().soundtracks = new SoundtrackManager.Soundtrack[0];
        });
    }

    /// <summary>The loading scene: it resets the pitch and moves on by itself to the level the WorldManager saved as next.</summary>
    protected static void AddLoadingScene()
    {
        SceneManager.AddScene(Loading, () =>
        {
            var go = new GameObject("Loading");
            // The loading manager gets its own new mixer, separate from the level's, for the pitch
            // reset.
            go.AddComponent<ZalveLor.Levels.LevelLoadingSceneManager>().mixer = new AudioMixer();
            var transition = go.AddComponent<TransitionSceneManager>();
            transition.autoTransition = true;
            // The next level is read from G_Next_Level_Preload when the loading scene is built.
            // This picks up whatever the WorldManager saved just before it switched scenes, so one
            // registered loading scene can serve every level.
            transition.nextLevel = LevelAsset(SaveGameManager.LoadIdentifier(SaveGameIdentifier.G_Next_Level_Preload, ""));
        });
    }

    /// <summary>
    /// The Level is built in memory as a ScriptableObject, with its display name equal to the scene
    /// name and no localized names. Portals and transitions only need the scene name from it.
    /// </summary>
    protected static Level LevelAsset(string sceneName)
    {
        var level = ScriptableObject.CreateInstance<Level>();
        level.sceneName = sceneName;
        level.displayName = sceneName;
        level.localizedDisplayNames = new LocalizedString[0];
        return level;
    }

    /// <summary>Loads a level as the game does after the title, so WorldManager's start-of-level fade runs.</summary>
    protected static void Enter(string level)
    {
        // With this flag set, the level starts the way it does after the title. The 60 frames that
        // follow give the start-of-level fade and every Start time to finish before any position
        // or value is read.
        SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Already_Played_Game, true);
        SceneManager.LoadScene(level);
        Engine.RunFrames(60);
    }

    protected static PlayerController Rhino
    {
        // Rhino is read again from PlayersManager on every access, so after a respawn or a reload
        // it returns the new player object, not a stale one. The Boot test checks this with
        // NotSame.
        get { return PlayersManager.Instance.MainPlayer; }
    }
}

/// <summary>J2: the player is placed at the spawn point and, after death, back at the last checkpoint.</summary>
public class SpawnAndCheckpointTests : CoreTest
{
    [Fact]
    public void PlayerDyingAfterTouchingACheckpointRespawnsThere()
    {
        Ui();
        AddLoadingScene();
        AddLevel("Yard_Game", ("Default", 5f, true), ("Bridge", -20f, false));
        Enter("Yard_Game");
        Assert.Equal(5f, Rhino.transform.position.x, 3);

        // Stepping onto the Bridge trigger at x -20 records it as the last checkpoint; five frames
        // are enough for the trigger to register.
        Rhino.SetPosition(new Vector3(-20f, 0f, 0f));
        Engine.RunFrames(5);
        Assert.Equal("Bridge", CheckpointsManager.Instance.LastCheckpoint.id);
        // Moving to x 30 before dying means that a final x of -20 can only come from the respawn
        // and not from Rhino staying where it was.
        Rhino.SetPosition(new Vector3(30f, 0f, 0f));
        Rhino.Die();
        Engine.RunFrames(240);

        // The respawn reloads the same level rather than moving to another one, and it places
        // Rhino at Bridge's x of -20, facing left.
        Assert.Equal("Yard_Game", SceneManager.GetActiveScene().name);
        Assert.Equal(-20f, Rhino.transform.position.x, 3);
        Assert.False(Rhino.facingRight);
    }

    // In the start's first level, a killed Rhino goes through the loading scene and is back at the spawn point;
    // the boot managers are still there.
    [Fact]
    public void RhinoKilledInTheStartsLevelIsBackAtTheSpawnPointAfterTheLoadingScene()
    {
        Boot();
        // A reference to the old player is kept so that, after the reload, it can be shown to be a
        // different object from the new Rhino.
        var dead = Rhino;
        dead.SetPosition(new Vector3(0f, 0f, 0f));
        Engine.RunFrames(5);
        // Life is set to zero directly instead of calling Die, so this path depends on the game
        // reacting to the life value itself.
        dead.life = 0f;

        var scenes = new List<string>();
        // The active scene name is recorded each frame because the loading scene is active only
        // for a short time; a single check at the end would miss it.
        for (int i = 0; i < 300; i++)
        {
            Engine.Frame();
            scenes.Add(SceneManager.GetActiveScene().name);
        }

        Assert.Contains(Loading, scenes);
        Assert.Equal(Scenes.FirstLevel, SceneManager.GetActiveScene().name);
        Assert.NotSame(dead, Rhino);
        Assert.Equal(5f, Rhino.transform.position.x, 3);
        // The new Rhino starts with full life, matching the maxLife of 1000.
        Assert.Equal(1000f, Rhino.life);
        Assert.NotNull(Object.FindObjectOfType<LocalizationManager>());
    }

    [Fact]
    public void WithNoNextSpawnPointTheLevelStartsAtTheLastCheckpoint()
    {
        // No loading scene is registered here, because Enter loads the level directly.
        Ui();
        AddLevel("Yard_Game", ("Default", 5f, true), ("Bridge", -20f, false));
        SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Next_SpawnPoint, "");
        // The saved checkpoint name is " bridge", with a leading space and a lowercase b. The test
        // still expects x -20, so the name is matched to the "Bridge" point despite the space and
        // the case difference.
        SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Last_Checkpoint_Name, " bridge");

        Enter("Yard_Game");

        Assert.Equal(-20f, Rhino.transform.position.x, 3);
    }
}

/// <summary>J2: a split-personality second player leaves the game when its time is up, so the game counts one player again.</summary>
public class SecondPlayerTests : GameTest
{
    [Fact]
    public void AfterSplitPersonalityEndsTheGameIsSinglePlayerAgain()
    {
        Boot();
        var players = PlayersManager.Instance;
        Transform listener = null;
        Engine.Build(() =>
        {
            // The clone is built inactive, so it serves as the template for the second player
            // rather than as a live player in the scene.
            var clone = Scenes.Character("MetalRhino", PlayerController.Character.Rhino, Vector3.zero);
            Scenes.ActionTree(clone);
            clone.AddComponent<InputController>();
            clone.AddComponent<PlayableCharacterCtrl>();
            var hurtbox = new GameObject("Hurtbox");
            hurtbox.transform.SetParent(clone.transform, false);
            hurtbox.AddComponent<BoxCollider>().isTrigger = true;
            // The hurtbox is a trigger child carrying a HitCollider, giving the spawned second
            // player a collider that can be hit.
            hurtbox.AddComponent<HitCollider>();
            clone.SetActive(false);
            new GameObject("Everything").AddComponent<PathologicalGames.SpawnPool>();
            players.otherPlayerPrefab = clone;
            // A 0.5 s duration ends well within the 60 frames run after the spawn, so by then the
            // count has dropped back to 1.
            players.splitPersonalityDuration = 0.5f;
            // The listener's transform is kept to show that, once the second player is gone, the
            // audio listener follows the main player. After moving that player to x 7, one frame
            // later the listener is also at x 7.
            listener = new GameObject("Listener").AddComponent<AudioListenerCtrl>().transform;
        });

        players.StartSplitPersonality();
        Engine.RunFrames(2);
        // Two frames are enough for the split to spawn the clone, and GetPlayersInGame counts both
        // players.
        Assert.Equal(2, players.GetPlayersInGame());

        Engine.RunFrames(60);
        Assert.Equal(1, players.GetPlayersInGame());
        players.MainPlayer.SetPosition(new Vector3(7f, 0f, 0f));
        Engine.RunFrames(1);
        Assert.Equal(7f, listener.position.x, 3);
    }
}

/// <summary>J3: a portal takes the player through the loading scene to the next level's spawn point, with coins kept.</summary>
public class LevelChangeTests : CoreTest
{
    [Fact]
    public void PortalLoadsTheNextLevelThroughTheLoadingScene()
    {
        Ui();
        AddLoadingScene();
        AddLevel("Yard_Game", ("Default", 0f, true));
        AddLevel("Station_Game", ("Default", 0f, true), ("Gate", 40f, false));
        Enter("Yard_Game");
        // The 12 coins are set in Yard_Game and must still be there in Station_Game, which shows
        // they survive the trip through the loading scene.
        Rhino.Coins = 12;
        Engine.Build(() =>
        {
            var portal = new GameObject("Portal");
            portal.transform.position = new Vector3(10f, 0f, 0f);
            portal.AddComponent<SphereCollider>().isTrigger = true;
            var ctrl = portal.AddComponent<LevelPortalCtrl>();
            ctrl.level = LevelAsset("Station_Game");
            ctrl.spawnPointId = "Gate";
            // Gate is the target spawn point, created at x 40 facing left in Station_Game, and
            // async makes the portal preload the level.
            ctrl.async = true;
        });

        var scenes = new List<string>();
        // Moving Rhino onto the portal's trigger at x 10 is what starts the level change.
        Rhino.SetPosition(new Vector3(10f, 0f, 0f));
        for (int i = 0; i < 240; i++)
        {
            Engine.Frame();
            scenes.Add(SceneManager.GetActiveScene().name);
        }

        Assert.Contains(Loading, scenes);
        Assert.Equal("Station_Game", SceneManager.GetActiveScene().name);
        Assert.Equal(40f, Rhino.transform.position.x, 3);
        Assert.Equal(12, Rhino.Coins);
    }

    /// <summary>An async transition preloads its target with an additional scene, then switches to both.</summary>
    [Fact]
    public void AsyncTransitionPreloadsTheTargetAndAnAdditionalScene()
    {
        Ui();
        AddLevel("Yard_Game", ("Default", 0f, true));
        AddLevel("Station_Game", ("Default", 0f, true));
        SceneManager.AddScene("StationLights_Game", () => new GameObject("Lights"));
        Enter("Yard_Game");
        // OldMenu.SceneTransitions creates ZalveLor.SceneManager, which is a different class from
        // the Unity SceneManager alias used elsewhere in this file.
        Engine.Build(OldMenu.SceneTransitions);
        // Its object is kept across loads so the same instance can finish the transition after the
        // scene switches.
        Object.DontDestroyOnLoad(ZalveLor.SceneManager.instance.gameObject);

        // Station_Game is the target, and StationLights_Game is the additional scene loaded next
        // to it.
        ZalveLor.SceneManager.AsyncTransitionTo("Station_Game", "StationLights_Game");
        Engine.RunFrames(30);
        // ScenesPrealoaded, spelled as the code spells it, reports that the preload has finished.
        // Only after that does AsyncUnloadAndTransition return true.
        Assert.True(ZalveLor.SceneManager.instance.ScenesPrealoaded);

        Assert.True(ZalveLor.SceneManager.AsyncUnloadAndTransition());
        Engine.RunFrames(60);
        Assert.Equal("Station_Game", SceneManager.GetActiveScene().name);
        Assert.True(SceneManager.GetSceneByName("StationLights_Game").isLoaded);
    }

    /// <summary>A second async transition asked for while the first still preloads is refused; once preloaded, a new one starts.</summary>
    [Fact]
    public void AsyncTransitionIsRefusedWhileAnotherPreloads()
    {
        Ui();
        AddLevel("Yard_Game", ("Default", 0f, true));
        AddLevel("Station_Game", ("Default", 0f, true));
        Enter("Yard_Game");
        Engine.Build(OldMenu.SceneTransitions);
        Object.DontDestroyOnLoad(ZalveLor.SceneManager.instance.gameObject);

        // The first request returns a non-null result, while the one made right after it, during
        // the preload, returns null.
        Assert.NotNull(ZalveLor.SceneManager.AsyncTransitionTo("Station_Game"));
        Assert.Null(ZalveLor.SceneManager.AsyncTransitionTo("Yard_Game"));
        Engine.RunFrames(30);
        Assert.True(ZalveLor.SceneManager.AsyncUnloadAndTransition());
        Engine.RunFrames(60);
        Assert.Equal("Station_Game", SceneManager.GetActiveScene().name);
        // Once the earlier transition has finished, a new request is accepted again.
        Assert.NotNull(ZalveLor.SceneManager.AsyncTransitionTo("Yard_Game"));
    }

    /// <summary>Reload goes to the stored level scene with the stored game type's scene on top.</summary>
    [Fact]
    public void ReloadGoesToTheStoredLevelAndGameTypeScenes()
    {
        Ui();
        AddLevel("Yard_Game", ("Default", 0f, true));
        AddLevel("Station_Level", ("Default", 0f, true));
        SceneManager.AddScene("Station_Arena", () => new GameObject("Arena"));
        Enter("Yard_Game");
        Engine.Build(OldMenu.SceneTransitions);
        Object.DontDestroyOnLoad(ZalveLor.SceneManager.instance.gameObject);
        // From scene_name "Station" and game_type "Arena", the reload opens Station_Level as the
        // active scene and loads Station_Arena alongside it. That is why these two scenes are
        // registered above.
        PlayerPrefs.SetString("scene_name", "Station");
        PlayerPrefs.SetString("game_type", "Arena");

        new GameObject("Reload").AddComponent<ReloadGameAction>().ExecuteAction();
        Engine.RunFrames(60);
        Assert.Equal("Station_Level", SceneManager.GetActiveScene().name);
        Assert.True(SceneManager.GetSceneByName("Station_Arena").isLoaded);
    }
}

/// <summary>J4: save ids written, tested, read and cleared by the SaveGame* FSM actions; saved progress restored at level start.</summary>
public class SaveGameTests : CoreTest
{
    [Fact]
    public void SaveGameActionsSaveCheckLoadAndClearAnId()
    {
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            fsm = new GameObject("Save").AddComponent<PlayMakerFSM>();
            // Coins starts at 42, and this value travels through the save, exists, load and clear
            // chain.
            fsm.FsmVariables.GetFsmInt("coins").Value = 42;
            var save = fsm.Fsm.AddState("Save").AddAction<SaveGameSaveIdentifier>();
            save.id = SaveGameIdentifier.G_Rhino_Coins;
            save.value = new FsmVar { NamedVar = fsm.FsmVariables.GetFsmInt("coins") };
            fsm.Fsm.GetState("Save").AddTransition(FsmEvent.Finished.Name, "Exists");
            // Only YES leads on, to Load. On NO the FSM would stay in Exists, so reaching Clear
            // also proves the id was found.
            Exists(fsm, "Exists").AddTransition("YES", "Load");
            var load = fsm.Fsm.AddState("Load").AddAction<SaveGameLoadIdentifier>();
            load.id = SaveGameIdentifier.G_Rhino_Coins;
            // The load writes into the "loaded" variable, and 42 ending up there shows that the
            // saved value was read back.
            load.defaultValue = new FsmVar { NamedVar = fsm.FsmVariables.GetFsmInt("loaded") };
            fsm.Fsm.GetState("Load").AddTransition(FsmEvent.Finished.Name, "Clear");
            // Clearing the Default slot erases the coins id, which is why ExistsIdentifier ends up
            // false.
            fsm.Fsm.AddState("Clear").AddAction<SaveGameClearSlot>().slotName = "Default";
        });
        // Ten frames are enough for the whole chain to run from Save through to Clear.
        Engine.RunFrames(10);

        Assert.Equal(42, fsm.FsmVariables.GetFsmInt("loaded").Value);
        Assert.Equal("Clear", fsm.ActiveStateName);
        Assert.False(SaveGameManager.ExistsIdentifier(SaveGameIdentifier.G_Rhino_Coins));
    }

    /// <summary>Clearing a slot finishes its state, so the FINISHED transition after it is taken.</summary>
    [Fact]
    public void ClearingASlotFinishesTheState()
    {
        // A value is saved first so that the clear has something to remove.
        SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Coins, 42);
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            fsm = new GameObject("Save").AddComponent<PlayMakerFSM>();
            fsm.Fsm.AddState("Clear").AddAction<SaveGameClearSlot>().slotName = "Default";
            // Cleared is only reached if the clear action finishes its state, because FINISHED is
            // its only transition.
            fsm.Fsm.GetState("Clear").AddTransition(FsmEvent.Finished.Name, "Cleared");
            fsm.Fsm.AddState("Cleared");
        });
        Engine.RunFrames(2);

        Assert.False(SaveGameManager.ExistsIdentifier(SaveGameIdentifier.G_Rhino_Coins));
        Assert.Equal("Cleared", fsm.ActiveStateName);
    }

    [Fact]
    public void GlobalDataManagerRestoresSavedLifeAndCoins()
    {
        Ui();
        AddLevel("Yard_Game", ("Default", 0f, true));
        // The 7 coins and 300 HP are saved before Enter, so GlobalDataManager applies them when
        // the level starts.
        SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Coins, 7);
        SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Hp, 300f);

        Enter("Yard_Game");

        Assert.Equal(7, Rhino.Coins);
        Assert.Equal(300f, Rhino.life);
    }

    /// <summary>A saved transformation shows the villager and hides the tip, even when the level's data manager starts before the GlobalDataManager.</summary>
    [Fact]
    public void TrainCrashLevelFollowsTheSavedRhinoTransformation()
    {
        Ui();
        TrainCrashDataManager level = null;
        // The first callback places TrainCrashDataManager ahead of the level's managers, so it
        // starts before GlobalDataManager. The same saved result is still expected either way.
        AddLevel("TrainCrash_Game", () =>
        {
            level = new GameObject("LevelData").AddComponent<TrainCrashDataManager>();
            level.villagerCharacter = new GameObject("Villager");
            level.villagerDialogue = new GameObject("VillagerDialogue");
            level.questionMarkTip = new GameObject("Tip");
            level.endTrainCollider = new GameObject("EndTrainCollider");
            level.endTrainBlockCollider = new GameObject("EndTrainBlockCollider");
            var generator = new GameObject("SheepGenerator");
            // The sheep generator is inactive before PlayerGeneratorCtrl is added to it.
            generator.SetActive(false);
            level.endTrainSheepGenerator = generator.AddComponent<PlayerGeneratorCtrl>();
        }, ("Default", 0f, true));
        SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rhino_Transformed, true);

        Enter("TrainCrash_Game");

        Assert.True(level.villagerCharacter.activeSelf);
        Assert.True(level.villagerDialogue.activeSelf);
        Assert.False(level.questionMarkTip.activeSelf);
        Assert.False(level.endTrainCollider.activeSelf);
        // With the transformation saved, the end-of-train collider is off and the collider that
        // blocks the way is on.
        Assert.True(level.endTrainBlockCollider.activeSelf);
    }

    /// <summary>A saved bomb arena comes back done: its objects are off and its left and up gates open.</summary>
    [Fact]
    public void TrainStationRestoresACompletedBombArena()
    {
        // No level is loaded here: the data manager is built directly and reads the saved flag on
        // its own.
        SaveGameManager.SaveIdentifier(SaveGameIdentifier.TS_Arena_Bomb_Done, true);
        TrainStationDataManager level = null;
        Engine.Build(() =>
        {
            level = new GameObject("LevelData").AddComponent<TrainStationDataManager>();
            level.arenaBombDisable = new[] { new GameObject("BombArenaWalls") };
            level.bombaLeftGate = Gate("LeftGate");
            level.bombaUpGate = Gate("UpGate");
            level.enemiesGroup = new GameObject("Enemies");
            level.pointEnemiesBefore = new GameObject("EnemiesBefore").transform;
        });
        // Sixty frames leave time for both gates' 0.5 s openings to finish.
        Engine.RunFrames(60);

        Assert.False(level.arenaBombDisable[0].activeSelf);
        // A door at y 3 is at its open point, which Gate puts at y 3, while the closed point stays
        // at the origin.
        Assert.Equal(3f, level.bombaLeftGate.door.transform.position.y, 3);
        Assert.Equal(3f, level.bombaUpGate.door.transform.position.y, 3);
    }

    /// <summary>
    /// Each gate object gets an AudioSource. It starts Inactive, which means closed, so an opened
    /// door ending at y 3 can only come from the restore.
    /// </summary>
    static GateCtrl Gate(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<AudioSource>();
        var gate = go.AddComponent<GateCtrl>();
        gate.door = new GameObject(name + "Door");
        gate.closedPoint = new GameObject(name + "Closed").transform;
        gate.openPoint = new GameObject(name + "Open").transform;
        gate.openPoint.position = new Vector3(0f, 3f, 0f);
        gate.openDuration = 0.5f;
        gate.propEnabled = true;
        gate.initialPropState = GateCtrl.BinaryPropState.Inactive;
        return gate;
    }

    /// <summary>
    /// The exists check always tests the coins id and sends YES or NO; the states it leads to are
    /// wired by the caller.
    /// </summary>
    static FsmState Exists(PlayMakerFSM fsm, string name)
    {
        var state = fsm.Fsm.AddState(name);
        var exists = state.AddAction<SaveGameExistsIdentifier>();
        exists.identifier = SaveGameIdentifier.G_Rhino_Coins;
        exists.trueEvent = FsmEvent.GetFsmEvent("YES");
        exists.falseEvent = FsmEvent.GetFsmEvent("NO");
        return state;
    }
}

/// <summary>J5: the options page of the pause menu: sliders apply their choice, leaving the page saves, the next boot applies.</summary>
public class SettingsMenuTests : CoreTest
{
    /// <summary>A pause menu with a main page and an options page holding every settings slider, with DataManager and LocalizationManager.</summary>
    static SettingsMenuCtrl OptionsPage(AudioMixer mixer, out PauseMenuPageCtrl main)
    {
        // These are locals because the Build lambda cannot assign the out parameter main directly.
        // They are copied out once Build returns.
        PauseMenuPageCtrl mainPage = null;
        SettingsMenuCtrl settings = null;
        Engine.Build(() =>
        {
            var managers = new GameObject("Managers");
            managers.AddComponent<DataManager>();
            managers.AddComponent<LocalizationManager>();
            var events = new GameObject("EventSystem");
            events.AddComponent<EventSystem>();
            // The settings sliders need an EventSystem in the scene, here with the Rewired UI
            // input module.
            events.AddComponent<Rewired.Integration.UnityUI.RewiredStandaloneInputModule>();
            var pause = new GameObject("PauseMenu");
            pause.AddComponent<PlayableDirector>();
            var pauseCtrl = pause.AddComponent<PauseMenuCtrl>();
            mainPage = Page(pause, "Main");
            var options = Page(pause, "Options");
            settings = options.gameObject.AddComponent<SettingsMenuCtrl>();
            settings.mixer = mixer;
            settings.resolutionSlider = Slider(options, "1920x1080 @60HZ");
            settings.motionBlurSlider = Slider(options, "No", "Yes");
            settings.qualitySlider = Slider(options, QualitySettings.names);
            settings.languageSlider = Slider(options, "English", "Italian");
            // The three volume steps are "0", "5" and "10". The page first shows "5", and Next
            // moves it to "10", which sets the mixer's Master to 0 dB and saves masterVolume as
            // "10".
            settings.masterSlider = Slider(options, "0", "5", "10");
            settings.musicSlider = Slider(options, "0", "5", "10");
            settings.sfxSlider = Slider(options, "0", "5", "10");
            settings.retroFilterSlider = Slider(options, "No", "Yes");
            // Each Page value is paired with its page controller, so TransitionToOptions and
            // TransitionToMain can find the page to show.
            pauseCtrl.Pages = new List<PauseMenuCtrl.PageConfig>
            {
                new PauseMenuCtrl.PageConfig { page = PauseMenuCtrl.Page.Main, pageCtrl = mainPage },
                new PauseMenuCtrl.PageConfig { page = PauseMenuCtrl.Page.Options, pageCtrl = options }
            };
        });
        main = mainPage;
        return settings;
    }

    /// <summary>Opens the options page from the main page and leaves it again, touching nothing.</summary>
    static void OpenAndLeave(SettingsMenuCtrl settings, PauseMenuPageCtrl main)
    {
        // Two frames run between each step so the page changes can settle before the next one
        // begins.
        Engine.RunFrames(2);
        main.TransitionToOptions();
        Engine.RunFrames(2);
        settings.GetComponent<PauseMenuPageCtrl>().TransitionToMain();
        Engine.RunFrames(2);
    }

    [Fact]
    public void OptionsPageAppliesSavesAndTheNextStartRestoresTheSettings()
    {
        Ui();
        var mixer = new AudioMixer();
        var settings = OptionsPage(mixer, out var main);
        var master = settings.masterSlider;
        var language = settings.languageSlider;
        Engine.RunFrames(2);

        main.TransitionToOptions();
        Engine.RunFrames(2);
        Assert.Equal("5", Shown(master));
        // Next on the master slider takes it from "5" to "10", and Next on the language slider
        // takes it from English to Italian.
        Click(master, SettingsMenuSliderButtonCtrl.Direction.Next);
        Click(language, SettingsMenuSliderButtonCtrl.Direction.Next);
        Assert.True(mixer.GetFloat("Master", out float db));
        Assert.Equal(0f, db, 3);
        Assert.Equal(Language.Italian, Object.FindObjectOfType<LocalizationManager>().CurrentLanguage);
        Object.FindObjectOfType<SettingsMenuCtrl>().GetComponent<PauseMenuPageCtrl>().TransitionToMain();
        Engine.RunFrames(2);

        // After the reset, a new DataManager, SettingsManager and LocalizationManager read the
        // saved settings, just as the next start of the game would.
        Engine.Reset();
        Engine.Build(() =>
        {
            var managers = new GameObject("Managers");
            managers.AddComponent<DataManager>();
            managers.AddComponent<SettingsManager>().mixer = new AudioMixer();
            managers.AddComponent<LocalizationManager>();
        });
        Assert.Equal("10", DataManager.Instance.currentSettings.masterVolume);
        Assert.Equal(Language.Italian, Object.FindObjectOfType<LocalizationManager>().CurrentLanguage);
    }

    /// <summary>Leaving the options page saves vsync and voice volume as they were, not null.</summary>
    [Fact]
    public void LeavingTheOptionsPageKeepsVsyncAndVoiceVolume()
    {
        Ui();
        var settings = OptionsPage(new AudioMixer(), out var main);

        OpenAndLeave(settings, main);

        // No slider exists for vsync or voice volume, yet leaving the page still saves them, as
        // "No" and "10".
        Assert.Equal("No", SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.VSYNC, "unset", global::SettingsSaveIds.PATH));
        Assert.Equal("10", SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.VOICE_VOLUME, "unset", global::SettingsSaveIds.PATH));
    }

    /// <summary>On a fresh profile, opening and leaving the options page keeps the resolution the boot applied.</summary>
    [Fact]
    public void LeavingTheOptionsPageKeepsTheResolutionTheBootApplied()
    {
        Boot();
        Assert.Equal(1920, Screen.width);
        var settings = OptionsPage(new AudioMixer(), out var main);

        OpenAndLeave(settings, main);

        Assert.Equal(1920, Screen.width);
        Assert.Equal(1080, Screen.height);
        // The resolution is saved as "1920x1080", without a refresh rate, after a plain open and
        // leave.
        Assert.Equal("1920x1080", SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.RESOLUTION, "unset", global::SettingsSaveIds.PATH));
    }

    /// <summary>A resolution picked on the options page is applied by the next boot, which goes on to the first level.</summary>
    [Fact]
    public void TheNextBootAppliesTheResolutionPickedOnTheOptionsPage()
    {
        Boot();
        var settings = OptionsPage(new AudioMixer(), out var main);
        Engine.RunFrames(2);
        main.TransitionToOptions();
        Engine.RunFrames(2);
        Click(settings.resolutionSlider, SettingsMenuSliderButtonCtrl.Direction.Next);
        settings.GetComponent<PauseMenuPageCtrl>().TransitionToMain();
        Engine.RunFrames(2);
        // After Next, the saved resolution starts with "1600x900 @", followed by a refresh rate.
        Assert.StartsWith("1600x900 @", SaveGameManager.LoadStringIdentifier(global::SettingsSaveIds.RESOLUTION, "unset", global::SettingsSaveIds.PATH));

        Engine.Reset();
        // The screen is set back to 1920x1080 before Boot, so a width of 1600 can only come from
        // the boot applying the saved setting.
        Screen.SetResolution(1920, 1080, true);
        Boot();

        Assert.Equal(1600, Screen.width);
        Assert.Equal(900, Screen.height);
        Assert.Equal(Scenes.FirstLevel, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Each slider gets a TextMeshPro child for the shown option, a highlight Image, and one Prev
    /// and one Next button, each tagged with its direction.
    /// </summary>
    static SettingsMenuSliderCtrl Slider(PauseMenuPageCtrl page, params string[] options)
    {
        var go = new GameObject("Slider");
        go.transform.SetParent(page.transform);
        go.AddComponent<Slider>();
        var text = new GameObject("Text");
        text.transform.SetParent(go.transform);
        text.AddComponent<TextMeshPro>();
        var highlight = new GameObject("Highlight");
        highlight.transform.SetParent(go.transform);
        foreach (var direction in new[] { SettingsMenuSliderButtonCtrl.Direction.Prev, SettingsMenuSliderButtonCtrl.Direction.Next })
        {
            var button = new GameObject(direction.ToString());
            button.transform.SetParent(go.transform);
            button.AddComponent<Image>();
            button.AddComponent<SettingsMenuSliderButtonCtrl>().buttonDirection = direction;
        }
        var slider = go.AddComponent<SettingsMenuSliderCtrl>();
        slider.options = new List<string>(options);
        slider.backgroundHighlight = highlight.AddComponent<Image>();
        return slider;
    }

    /// <summary>
    /// The click is simulated by calling OnPointerDown with null event data on every button of the
    /// slider that has the given direction.
    /// </summary>
    static void Click(SettingsMenuSliderCtrl slider, SettingsMenuSliderButtonCtrl.Direction direction)
    {
        foreach (var button in slider.GetComponentsInChildren<SettingsMenuSliderButtonCtrl>())
            if (button.buttonDirection == direction)
                button.OnPointerDown(null);
    }

    /// <summary>
    /// This returns the text of the slider's first TextMeshPro child, which is the option currently
    /// shown.
    /// </summary>
    static string Shown(SettingsMenuSliderCtrl slider)
    {
        return slider.GetComponentInChildren<TextMeshPro>().text;
    }
}

/// <summary>J6: texts and tips follow the current language.</summary>
public class LocalizationTests : CoreTest
{
    [Fact]
    public void LocalizedTextFollowsTheLanguage()
    {
        LocalizationManager lm = null;
        TextMeshProUGUI text = null;
        Engine.Build(() =>
        {
            lm = new GameObject("Localization").AddComponent<LocalizationManager>();
            var go = new GameObject("Label");
            text = go.AddComponent<TextMeshProUGUI>();
            var ctrl = go.AddComponent<LocalizedTextCtrl>();
            ctrl.defaultLanguageString = "Continue";
            ctrl.localizedStrings = new[] { new LocalizedString { language = Language.Italian, value = "Continua" } };
        });
        Engine.RunFrames(1);
        Assert.Equal("Continue", text.text);

        // The text changes as soon as CurrentLanguage is set, with no frame in between. German has
        // no entry, so it falls back to the default "Continue".
        lm.CurrentLanguage = Language.Italian;
        Assert.Equal("Continua", text.text);
        lm.CurrentLanguage = Language.German;
        Assert.Equal("Continue", text.text);
    }

    [Fact]
    public void RandomTipIsLocalizedAndNeverRepeatsTheLastOne()
    {
        PlayMakerFSM fsm = null;
        Engine.Build(() =>
        {
            new GameObject("Localization").AddComponent<LocalizationManager>().CurrentLanguage = Language.Italian;
            fsm = new GameObject("Tips").AddComponent<PlayMakerFSM>();
            var tip = fsm.Fsm.AddState("Tip").AddAction<GetRandomTip>();
            tip.availableTips = new[] { Tip("Jump", "Salta"), Tip("Punch", "Colpisci") };
            tip.storedValue = fsm.FsmVariables.GetFsmString("tip");
            // The last tip is stored so the next pick can avoid it. With only two tips, the shown
            // tips must alternate.
            tip.storedLastTip = fsm.FsmVariables.GetFsmObject("lastTip");
            fsm.Fsm.GetState("Tip").AddTransition(FsmEvent.Finished.Name, "Shown");
            fsm.Fsm.AddState("Shown").AddTransition("NEXT", "Tip");
        });
        Engine.RunFrames(1);

        var shown = new List<string>();
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal("Shown", fsm.ActiveStateName);
            shown.Add(fsm.FsmVariables.GetFsmString("tip").Value);
            // NEXT goes back to Tip. The next pass checks Shown without running a frame, so the
            // tip is picked and finished within SendEvent.
            fsm.SendEvent("NEXT");
        }

        Assert.All(shown, t => Assert.Contains(t, new[] { "Salta", "Colpisci" }));
        // No two tips in a row are the same, across all six picks.
        for (int i = 1; i < shown.Count; i++)
            Assert.NotEqual(shown[i - 1], shown[i]);
    }

    /// <summary>
    /// The tip holds an English default and one Italian value, and in these tests it is shown in
    /// Italian.
    /// </summary>
    static LocalizedTip Tip(string english, string italian)
    {
        var tip = ScriptableObject.CreateInstance<LocalizedTip>();
        tip.defaultLanguageValue = english;
        tip.localizedValues = new[] { new LocalizedString { language = Language.Italian, value = italian } };
        return tip;
    }
}
