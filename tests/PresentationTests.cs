using System.Linq;
using System.Reflection;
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
    [Fact]
    public void PunchPlaysItsAnimationAndItsEndReturnsToIdle()
    {
        Boot();
        var rhino = PlayersManager.Instance.MainPlayer;
        var tree = rhino.GetComponents<PlayMakerFSM>().Single(f => f.FsmName == "ActionTree");

        InputScript.Set(0, "Punch", 1f);
        Engine.RunFrames(2);
        InputScript.Set(0, "Punch", 0f);
        Assert.Equal("Punch", tree.ActiveStateName);
        Assert.Equal("punch", rhino.AnimationCtrl.currAnimation);

        Engine.RunFrames(30);
        Assert.Equal("Idle", tree.ActiveStateName);
        Assert.Equal("idle", rhino.AnimationCtrl.currAnimation);
    }

    // A second hit pause while the first is still holding the animation hands back the running time scale when it ends.
    [Fact]
    public void OverlappingHitPausesResumeTheAnimation()
    {
        Boot();
        var rhino = PlayersManager.Instance.MainPlayer;
        rhino.gameObject.AddComponent<AutoPauseAnimationCtrl>();

        rhino.life -= 10f;
        Engine.RunFrames(3);
        Assert.Equal(0f, rhino.AnimationCtrl.timeScale);
        rhino.life -= 10f;
        Engine.RunFrames(60);

        Assert.Equal(1f, rhino.AnimationCtrl.timeScale);
    }
}

/// <summary>J29: the older intro camera waits on its title until a player releases Pause.</summary>
public class CameraIntroTests : GameTest
{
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
        Engine.RunFrames(10);
        Assert.True(introPanel.activeSelf);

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
            PathologicalGames.PoolManager.Pools.Create("Everything");
            var prefab = new GameObject("Blood");
            prefab.SetActive(false);
            var fsm = new GameObject("Rhino").AddComponent<PlayMakerFSM>().Fsm;
            var show = fsm.AddState("Hit").AddAction<ShowPunchBlood>();
            show.bloodPrefabs = new[] { prefab };
            show.destroyDelay = 3f;
        });
        Engine.RunFrames(1);
        blood = Object.FindObjectsOfType<Transform>().Single(t => t.name.StartsWith("Blood") && t.gameObject.activeSelf).gameObject;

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

        particles.HandleDragParticles(ParticlesManager.EAction.Play, ParticlesManager.EDragType.Enhanced);

        Assert.True(enhancedChild.GetComponent<ParticleSystem>().isPlaying);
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
            manage.depth = 1;
            manage.action = NPSManager.EAction.Play;
            manage.considerParent = false;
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
            sheep.AddComponent<PlayerController>();
            var reactions = sheep.AddComponent<PlayMakerFSM>();
            reactions.FsmName = "Reactions";
            var offender = new GameObject("Rhino");
            offender.transform.position = new Vector3(-1f, 0f, 0f);
            reactions.FsmVariables.GetFsmGameObject("Offender").Value = offender;
            smoke = new GameObject("HeadSmoke");
            smoke.transform.SetParent(sheep.transform, false);
            smoke.transform.localEulerAngles = new Vector3(300f, 0f, 0f);
            var head = smoke.AddComponent<HeadParticleController>();
            head.offenderName = "Offender";
            head.fsmName = "Reactions";
            head.degreesIfLeft = 90f;
            head.degreesIfRight = 270f;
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
            new GameObject("Ground").AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
            var chunk = new GameObject("MeatChunk");
            chunk.SetActive(false);
            piece = new GameObject("Gore");
            piece.transform.position = new Vector3(0f, 0.6f, 0f);
            piece.AddComponent<Rigidbody>();
            piece.AddComponent<SphereCollider>().isTrigger = true;
            var gore = piece.AddComponent<MeatChunk2DController>();
            gore.condition = ScriptableObject.CreateInstance<ZalveLor.Conditions.LayerCondition>();
            gore.condition.allowedLayers = new[] { "Default" };
            gore.meatChunk = chunk;
        });

        Engine.RunFrames(30);

        Assert.True(piece == null || !piece.activeSelf);
    }
}

