// The scenes of the boot path. Scene files are Unity data and are not in src/, so each scene is built here from src/'s own classes,
// with the fields set that their code reads, and registered with the SceneManager stand-in under the name the game loads.
using HutongGames.PlayMaker;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Audio;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using ZalveLor;
using ZalveLor.Localization;
using ZalveLor.Sensors;

public static class Scenes
{
    public const string Boot = "Boot";
    public const string FirstLevel = "TrainCrash_Game";

    public static void Register()
    {
        SceneManager.AddScene(Boot, BuildBoot);
        SceneManager.AddScene(FirstLevel, BuildFirstLevel);
        SceneManager.AddScene("LevelLoading_Game", () => { });
    }

    /// <summary>Build scene 0: settings, localization and the boot FSM (LoadGameSettings, then LoadFirstScene).</summary>
    static void BuildBoot()
    {
        var mixer = new AudioMixer();
        mixer.name = "Mixer";
        var managers = new GameObject("Managers");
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

    /// <summary>The first level: input, one spawn point, the player (Rhino), one enemy (Sheep) and the managers.</summary>
    public static void BuildFirstLevel()
    {
        new GameObject("Input").AddComponent<InputManager>();

        var ground = new GameObject("Ground");
        ground.transform.position = new Vector3(0f, -1.5f, 0f);
        ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);

        var level = new GameObject("Level");
        level.AddComponent<SpawnPointsCtrl>();
        var spawn = new GameObject("SP_Default");
        spawn.transform.SetParent(level.transform);
        spawn.transform.position = new Vector3(5f, 0f, 0f);
        var spawnTrigger = spawn.AddComponent<SphereCollider>();
        var spawnPoint = spawn.AddComponent<SpawnPointCtrl>();
        spawnPoint.id = "Default";
        spawnPoint.playerFacingRightOnSpawn = true;
        // The checkpoint's trigger stays off: touching it saves the song time of a SoundtrackManager, which this level has not.
        spawnTrigger.isTrigger = true;
        spawnTrigger.enabled = false;

        var rhino = Character("Rhino", PlayerController.Character.Rhino, Vector3.zero);
        rhino.AddComponent<InputController>().inputSource = InputManager.InputSource.Player1;
        rhino.AddComponent<PlayableCharacterCtrl>().id = 0;
        ActionTree(rhino);
        Lock(rhino, "LockFront", TargetLock.Position.Front, 1f);
        Lock(rhino, "LockBack", TargetLock.Position.Back, -1f);

        var sheep = Character("Sheep", PlayerController.Character.SheepNew, new Vector3(12f, 0f, 0f));
        sheep.AddComponent<VirtualInputController>();
        ActionTree(sheep);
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
        aiFsm.Fsm.AddState("Idle").AddTransition("TGT_ACQUIRED", "Engage");
        aiFsm.Fsm.AddState("Engage").AddTransition("TGT_LOST", "Idle");
        aiFsm.Fsm.GetState("Engage").AddAction<AIConstantDirection>().direction = new Vector2(-1f, 0f);
        ai.AddComponent<AIDecisionCtrl>();

        var managers = new GameObject("MainManagers");
        managers.AddComponent<WorldManager>().loadSceneName = "LevelLoading_Game";
        managers.AddComponent<PlayersManager>();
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
        var reactions = go.AddComponent<PlayMakerFSM>();
        reactions.FsmName = "Reactions";
        reactions.Fsm.AddState("Ready");
        var skeleton = Child(go, "Skeleton");
        var data = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        data.GetSkeletonData(true).AddAnimation("idle", 1f);
        data.GetSkeletonData(true).AddAnimation("walk", 0.8f);
        data.GetSkeletonData(true).AddAnimation("punch", 0.4f, (0.1f, "HIT_START"), (0.25f, "HIT_END"));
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
