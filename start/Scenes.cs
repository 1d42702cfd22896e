// The scenes of the boot path. Scene files are Unity data and are not in src/, so each scene is built here from src/'s own classes,
// with the fields set that their code reads, and registered with the SceneManager stand-in under the name the game loads.
using DefaultNamespace;
using HutongGames.PlayMaker;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using ZalveLor;
using ZalveLor.Levels;
using ZalveLor.Localization;
using ZalveLor.SaveGame;
using ZalveLor.Sensors;

public static class Scenes
{
    public const string Boot = "Boot";
    public const string FirstLevel = "TrainCrash_Game";
    public const string Loading = "LevelLoading_Game";

    // The game's one audio mixer asset, shared by the scenes that refer to it.
    static AudioMixer mixer;

    public static void Register()
    {
        mixer = new AudioMixer();
        mixer.name = "Mixer";
        SceneManager.AddScene(Boot, BuildBoot);
        SceneManager.AddScene(FirstLevel, BuildFirstLevel);
        SceneManager.AddScene(Loading, BuildLoading);
    }

    /// <summary>Build scene 0: settings and localization (kept for the whole game by Persistent) and the boot FSM
    /// (LoadGameSettings, then LoadFirstScene).</summary>
    static void BuildBoot()
    {
        var managers = new GameObject("Managers");
        managers.AddComponent<Persistent>();
        managers.AddComponent<DataManager>();
        managers.AddComponent<SettingsManager>().mixer = mixer;
        managers.AddComponent<LocalizationManager>();
        managers.AddComponent<LocalizationLoadingManager>();

        var fsm = new GameObject("Boot").AddComponent<PlayMakerFSM>();
        fsm.FsmName = "Boot";
        fsm.Fsm.AddState("Settings").AddAction<LoadGameSettings>().mixer = mixer;
        fsm.Fsm.GetState("Settings").AddTransition(FsmEvent.Finished.Name, "Load");
        fsm.Fsm.AddState("Load").AddAction<LoadFirstScene>().sceneName = "";
    }

    /// <summary>The loading scene: it reads the level WorldManager saved as the one to preload and loads it.</summary>
    static void BuildLoading()
    {
        var go = new GameObject("Loading");
        go.AddComponent<LevelLoadingSceneManager>().mixer = mixer;
        var fsm = go.AddComponent<PlayMakerFSM>();
        fsm.FsmName = "Loading";
        var level = fsm.FsmVariables.GetFsmString("level");
        var read = fsm.Fsm.AddState("Read").AddAction<SaveGameLoadIdentifier>();
        read.id = SaveGameIdentifier.G_Next_Level_Preload;
        read.defaultValue = new FsmVar { NamedVar = level };
        fsm.Fsm.GetState("Read").AddTransition(FsmEvent.Finished.Name, "Load");
        var load = fsm.Fsm.AddState("Load").AddAction<LoadFirstScene>();
        load.sceneName = level;
        load.async = true;
    }

    /// <summary>The first level: input, one spawn point, the player (Rhino), one enemy (Sheep), the managers and the fader.</summary>
    public static void BuildFirstLevel()
    {
        InputAndGround();

        var level = new GameObject("Level");
        level.AddComponent<SpawnPointsCtrl>();
        var spawn = new GameObject("SP_Default");
        spawn.transform.SetParent(level.transform);
        spawn.transform.position = new Vector3(5f, 0f, 0f);
        var spawnTrigger = spawn.AddComponent<SphereCollider>();
        spawnTrigger.isTrigger = true;
        var spawnPoint = spawn.AddComponent<SpawnPointCtrl>();
        spawnPoint.id = "Default";
        spawnPoint.playerFacingRightOnSpawn = true;

        var rhino = Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
        rhino.AddComponent<InputController>().inputSource = InputManager.InputSource.Player1;
        rhino.AddComponent<PlayableCharacterCtrl>().id = 0;
        Child(rhino, "Heal").AddComponent<HealCtrl>();
        ActionTree(rhino);
        Lock(rhino, "LockFront", TargetLock.Position.Front, 1f);
        Lock(rhino, "LockBack", TargetLock.Position.Back, -1f);

        Sheep(new Vector3(12f, 0f, 0f));

        var asset = ScriptableObject.CreateInstance<Level>();
        asset.sceneName = FirstLevel;
        asset.displayName = FirstLevel;
        asset.localizedDisplayNames = new LocalizedString[0];
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<PostProcessingBehaviour>();

        var managers = new GameObject("MainManagers");
        managers.AddComponent<WorldManager>().loadSceneName = Loading;
        managers.AddComponent<PlayersManager>();
        managers.AddComponent<CheckpointsManager>();
        managers.AddComponent<SlowMotionManager>();
        var postProcessing = managers.AddComponent<PostProcessingManager>();
        postProcessing.sourceCamera = camera.GetComponent<Camera>();
        postProcessing.defaultProfiles = new[]
        {
            new PostProcessingManager.PostProcessingLevelPair { level = asset, profile = ScriptableObject.CreateInstance<PostProcessingProfile>() }
        };
        // Post-processing is switched off: nothing is drawn here.
        postProcessing.disableGlobally = true;
        managers.AddComponent<AudioManager>().mixer = mixer;
        managers.AddComponent<SoundFXManager>().references = new SoundFXManager.SoundFXReference[0];
        managers.AddComponent<AudioSource>();
        managers.AddComponent<SoundtrackManager>().soundtracks = new[]
        {
            new SoundtrackManager.Soundtrack { id = "train", clip = new AudioClip { length = 120f }, loop = true, defaultForLevel = asset, alsoDefaultFor = new Level[0] }
        };
        Fader();
    }