/// <summary>J34: PlaySound in an FSM plays its clip through AudioManager's pooled source, which is released when it ends.</summary>
public class AudioTests : GameTest
{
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

        var source = Object.FindObjectsOfType<AudioSourceController>().Single();
        Assert.Same(clip, source.Source.clip);
        Assert.True(source.Source.isPlaying);

        Engine.RunFrames(40);
        Assert.Empty(Object.FindObjectsOfType<AudioSourceController>());
    }

    [Fact]
    public void FirstLevelMusicWaitsForTheFirstButtonPressOnAFirstRun()
    {
        Boot();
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

/// <summary>AudioManager with its pooled sound-effect prefab; call inside Engine.Build.</summary>
static class Sound
{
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
            go.AddComponent<PlayMakerFSM>().Fsm.AddState("Play").AddAction<PlayPlayable>();
        });
        var ended = 0;
        timeline.TimelineEnded += (s, e) => ended++;

        Engine.RunFrames(20);
        Assert.Equal(0, ended);
        Engine.RunFrames(30);
        Assert.Equal(1, ended);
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
            text.gameObject.AddComponent<CoinCountUICtrl>()._counter = text;
        });
        Engine.RunFrames(2);
        Assert.Equal("0", text.text);

        PlayersManager.Instance.MainPlayer.Coins = 7;
        Assert.Equal("7", text.text);
    }
}

/// <summary>J39: the pause button stops time and loads the pause menu scene additively.</summary>
public class PauseTests : GameTest
{
    [Fact]
    public void PauseButtonStopsTimeAndOpensThePauseScene()
    {
        Boot();
        var pauseSceneBuilt = false;
        UnityEngine.SceneManagement.SceneManager.AddScene("PauseMenu", () => pauseSceneBuilt = true);
        Engine.Build(() => new GameObject("Pause").AddComponent<PauseSceneManager>().pauseMenuSceneName = "PauseMenu");
        Engine.RunFrames(1);

        InputScript.Set(0, "Pause", 1f);
        Engine.RunFrames(3);

        Assert.Equal(0f, Time.timeScale);
        Assert.True(pauseSceneBuilt);
        Assert.Equal("PauseMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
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
            menu.AddComponent<PlayableDirector>();
            var ctrl = menu.AddComponent<PauseMenuCtrl>();
            main = Page(menu, "Main");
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

        main.TransitionToMovesList();
        Engine.RunFrames(10);
        Assert.False(main.IsActive);
        Assert.False(moves.IsActive);
        Engine.RunFrames(15);
        Assert.True(moves.IsActive);

        InputScript.Set(0, "Back", 1f);
        Engine.RunFrames(1);
        InputScript.Set(0, "Back", 0f);
        Assert.False(moves.IsActive);
        Engine.RunFrames(25);
        Assert.True(main.IsActive);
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
        TextMeshProUGUI log = null;
        Engine.Build(() =>
        {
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
            log = go.AddComponent<TextMeshProUGUI>();
            console = go.AddComponent<VirtualScriptConsoleManager>();
            console.consoleInputField = input.AddComponent<TextMeshProUGUI>();
            console._logText = log;
        });

        console.RegisterCommand("set_life Rhino 250");

        Assert.Equal(250f, PlayersManager.Instance.MainPlayer.life);
        Assert.Contains("Rhino", log.text);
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
            zone.transform.position = PlayersManager.Instance.MainPlayer.transform.position;
            var trigger = zone.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 2f;
            zone.AddComponent<PlayerSensor>();
            zone.AddComponent<OnPlayerFoundEventTrigger>().eventName = "RHINO_HERE";
        });
        var raised = 0;
        EventsManager.StartListening("RHINO_HERE", () => raised++);

