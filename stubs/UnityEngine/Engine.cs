// Stand-in for the Unity engine (not Unity's code): the player loop, scenes and the host API that plays
// the engine's part for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static string pendingLoad;
        static AsyncOperation pendingOperation;
        static bool initialized;
        static int hold;
        internal static float time, fixedTime, deltaTime;
        internal static int frameCount;
        internal static string activeScene = string.Empty;

        internal class Invocation { internal MonoBehaviour owner; internal string method; internal float at; }

        /// <summary>Game time that one frame advances; 1/60 s unless set.</summary>
        public static float FrameStep = 1f / 60f;

        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitCalled { get; internal set; }

        /// <summary>Exceptions thrown by the scripts' messages and coroutines; the player logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Registers a scene: the builder makes its objects and sets their fields before any Awake.</summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
        }

        /// <summary>Loads a scene at once, as Application.LoadLevel does at the end of a frame; a name that is not
        /// registered is refused with an error and the current scene stays.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            activeScene = name;
            hold++;
            try { build(); }
            finally { hold--; }
            if (!initialized)
            {
                initialized = true;
                // These methods run before the scene's Awake and OnEnable calls, and any load type
                // given to the attribute is not read; Unity runs the default after-scene-load ones
                // after Awake has been called.
                var methods = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")).SelectMany(SafeTypes)
                    .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false));
                foreach (MethodInfo m in methods) Guard(() => m.Invoke(null, null));
            }
            foreach (GameObject go in objects.ToArray()) Activate(go);
            int index = sceneOrder.IndexOf(name);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.gameObject.activeInHierarchy) Call(mb, "OnLevelWasLoaded", index);
            DestroyDue();
        }

        static void DestroyDue()
        {
            foreach (var d in pendingDestroys.ToArray())
                if (d.Value <= time + 1e-5f) { pendingDestroys.Remove(d); DestroyNow(d.Key); }
        }

        static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            pendingLoad = name;
            pendingOperation = op;
        }

        /// <summary>Runs one frame: fixed steps with physics, Start, Update, Invokes and coroutines, LateUpdate,
        /// OnGUI, then the destroys and scene loads asked for during the frame.</summary>
        public static void RunFrame()
        {
            frameCount++;
            deltaTime = FrameStep;
            time += FrameStep;
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Step();
                deltaTime = FrameStep;
            }
            // Start runs after this frame's fixed steps, and Each skips scripts that have not
            // started, so a new script gets no FixedUpdate in its first frame; Unity calls Start
            // before a script's first FixedUpdate.
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Running(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
            Each("Update");
            RunInvokes();
            RunCoroutines();
            Each("LateUpdate");
            GUI.BeginFrame();
            Each("OnGUI");
            Input.EndFrame();
            DestroyDue();
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                AsyncOperation op = pendingOperation;
                pendingLoad = null;
                pendingOperation = null;
                LoadScene(name);
                if (op != null) op.isDone = true;
            }
        }

        /// <summary>Runs frames until that much game time has passed.</summary>
        public static void RunSeconds(float seconds)
        {
            for (int i = Mathf.CeilToInt(seconds / FrameStep - 1e-3f); i > 0; i--) RunFrame();
        }

        /// <summary>Clears the whole world, as a new start of the program: objects, scenes, time, input, physics,
        /// GUI, screen and render settings and the cached prefs; the next load runs the [RuntimeInitializeOnLoadMethod] methods again.</summary>
        public static void Clear()
        {
            foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear();
            scenes.Clear(); sceneOrder.Clear(); Exceptions.Clear();
            pendingLoad = null; pendingOperation = null; initialized = false; QuitCalled = false;
            time = fixedTime = 0f; deltaTime = FrameStep; frameCount = 0; activeScene = string.Empty;
            Physics.Clear(); Input.Clear(); GUI.Clear(); PlayerPrefs.Unload(); Screen.Reset(); RenderSettings.Reset();
            Application.runInBackground = false;
        }

        static bool Running(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Running(mb)) Call(mb, message);
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.at > time + 1e-5f) continue;
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Call(inv.owner, inv.method);
            }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more || c.done) { c.done = true; coroutines.Remove(c); return; }
            c.waitingFor = c.routine.Current;
            c.yieldedFrame = frameCount;
            if (c.waitingFor is WaitForSeconds w) c.resumeAt = time + w.seconds;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) { coroutines.Remove(c); continue; }
                // Any other yielded value, null included, resumes in a later frame at this point
                // after Update; in Unity, WaitForEndOfFrame resumes at the end of the same frame
                // and WaitForFixedUpdate after a fixed step.
                bool due = c.waitingFor is WaitForSeconds ? c.resumeAt <= time + 1e-5f
                    : c.waitingFor is Coroutine inner ? inner.done
                    : c.waitingFor is AsyncOperation op ? op.isDone
                    : c.yieldedFrame < frameCount;
                if (due) Step(c);
            }
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Exceptions.Add(e);
                Console.Error.WriteLine(e);
            }
        }

        /// <summary>The method of that name on the class or its bases, public or not, whose parameters fit.</summary>
        internal static MethodInfo Find(Type type, string name, object[] args)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && Fits(m.GetParameters(), args)) return m;
            return null;
        }

        static bool Fits(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
                if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
            return true;
        }

        internal static bool Call(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), message, args) ?? (args.Length > 0 ? Find(mb.GetType(), message, new object[0]) : null);
            if (m == null) return false;
            Guard(() => m.Invoke(mb, m.GetParameters().Length == 0 ? null : args));
            return true;
        }

        internal static bool Call(Behaviour b, string message) { return b is MonoBehaviour mb && Call(mb, message, new object[0]); }

        internal static bool Message(GameObject go, string message, object value)
        {
            bool answered = false;
            object[] args = value == null ? new object[0] : new[] { value };
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                answered |= Call(mb, message, args);
            return answered;
        }

        /// <summary>Awake and OnEnable where due, for the active part of the hierarchy under go.</summary>
        internal static void Activate(GameObject go)
        {
            if (hold > 0 || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.awoken)
                {
                    c.awoken = true;
                    if (c is MonoBehaviour mb) Call(mb, "Awake");
                    else if (c is AudioSource s && s.playOnAwake && s.enabled) s.Play();
                }
                if (c is Behaviour b && b.enabled && !b.onEnabled && !c.destroyed) { b.onEnabled = true; Call(b, "OnEnable"); }
            }
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!wasActive && go.activeInHierarchy) Activate(go);
            else if (wasActive && !go.activeInHierarchy) Deactivate(go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
            coroutines.RemoveAll(c => c.owner.gameObject == go && (c.done = true));
            invokes.RemoveAll(i => i.owner.gameObject == go);
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                if (go.activeInHierarchy) Deactivate(go);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
                if (c is MonoBehaviour mb)
                {
                    coroutines.RemoveAll(co => co.owner == mb && (co.done = true));
                    invokes.RemoveAll(i => i.owner == mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        internal static IEnumerable<Object> Live(Type type)
        {
            // Asking for Object gives only the active game objects here, without their components;
            // a Unity search by the Object type returns components too.
            if (type == typeof(GameObject) || type == typeof(Object))
                return objects.Where(o => o.activeInHierarchy);
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType);
        }

        /// <summary>Instantiate: copies the whole hierarchy with its components' fields; references into the copied
        /// hierarchy point at the copy.</summary>
        internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            hold++;
            GameObject root;
            try
            {
                root = CopyObject(source, map);
                root.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, from.GetType(), map);
            }
            finally { hold--; }
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            Activate(root);
            return (Object)map[original];
        }

        static GameObject CopyObject(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform t = copy.transform, s = source.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in s.children)
            {
                Transform ct = CopyObject(child.gameObject, map).transform;
                ct.parent = t;
                ct.localPosition = child.localPosition; ct.localRotation = child.localRotation; ct.localScale = child.localScale;
            }
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            if (to is Behaviour b) b.enabled = ((Behaviour)from).enabled;
            // Every instance field is copied, public or private, serialized or not; Unity's
            // Instantiate copies only serialized fields and leaves the rest as the new component's
            // own initializers set them.
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is ValueType || value is Delegate) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            Type type = value.GetType();
            if (type.IsDefined(typeof(SerializableAttribute), true))
            {
                if (map.TryGetValue(value, out object done)) return done;
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, type, map);
                return copy;
            }
            // An object of a class without [Serializable] is shared by the original and the copy;
            // Unity does not serialize such a field, so a clone there keeps the value its own
            // initializer gives.
            return value;
        }
    }
}