    /// <summary>The InputManager and the ground a level's characters stand on, its top at y -1.</summary>
    public static void InputAndGround()
    {
        new GameObject("Input").AddComponent<InputManager>();
        var ground = new GameObject("Ground");
        ground.transform.position = new Vector3(0f, -1.5f, 0f);
        ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
    }

    /// <summary>The enemy: a Sheep whose "Targeting" child senses and targets players and whose "AI" child steers it to its target.</summary>
    public static GameObject Sheep(Vector3 position)
    {
        var sheep = Character("Sheep", PlayerController.Character.SheepNew, position);
        sheep.AddComponent<VirtualInputController>();
        ActionTree(sheep);
        HitReactions(sheep);
        var targeting = Child(sheep, "Targeting");
        var sensorCollider = targeting.AddComponent<SphereCollider>();
        sensorCollider.isTrigger = true;
        sensorCollider.radius = 4f;
        var sensor = targeting.AddComponent<PlayerSensor>();
        sensor.excludeOwnerIfPlayer = true;
        sensor.debug = true;
        var targetCtrl = targeting.AddComponent<AITargetCtrl>();
        targetCtrl.playerSensor = sensor;
        targetCtrl.debug = true;
        var ai = Child(sheep, "AI");
        var aiFsm = ai.AddComponent<PlayMakerFSM>();
        aiFsm.FsmName = "AIDecisionTree";
        // The tree (at its start, after each hit reaction, and whenever the sensed target changes) takes the best target
        // lock as its current target and engages it, or idles without one.
        var check = aiFsm.Fsm.AddState("Check");
        var checkTarget = check.AddAction<AICheckTarget>();
        checkTarget.hasTargetEvent = FsmEvent.GetFsmEvent("ENGAGE");
        checkTarget.noTargetEvent = FsmEvent.GetFsmEvent("IDLE");
        check.AddTransition("ENGAGE", "Engage").AddTransition("IDLE", "Idle");
        aiFsm.Fsm.AddState("Idle").AddTransition("TGT_ACQUIRED", "Check");
        // Engaged, the sheep steers to its target lock, kept a little out in front of it: the direction written each
        // frame is the input it walks by, and it is zero within the margin, which is wider than half its slide on stopping.
        var engage = aiFsm.Fsm.AddState("Engage").AddTransition("TGT_LOST", "Check").AddTransition("TGT_CHANGED", "Check");
        var steering = aiFsm.FsmVariables.GetFsmVector2("direction");
        var toTarget = engage.AddAction<AIGetDirectionToTarget>();
        toTarget.direction = steering;
        toTarget.offset = 0.6f;
        toTarget.distanceMargin = new Vector2(0.8f, 0.8f);
        engage.AddAction<AIConstantDirection>().direction = steering;
        ai.AddComponent<AIDecisionCtrl>();
        return sheep;
    }

    /// <summary>The screen fader WorldManager fades through on a level change or respawn, with its loading animation.</summary>
    public static Fader Fader()
    {
        var go = new GameObject("Fader");
        var fader = go.AddComponent<Fader>();
        fader.overlay = go.AddComponent<Image>();
        fader.CanvasGroup = go.AddComponent<CanvasGroup>();
        var loadingImage = Child(go, "LoadingImage");
        var animated = loadingImage.AddComponent<AnimatedImageCtrl>();
        animated.targetImage = loadingImage.AddComponent<Image>();
        animated.spriteSequence = ScriptableObject.CreateInstance<SpriteSequence>();
        animated.spriteSequence.frames = new Sprite[2];
        animated.fps = 12f;
        fader.animatedLoadingImage = animated;
        return fader;
    }