        Engine.RunFrames(5);

        Assert.Equal(1, raised);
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
            manager.menuManager = OldMenu.Create();
        });
        Engine.RunFrames(1);

        MessageBoxManager.Instance.Show("checkpoint reached");
        var box = Object.FindObjectsOfType<MessageBoxCtrl>().Single();
        Assert.Equal("CHECKPOINT REACHED", box.content.text);
        Assert.Equal(0f, Time.timeScale);

        InputScript.Set(0, "Kick", 1f);
        Engine.RunFrames(1);
        InputScript.Set(0, "Kick", 0f);
        Engine.RunFrames(2);
        Assert.Equal(1f, Time.timeScale);
        Engine.RunFrames(70);
        Assert.Empty(Object.FindObjectsOfType<MessageBoxCtrl>());
    }
}

/// <summary>The older pause menu (MenuManager with its moves list), and the Fader that ZalveLor.SceneManager transitions through.</summary>
static class OldMenu
{
    public static MenuManager Create(params MenuAction[] buttons)
    {
        var go = new GameObject("Menu");
        var menu = go.AddComponent<MenuManager>();
        menu.camera = go.AddComponent<Camera>();
        menu.buttons = buttons.ToList();
        menu.indicators = buttons.Select(b => new GameObject("Indicator")).ToList();
        var moves = new GameObject("MovesList").AddComponent<MovesListCtrl>();
        moves.camera = moves.gameObject.AddComponent<Camera>();
        moves.buttons = new System.Collections.Generic.List<MenuAction>();
        moves.indicators = new System.Collections.Generic.List<GameObject>();
        moves.menuManager = menu;
        menu.movesListCtrl = moves;
        return menu;
    }

    /// <summary>Builds the Fader and ZalveLor.SceneManager; call inside Engine.Build.</summary>
    public static void SceneTransitions()
    {
        var fader = new GameObject("Fader").AddComponent<Fader>();
        fader.fadeTime = 0.1f;
        fader.CanvasGroup = fader.gameObject.AddComponent<CanvasGroup>();
        fader.overlay = fader.gameObject.AddComponent<UnityEngine.UI.Image>();
        var loading = new GameObject("Loading");
        var animated = loading.AddComponent<AnimatedImageCtrl>();
        animated.targetImage = loading.AddComponent<UnityEngine.UI.Image>();
        animated.spriteSequence = ScriptableObject.CreateInstance<SpriteSequence>();
        animated.spriteSequence.frames = new Sprite[3];
        animated.fps = 12f;
        fader.animatedLoadingImage = animated;
        // The game's SceneManager registers once per process (a static flag); each test starts a fresh world.
        typeof(ZalveLor.SceneManager).GetField("awoken", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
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
        ZalveLor.SceneManager.transitionTo(null);
        Engine.RunFrames(30);
        Assert.False(ZalveLor.SceneManager.transitioning);

        InputScript.Set(0, "Pause", 1f);
        Engine.RunFrames(1);
        InputScript.Set(0, "Pause", 0f);
        Assert.True(menu.isVisible);
        Assert.Equal(0f, Time.timeScale);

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
        ScoreManager.rhinoScore = new Score { sheepKilled = 2, playerKilled = 1, lifeRemaining = 50 };
        ScoreManager.metalRhinoScore = new Score { sheepKilled = 3 };
        Engine.RunFrames(1);

        ZalveLor.SceneManager.transitionTo(null);
        Engine.RunFrames(500);

        Assert.Equal("2300", scores.rhinosTexts.total.text);
        Assert.Equal("300", scores.metalRhinosTexts.total.text);
        Assert.True(scores.restartButton.gameObject.activeSelf);
    }

    static ScoreManager.PlayerScoreTexts Texts()
    {
        UnityEngine.UI.Text Text() => new GameObject("Text").AddComponent<UnityEngine.UI.Text>();
        return new ScoreManager.PlayerScoreTexts { sheepKilled = Text(), playerKilled = Text(), lifeRemaining = Text(), total = Text() };
    }
}

/// <summary>The game UI a level needs: event system, camera rig and ZenroNix.UI.UIManager with one in-game page; call inside Engine.Build.</summary>
static class GameUi
{
    public static void Create()
    {
        var es = new GameObject("EventSystem");
        es.AddComponent<EventSystem>();
        es.AddComponent<RewiredStandaloneInputModule>();
        var rig = new GameObject("CameraRig");
        rig.AddComponent<CameraController>().profile = ScriptableObject.CreateInstance<CameraProfile>();
        var camera = new GameObject("MainCamera");
        camera.transform.SetParent(rig.transform);
        camera.AddComponent<Camera>();
        camera.tag = "MainCamera";
        var ui = new GameObject("UI").AddComponent<ZenroNix.UI.UIManager>();
        ui.initialPageId = "Game";
        var page = new GameObject("GamePage");
        page.transform.SetParent(ui.transform);
        page.AddComponent<RectTransform>();
        page.AddComponent<ZenroNix.UI.UIPageCtrl>().id = "Game";
    }

