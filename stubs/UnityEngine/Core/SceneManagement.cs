// Stand-in for UnityEngine.SceneManagement (Unity engine) and UnityEngine.AsyncOperation. Scene data is not in src/:
// the start program registers a builder for each scene name (SceneManager.AddScene), which creates that scene's objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Action activate;
        internal bool started;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            activate?.Invoke();
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public enum UnloadSceneOptions
    {
        None,
        UnloadAllEmbeddedSceneObjects
    }

    public struct Scene
    {
        internal int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        internal SceneManager.SceneData Data
        {
            get { return SceneManager.Get(handle); }
        }

        public string name
        {
            get { return Data?.name; }
        }

        public string path
        {
            // The path is built from the scene name under a fixed Assets/Scenes folder, while
            // Unity returns the actual path of the scene asset.
            get { return Data != null ? "Assets/Scenes/" + Data.name + ".unity" : null; }
        }

        public int buildIndex
        {
            get { return Data != null ? Data.buildIndex : -1; }
        }

        public bool isLoaded
        {
            get { return Data != null && Data.loaded; }
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public bool IsValid()
        {
            return Data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            var h = handle;
            return Engine.LiveObjects().Where(g => g.scene.handle == h && g.transform.parent == null).ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.handle == b.handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.handle != b.handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.handle == handle;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    public static class SceneManager
    {
        internal class SceneData
        {
            public int handle;
            public string name;
            public int buildIndex;
            public bool loaded;
        }

        static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly List<Action> pendingLoads = new List<Action>();
        static readonly List<AsyncOperation> asyncQueue = new List<AsyncOperation>();
        static int nextHandle;
        static SceneData active;
        static SceneData building;

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>Stand-in API: registers the builder of a scene; build indices follow the order of registration.</summary>
        public static void AddScene(string name, Action build)
        {
            int index = builders.FindIndex(b => b.Key == name);
            if (index >= 0)
                builders[index] = new KeyValuePair<string, Action>(name, build);
            else
                builders.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static int sceneCount
        {
            get { return scenes.Count(s => s.loaded && s.buildIndex != -2); }
        }

        public static int sceneCountInBuildSettings
        {
            get { return builders.Count; }
        }

        internal static SceneData Get(int handle)
        {
            return scenes.FirstOrDefault(s => s.handle == handle);
        }

        static Scene Of(SceneData d)
        {
            return new Scene(d != null ? d.handle : 0);
        }

        internal static Scene SceneForNewObjects()
        {
            if (building != null)
                return Of(building);
            if (active == null)
            {
                active = new SceneData { handle = ++nextHandle, name = "Untitled", buildIndex = -1, loaded = true };
                scenes.Add(active);
            }
            return Of(active);
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            var ddol = scenes.FirstOrDefault(s => s.buildIndex == -2);
            if (ddol == null)
            {
                // This scene reports build index -2, the marker that the other members use to
                // leave it out of counts and lookups; Unity's DontDestroyOnLoad scene gives -1.
                ddol = new SceneData { handle = ++nextHandle, name = "DontDestroyOnLoad", buildIndex = -2, loaded = true };
                scenes.Add(ddol);
            }
            MoveGameObjectToScene(go, Of(ddol));
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
                t.gameObject.scene = scene;
        }

        public static Scene GetActiveScene()
        {
            // While a scene builder runs, this returns the scene being built, even in an additive
            // load where the active scene has not changed; Unity returns the active scene.
            return SceneForNewObjects();
        }

        public static bool SetActiveScene(Scene scene)
        {
            var d = scene.Data;
            if (d == null || !d.loaded)
                return false;
            var old = Of(active);
            active = d;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return Of(scenes.FirstOrDefault(s => s.loaded && s.name == name));
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            return Of(scenes.FirstOrDefault(s => s.loaded && s.buildIndex == buildIndex));
        }

        public static Scene GetSceneAt(int index)
        {
            return Of(scenes.Where(s => s.loaded && s.buildIndex != -2).ElementAt(index));
        }

        static int IndexOf(string name)
        {
            return builders.FindIndex(b => b.Key == name || System.IO.Path.GetFileNameWithoutExtension(b.Key) == name);
        }

        static string NameOf(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < builders.Count ? builders[buildIndex].Key : null;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (Check(sceneName))
                pendingLoads.Add(() => Load(sceneName, mode));
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(NameOf(sceneBuildIndex) ?? "#" + sceneBuildIndex, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Check(sceneName))
                return null;
            var op = new AsyncOperation();
            op.activate = () => Load(sceneName, mode);
            asyncQueue.Add(op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return LoadSceneAsync(NameOf(sceneBuildIndex) ?? "#" + sceneBuildIndex, mode);
        }

        static bool Check(string sceneName)
        {
            if (IndexOf(sceneName) >= 0)
                return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(string sceneName)
        {
            var d = scenes.FirstOrDefault(s => s.loaded && s.name == sceneName);
            if (d == null)
                return false;
            Unload(d);
            return true;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var d = scene.Data;
            // Unloading the last loaded scene is not refused here, while Unity logs an error and
            // returns null for it.
            if (d == null || !d.loaded)
                return null;
            var op = new AsyncOperation();
            op.activate = () => Unload(d);
            asyncQueue.Add(op);
            return op;
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            var d = new SceneData { handle = ++nextHandle, name = builders[IndexOf(sceneName)].Key, buildIndex = IndexOf(sceneName) };
            scenes.Add(d);
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in scenes.Where(s => s != d && s.loaded && s.buildIndex != -2).ToArray())
                    Unload(s);
                // The active scene changes here without raising activeSceneChanged, while Unity
                // raises that event when a single-mode load replaces the active scene.
                active = d;
                Time.timeSinceLevelLoad = 0f;
            }
            var previous = building;
            building = d;
            try
            {
                Engine.Build(builders[d.buildIndex].Value);
            }
            finally
            {
                building = previous;
            }
            d.loaded = true;
            sceneLoaded?.Invoke(Of(d), mode);
        }

        static void Unload(SceneData d)
        {
            foreach (var go in Of(d).GetRootGameObjects())
                Engine.DestroyNow(go);
            d.loaded = false;
            if (active == d)
                active = scenes.FirstOrDefault(s => s.loaded && s.buildIndex != -2);
            // As in Unity, listeners still read the unloaded scene's name; the scene is forgotten after them.
            sceneUnloaded?.Invoke(Of(d));
            scenes.Remove(d);
        }

        internal static void ProcessPendingLoads()
        {
            var loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (var load in loads)
                load();
        }

        // One operation at a time, as in Unity: a load held at 90 % (allowSceneActivation = false) blocks those queued after it.
        internal static void UpdateAsyncLoads()
        {
            if (asyncQueue.Count == 0)
                return;
            var op = asyncQueue[0];
            // Progress grows by a fixed 0.3 per call, so with activation allowed an operation
            // completes on its third update at the earliest (0.3, 0.6, then capped at 0.9);
            // Unity's progress follows the actual loading.
            op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
            if (op.progress < 0.9f || !op.allowSceneActivation)
                return;
            asyncQueue.RemoveAt(0);
            op.Complete();
        }

        internal static void Reset()
        {
            builders.Clear();
            scenes.Clear();
            pendingLoads.Clear();
            asyncQueue.Clear();
            active = null;
            building = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
