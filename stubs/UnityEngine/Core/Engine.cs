// Stand-in for the Unity engine's player loop (not a Unity API): the object registry, the MonoBehaviour lifecycle
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy), coroutines, Invoke, Destroy and Instantiate.
// The start program and the tests drive it with Engine.Frame() / Engine.RunFrames(n).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<ScriptableObject> assets = new List<ScriptableObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int suspended;
        static readonly List<GameObject> suspendedObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> suspendedBehaviours = new List<MonoBehaviour>();
        static float fixedAccumulator;

        /// <summary>Length of one frame in real seconds (60 fps).</summary>
        public static float FrameTime = 1f / 60f;

        /// <summary>Raised at the start of every frame, before Start and FixedUpdate (input scripts hook here).</summary>
        public static event Action FrameStarting;

        /// <summary>Builds objects as Unity loads a scene: Awake/OnEnable wait until every object of the batch exists; components
        /// the batch adds to objects that already existed (e.g. kept from an earlier scene) are woken after them.</summary>
        public static void Build(Action build)
        {
            suspended++;
            try
            {
                build();
            }
            finally
            {
                if (--suspended == 0)
                {
                    var created = suspendedObjects.ToArray();
                    var added = suspendedBehaviours.ToArray();
                    suspendedObjects.Clear();
                    suspendedBehaviours.Clear();
                    foreach (var go in created)
                        if (go && go.activeInHierarchy)
                            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                                Activate(b);
                    foreach (var b in added)
                        Activate(b);
                }
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        public static void Frame()
        {
            Time.frameCount++;
            // Every frame counts as exactly FrameTime, for realtimeSinceStartup and unscaledTime
            // too, rather than the wall clock Unity reads; e.g. RunFrames(60) advances
            // realtimeSinceStartup by one second at the default 60 fps.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = Mathf.Min(FrameTime, Time.maximumDeltaTime) * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.unscaledTime += FrameTime;
            Time.realtimeSinceStartup += FrameTime;
            FrameStarting?.Invoke();
            SceneManagement.SceneManager.ProcessPendingLoads();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.fixedUnscaledTime += Time.fixedUnscaledDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    CallAll("FixedUpdate");
                    PhysicsWorld.Step(Time.fixedDeltaTime);
                    ResumeCoroutines(Phase.Fixed);
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            CallAll("Update");
            RunInvokes();
            ResumeCoroutines(Phase.Update);
            SceneManagement.SceneManager.UpdateAsyncLoads();
            RunStarts();
            ParticleSystem.SendCollisionMessages();
            CallAll("LateUpdate");
            RunGUI();
            ResumeCoroutines(Phase.EndOfFrame);
            ProcessDestroys();
        }

        /// <summary>Calls OnApplicationQuit on every behaviour, as Unity does when the player quits.</summary>
        public static void Quit()
        {
            foreach (var b in behaviours.ToArray())
                if (b.gameObject.activeInHierarchy)
                    Send(b, "OnApplicationQuit");
        }

        /// <summary>Destroys every object and resets time and scenes (between tests).</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (go && go.transform.parent == null)
                    DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            assets.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            suspendedObjects.Clear();
            suspendedBehaviours.Clear();
            FrameStarting = null;
            fixedAccumulator = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.time = Time.unscaledTime = Time.fixedTime = Time.fixedUnscaledTime = Time.timeSinceLevelLoad = 0f;
            Time.frameCount = 0;
            SceneManagement.SceneManager.Reset();
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(g => !g.destroyed);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return assets.Where(a => !a.destroyed && type.IsInstanceOfType(a)).Cast<Object>().ToList();
            if (type == typeof(GameObject))
                return objects.Where(g => g.activeInHierarchy).Cast<Object>().ToList();
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>().ToList();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (suspended > 0)
                suspendedObjects.Add(go);
        }

        internal static void RegisterAsset(ScriptableObject so)
        {
            assets.Add(so);
        }

        internal static void ComponentAdded(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null)
                return;
            behaviours.Add(b);
            if (suspended > 0 && !suspendedObjects.Contains(b.gameObject))
                suspendedBehaviours.Add(b);
            else if (suspended == 0 && b.gameObject.activeInHierarchy)
                Activate(b);
        }

        static void Activate(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy)
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy)
                Send(b, "OnEnable");
        }

        internal static void ChangeActivation(GameObject go, Action change)
        {
            var before = go.SelfAndDescendants(true).Where(g => g.activeInHierarchy).ToList();
            change();
            if (suspended > 0)
                return;
            foreach (var g in go.SelfAndDescendants(true).ToArray())
            {
                bool was = before.Contains(g), now = g.activeInHierarchy;
                if (now && !was)
                {
                    foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
                        Activate(b);
                }
                else if (was && !now)
                {
                    foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
                    {
                        StopCoroutines(b, c => true);
                        if (b.enabled && b.awoken)
                            Send(b, "OnDisable");
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            var b = behaviour as MonoBehaviour;
            if (b == null || suspended > 0 || !b.gameObject.activeInHierarchy)
                return;
            if (b.enabled)
                Activate(b);
            else if (b.awoken)
                Send(b, "OnDisable");
        }

        static void RunStarts()
        {
            while (true)
            {
                var pending = behaviours.Where(b => !b.started && b.awoken && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy).ToList();
                if (pending.Count == 0)
                    return;
                foreach (var b in pending)
                {
                    if (b.started || b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy)
                        continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                    Send(b, message);
        }

        // IMGUI: OnGUI once per event of the frame (see IMGUI.cs), each after a layout pass.
        static void RunGUI()
        {
            foreach (var e in Event.TakeFrameEvents())
            {
                foreach (var pass in new[] { new Event { type = EventType.Layout }, e })
                {
                    Event.current = pass;
                    GUI.BeginPass();
                    foreach (var b in behaviours.ToArray())
                    {
                        if (!b.started || !b.enabled || b.destroyed || !b.gameObject.activeInHierarchy || FindMethod(b.GetType(), "OnGUI") == null)
                            continue;
                        GUI.BeginControls(b);
                        Send(b, "OnGUI");
                    }
                    GUI.EndPass();
                }
            }
            Event.current = new Event { type = EventType.Layout };
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name), out found))
                return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(Flags).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null)
                    break;
            }
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a Unity message on an object by reflection; returns whether a method was found.</summary>
        internal static bool Send(Object target, string message, object arg = null)
        {
            var m = FindMethod(target.GetType(), message);
            if (m == null)
                return false;
            var ps = m.GetParameters();
            if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
                return false;
            try
            {
                var result = m.Invoke(target, ps.Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                    StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        // Coroutines

        internal enum Phase
        {
            Update,
            Fixed,
            EndOfFrame
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            if (routine == null)
                return null;
            var c = new Coroutine(owner, routine, methodName);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && match(c)).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void ResumeCoroutines(Phase phase)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                    continue;
                }
                if (c.Ready(phase))
                    c.Advance();
                if (c.done)
                    coroutines.Remove(c);
            }
        }

        // Invoke

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.owner.destroyed)
                {
                    invokes.Remove(i);
                    continue;
                }
                if (Time.time < i.time || !i.owner.gameObject.activeInHierarchy)
                    continue;
                if (i.repeat > 0f)
                    i.time += i.repeat;
                else
                    invokes.Remove(i);
                // Send returns false and nothing is logged when the owner has no such method;
                // Unity logs an error that the invoked method couldn't be called.
                Send(i.owner, i.method);
            }
        }

        // Destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroys()
        {
            foreach (var p in pendingDestroy.ToArray())
            {
                if (p.Value > Time.time)
                    continue;
                pendingDestroy.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject go)
            {
                // As in Unity, the whole hierarchy is disabled before anything in it is destroyed.
                bool active = go.activeInHierarchy;
                var hierarchy = go.SelfAndDescendants(true).ToArray();
                var components = hierarchy.SelectMany(g => g.components).ToArray();
                foreach (var b in components.OfType<MonoBehaviour>())
                    Disable(b, active && b.gameObject.activeInHierarchy);
                foreach (var b in components.OfType<MonoBehaviour>())
                    if (b.awoken)
                        Send(b, "OnDestroy");
                go.transform.Detach();
                foreach (var g in hierarchy)
                {
                    foreach (var c in g.components)
                        Forget(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole GameObject here; Unity refuses and
                // logs that destroying the transform component is not allowed.
                if (c is Transform)
                    DestroyNow(c.gameObject);
                else
                {
                    if (c is MonoBehaviour b)
                    {
                        Disable(b, c.gameObject.activeInHierarchy);
                        if (b.awoken)
                            Send(b, "OnDestroy");
                    }
                    Forget(c);
                    c.gameObject.components.Remove(c);
                }
            }
            else
            {
                obj.destroyed = true;
                if (obj is ScriptableObject so)
                    assets.Remove(so);
            }
        }

        static void Disable(MonoBehaviour b, bool active)
        {
            StopCoroutines(b, x => true);
            CancelInvoke(b, null);
            if (active && b.enabled && b.awoken)
                Send(b, "OnDisable");
        }

        static void Forget(Component c)
        {
            if (c is MonoBehaviour b)
                behaviours.Remove(b);
            c.destroyed = true;
        }

        // Instantiate

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Serializer.CopyFields(so, copy, new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                assets.Add(copy);
                return copy;
            }
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject clone;
            suspended++;
            try
            {
                clone = CloneHierarchy(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform))
                        Serializer.CopyFields(c, pair.Value, map);
                clone.name = source.name + "(Clone)";
                if (parent != null)
                    clone.transform.SetParent(parent, worldSpace);
                if (position.HasValue)
                    clone.transform.position = position.Value;
                if (rotation.HasValue)
                    clone.transform.rotation = rotation.Value;
            }
            finally
            {
                suspended--;
            }
            foreach (var g in map.Values.OfType<GameObject>().ToArray())
                suspendedObjects.Remove(g);
            if (suspended == 0)
            {
                foreach (var g in clone.SelfAndDescendants(false).ToArray())
                    foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
                        Activate(b);
            }
            else
                suspendedObjects.AddRange(map.Values.OfType<GameObject>());
            return original is GameObject ? (Object)clone : (Object)map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform.GetType());
            map[source] = go;
            map[source.transform] = go.transform;
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActive(source.activeSelf);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                if (c is Behaviour b)
                    ((Behaviour)copy).enabled = b.enabled;
                go.components.Add(copy);
                if (copy is MonoBehaviour mb)
                    behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
                CloneHierarchy(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        int waitFrame;
        float waitUntil;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool Runs(IEnumerator routine)
        {
            return stack.Contains(routine);
        }

        internal bool Ready(Engine.Phase phase)
        {
            switch (wait)
            {
                case WaitForFixedUpdate _:
                    return phase == Engine.Phase.Fixed;
                case WaitForEndOfFrame _:
                    return phase == Engine.Phase.EndOfFrame;
                case WaitForSeconds _:
                    return phase == Engine.Phase.Update && Time.time >= waitUntil && Time.frameCount > waitFrame;
                case Coroutine c:
                    return c.done && phase == Engine.Phase.Update;
                case AsyncOperation op:
                    return op.isDone && phase == Engine.Phase.Update;
                case CustomYieldInstruction y:
                    return phase == Engine.Phase.Update && Time.frameCount > waitFrame && !y.keepWaiting;
                default:
                    return phase == Engine.Phase.Update && Time.frameCount > waitFrame;
            }
        }

        internal void Advance()
        {
            try
            {
                while (stack.Count > 0)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    var y = top.Current;
                    if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                    {
                        stack.Push(nested);
                        continue;
                    }
                    wait = y;
                    waitFrame = Time.frameCount;
                    if (y is WaitForSeconds s)
                        waitUntil = Time.time + s.seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            done = true;
        }
    }
}