    public static TextMeshProUGUI Text(GameObject parent)
    {
        var go = new GameObject("Text");
        go.transform.SetParent(parent.transform);
        return go.AddComponent<TextMeshProUGUI>();
    }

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
    [Fact]
    public void PlayerOpensTheConversationAndPagesThroughToItsEnd()
    {
        Boot();
        DialogueScreenCtrl screen = null;
        DialogueActorCtrl actor = null;
        var rhino = PlayersManager.Instance.MainPlayer;
        Engine.Build(() =>
        {
            GameUi.Create();
            new GameObject("Localization").AddComponent<ZalveLor.Localization.LocalizationManager>();
            var screenGo = new GameObject("DialogueScreen");
            screenGo.AddComponent<RectTransform>();
            screen = screenGo.AddComponent<DialogueScreenCtrl>();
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
            screen.oneWayConfirmAction = InputManager.InputAction.Punch;
            new GameObject("Dialogues").AddComponent<DialogueManager>().dialogueScreen = screen;

            var conversation = ScriptableObject.CreateInstance<DialogueConversation>();
            conversation.pages = new[]
            {
                new DialogueConversation.ConversationPage { characterName = "Guard", content = "Halt." },
                new DialogueConversation.ConversationPage { characterName = "Guard", content = "Go on." },
            };
            var actorGo = new GameObject("Guard");
            actorGo.transform.position = rhino.transform.position;
            var trigger = actorGo.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 2f;
            actor = actorGo.AddComponent<DialogueActorCtrl>();
            actor.trigger = actorGo.AddComponent<PlayerSensor>();
            actor.conversation = conversation;
            actor.activateObjectsEnd = new GameObject[0];
            actor.triggerPropsEnd = new PropCtrl[0];
            actor.saveGameIds = new ZalveLor.SaveGame.SaveGameIdentifier[0];
        });
        var finished = 0;
        actor.DialogueFinished += (s, e) => finished++;

        Engine.RunFrames(30);
        Assert.True(DialogueManager.Instance.dialogueHappening);
        Assert.True(screen.gameObject.activeSelf);
        Assert.Equal("Guard", screen.characterName.text);
        Assert.Equal("Halt.", screen.pageText.text);
        Assert.Equal("1/2", screen.currentPageText.text);

        Confirm();
        Assert.Equal("2/2", screen.currentPageText.text);
        Engine.RunFrames(30);
        Confirm();

        Assert.False(DialogueManager.Instance.dialogueHappening);
        Assert.False(screen.gameObject.activeSelf);
        Assert.Equal(1, finished);
    }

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
            director.playableAsset = new TimelineAsset { fixedDuration = 2.0 };
            message = go.AddComponent<ShotgunUnlockedTutorialMessageCtrl>();
            message.cutscenePauseTimeStamp = 0.5f;
            message.circularProgressImage = GameUi.Image(go);
            message.amountToDismiss = 1f;
            message.increaseRate = 2f;
            message.confirmInputAction = InputManager.InputAction.Punch;
            message.messageSound = new AudioClip { length = 0.2f };
        });
        Engine.RunFrames(1);

        message.Show();
        Engine.RunFrames(40);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(message.Available);
        Assert.Equal(PlayState.Paused, director.state);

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
    [Fact]
    public void EnteringTheLevelAreaShowsThePlayerUiAndStartsTheLevelMusic()
    {
        Boot();
        var rhino = PlayersManager.Instance.MainPlayer;
        var music = new AudioClip();
        var story = Story(rhino, s =>
        {
            s.levelAudioClip = music;
            s.levelAreaSensor = Sensor(rhino.transform.position.x);
        });
        PlayerEnteredAreaEventArgs entered = null;
        story.PlayerEnteredLevelArea += e => entered = e;
        Assert.False(story.playerOneUI.activeSelf);

        Engine.RunFrames(5);

        Assert.True(story.playerOneUI.activeSelf);
        Assert.True(story.pressStartToJoinText.activeSelf);
        Assert.Same(music, entered.newClip);
    }

    // Rhino reaching the wall-jump hint sensor shows the hint's message box.
    [Fact]
    public void ReachingTheWallJumpHintShowsItsMessage()
    {
        Boot();
        var rhino = PlayersManager.Instance.MainPlayer;
        Story(rhino, s =>
        {
            PathologicalGames.PoolManager.Pools.Create("Everything");
            var prefab = new GameObject("WallJumpHint");
            prefab.AddComponent<Animator>();
            prefab.AddComponent<MessageBoxCtrl>().content = prefab.AddComponent<UnityEngine.UI.Text>();
            prefab.SetActive(false);
            new GameObject("MessageBoxes").AddComponent<MessageBoxManager>();
            s.hintWallJumpMessage = prefab.GetComponent<MessageBoxCtrl>();
            s.hintWallJumpSensor = Sensor(rhino.transform.position.x);
        });

        Engine.RunFrames(5);

        Assert.Single(Object.FindObjectsOfType<MessageBoxCtrl>());
    }

    // The tutorial card ends the tutorial on its first pickup only, like the other cards.
    [Fact]
    public void TheTutorialCardIsAnnouncedOnceHoweverOftenItIsPickedUp()
    {
        Boot();
        var story = Story(PlayersManager.Instance.MainPlayer);
        Engine.RunFrames(2);
        var card = new GameObject("Card").AddComponent<AccessCard>();
        card.cardId = "TutorialAccessCard";
        int announced = 0;
        story.TutorialCardPickedUp += () => announced++;

        story.pickupCard(card);
        story.pickupCard(card);

        Assert.Equal(1, announced);
    }

    /// <summary>A StoryManager with every part its Awake and Start use; its sensors sit far away unless extra places them.</summary>
    static StoryManager Story(PlayerController rhino, System.Action<StoryManager> extra = null)
    {
        StoryManager story = null;
        Engine.Build(() =>
        {
            GameUi.Create();
            story = new GameObject("Story").AddComponent<StoryManager>();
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
            story.boarPlayerInstance = Idle("Boar");
            story.ramPlayerInstance = Idle("Ram");
            story.fleshZombieCutsceneInstance = Idle("FleshZombie");
            story.endSensor = Sensor(1000f);
            story.levelStartCutsceneSensor = Sensor(1000f);
            story.bombCutsceneSensor = Sensor(1000f);
            story.ramCutsceneSensor = Sensor(1000f);
            story.fallDeathSensor = Sensor(1000f);
            story.hintWallJumpSensor = Sensor(1000f);
            story.hintWallJumpTextSensor = Sensor(1000f);
            story.levelAreaSensor = Sensor(1000f);
            if (extra != null)
                extra(story);
        });
        return story;
    }

    static PlayerController Idle(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<PlayerController>();
    }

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