    /// <summary>The Reactions FSM's answer to a hit: from any state a high hit plays "hit", then hands back to the ActionTree.</summary>
    static void HitReactions(GameObject go)
    {
        var fsm = PlayMakerFSM.FindFsmOnGameObject(go, "Reactions");
        fsm.Fsm.AddGlobalTransition("HIT_HIGH", "Hit");
        var hit = fsm.Fsm.AddState("Hit");
        var animation = hit.AddAction<PlayAnimation>();
        animation.name = "hit";
        animation.finishEvent = FsmEvent.GetFsmEvent("HIT_OVER");
        hit.AddTransition("HIT_OVER", "HandBack");
        fsm.Fsm.AddState("HandBack").AddAction<GoToActionsFSM>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    public static GameObject Character(string name, PlayerController.Character character, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>();
        var player = go.AddComponent<PlayerController>();
        player.character = character;
        player.maxLife = 1000f;
        go.AddComponent<FsmCtrl>();
        go.AddComponent<HitController>();
        var reactions = go.AddComponent<PlayMakerFSM>();
        reactions.FsmName = "Reactions";
        reactions.Fsm.AddState("Ready");
        // The body zone hits land on, and the fist's hitbox, which the punch opens.
        var body = Child(go, "Body");
        var bodyBox = body.AddComponent<BoxCollider>();
        bodyBox.size = new Vector3(1f, 2f, 1f);
        bodyBox.isTrigger = true;
        body.AddComponent<HitCollider>();
        var fist = Child(go, "Fist");
        fist.transform.localPosition = new Vector3(1f, 0f, 0f);
        var fistBox = fist.AddComponent<BoxCollider>();
        fistBox.size = new Vector3(0.8f, 1f, 1f);
        fistBox.isTrigger = true;
        fist.AddComponent<ZalveLor.Trigger>().name = "Fist";
        var skeleton = Child(go, "Skeleton");
        var data = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        data.GetSkeletonData(true).AddAnimation("idle", 1f);
        data.GetSkeletonData(true).AddAnimation("walk", 0.8f);
        data.GetSkeletonData(true).AddAnimation("punch", 0.4f, (0.1f, "HIT_START"), (0.25f, "HIT_END"));
        data.GetSkeletonData(true).AddAnimation("hit", 0.5f);
        skeleton.AddComponent<MeshRenderer>();
        skeleton.AddComponent<SkeletonAnimation>().skeletonDataAsset = data;
        skeleton.AddComponent<AnimationController>();
        return go;
    }

    static void Lock(GameObject owner, string name, TargetLock.Position position, float x)
    {
        var go = Child(owner, name);
        go.transform.localPosition = new Vector3(x, 0f, 0f);
        go.AddComponent<TargetLock>().position = position;
    }

    /// <summary>The "ActionTree" FSM: Idle, Walk and Punch, from src/'s input and movement actions.</summary>
    public static void ActionTree(GameObject go)
    {
        var fsm = go.AddComponent<PlayMakerFSM>();
        fsm.FsmName = "ActionTree";
        var direction = fsm.FsmVariables.GetFsmVector3("dir");
        var walk = FsmEvent.GetFsmEvent("WALK");
        var punch = FsmEvent.GetFsmEvent("PUNCH");

        var idle = fsm.Fsm.AddState("Idle");
        var idleInput = idle.AddAction<DirectionalInputListener>();
        idleInput.direction = direction;
        idleInput.horizontalGreaterEvent = walk;
        idleInput.verticalGreaterEvent = walk;
        Punch(idle, punch);
        idle.AddAction<PlayAnimation>().name = "idle";
        idle.AddTransition("WALK", "Walk").AddTransition("PUNCH", "Punch");

        var moving = fsm.Fsm.AddState("Walk");
        var walkInput = moving.AddAction<DirectionalInputListener>();
        walkInput.direction = direction;
        walkInput.idleEvent = FsmEvent.GetFsmEvent("IDLE");
        var velocity = moving.AddAction<TargetVelocity>();
        velocity.targetVelocity = direction;
        velocity.multiplier = new Vector3(4f, 1f, 4f);
        velocity.ignoreY = true;
        Punch(moving, punch);
        moving.AddAction<PlayAnimation>().name = "walk";
        moving.AddTransition("IDLE", "Idle").AddTransition("PUNCH", "Punch");

        var attack = fsm.Fsm.AddState("Punch");
        var animation = attack.AddAction<PlayAnimation>();
        animation.name = "punch";
        animation.finishEvent = FsmEvent.GetFsmEvent("PUNCH_END");
        // The fist's hitbox is open between the punch animation's HIT_START and HIT_END events.
        var hitbox = attack.AddAction<ActionTrigger>();
        hitbox.triggerName = "Fist";
        hitbox.reactionName = "HIT_HIGH";
        hitbox.damage = 100f;
        hitbox.useAnimationEvents = true;
        attack.AddTransition("PUNCH_END", "Idle");
    }

    static void Punch(FsmState state, FsmEvent punch)
    {
        var listener = state.AddAction<InputListener>();
        listener.input = InputManager.InputAction.Punch;
        listener.inputType = InputEntry.Type.Down;
        listener.inputEvent = punch;
        listener.waitAnimationEnd = false;
        listener.toTime = float.MaxValue;
    }
}
