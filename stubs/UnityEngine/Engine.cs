// Stand-in for the Unity engine: the player loop (frames, messages, coroutines, scenes, assets) and
// the host-facing calls that the example and the tests use in place of the Unity player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static List<Action> later = new List<Action>();
        internal static int hold, frame;
        internal static double clock;
        static string pending;

        /// <summary>Every line logged through Debug since the last Reset.</summary>
        public static readonly List<string> log = new List<string>();

        /// <summary>Forgets every object, scene, asset, key, pref and the clock (between tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Concat(assets.Values.OfType<GameObject>()).ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); coroutines.Clear(); assets.Clear(); scenes.Clear(); keys.Clear(); later.Clear(); log.Clear();
            PlayerPrefs.prefs.Clear();
            hold = frame = 0;
            clock = 0;
            Time.deltaTime = 0;
            pending = null;
            // The seed is fixed here, so each run draws the same numbers; Unity seeds its
            // generator differently on each launch.
            Random.InitState(0);
        }

        /// <summary>Adds a scene to the build list; its builder creates the scene's objects.</summary>
        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

        /// <summary>Registers an asset that Resources.Load finds under path.</summary>
        public static T AddAsset<T>(string path, T asset) where T : Object
        {
            assets[path] = asset;
            if (asset is GameObject go)
            {
                go.asset = true;
                objects.Remove(go);
            }
            return asset;
        }

        /// <summary>A new prefab: a GameObject that lives outside the scene, under path in Resources.</summary>
        public static GameObject Prefab(string path) { return AddAsset(path, new GameObject(path.Split('/').Last())); }

        /// <summary>Holds the key down for the next frame.</summary>
        public static void Press(KeyCode key) { keys.Add(key); }

        public static void Load(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keep) go.OnDestroyed();
            var old = new HashSet<GameObject>(objects);
            hold++;
            try { scenes[index].build(); }
            finally { hold--; }
            Console.WriteLine("[" + Time.time.ToString("0.00") + " s] scene " + name);
            foreach (GameObject go in objects.ToArray())
                if (!old.Contains(go) && go.transform.parent == null && go.activeInHierarchy) Activate(go);
        }

        internal static void LoadAtEndOfFrame(string name)
        {
            if (scenes.Any(s => s.name == name)) pending = name;
            else Load(name);
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt = 1f / 30)
        {
            frame++;
            clock += dt;
            Time.deltaTime = dt;
            List<Action> due = later;
            later = new List<Action>();
            foreach (Action action in due)
            {
                try { action(); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
            MonoBehaviour[] all = objects.ToArray().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour mb in all)
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            // FixedUpdate runs exactly once per Step here, whatever dt is; Unity runs it zero or
            // more times a frame, on its fixed timestep.
            Each(all, "FixedUpdate");
            Each(all, "Update");
            RunCoroutines(false);
            Each(all, "LateUpdate");
            RunCoroutines(true);
            keys.Clear();
            if (pending != null)
            {
                string name = pending;
                pending = null;
                Load(name);
            }
        }

        /// <summary>Runs frames of 1/30 s for the given seconds.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 30); i++) Step();
        }

        static void Each(MonoBehaviour[] all, string message)
        {
            foreach (MonoBehaviour mb in all)
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, message);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (endOfFrame ? c.wait is WaitForEndOfFrame : Ready(c)) Resume(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine c)
        {
            if (c.wait is WaitForEndOfFrame || c.frame == frame) return false;
            // Any other yielded value, including null, WaitForFixedUpdate, a nested IEnumerator or
            // a Coroutine, resumes on the next frame here; Unity waits for a yielded IEnumerator
            // or Coroutine to finish first.
            return !(c.wait is WaitForSeconds) || clock >= c.until - 1e-6;
        }

        internal static void Resume(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogError(e.ToString());
                return;
            }
            c.wait = c.routine.Current;
            c.frame = frame;
            if (c.wait is WaitForSeconds w) c.until = clock + w.seconds;
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (!c.destroyed && go.activeInHierarchy) Wake(c);
            foreach (Transform child in go.transform)
                if (child.gameObject.active) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
            foreach (Transform child in go.transform)
                if (child.gameObject.active) Deactivate(child.gameObject);
        }

        internal static void Changed(GameObject go, bool before)
        {
            if (hold > 0 || before == go.activeInHierarchy) return;
            if (before) Deactivate(go);
            else Activate(go);
        }

        /// <summary>Calls the named method, of any access level, if the behaviour has one for these arguments.</summary>
        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo method = Find(mb.GetType(), name, args.Length);
            if (method == null) return false;
            try { method.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
            return true;
        }

        internal static MethodInfo Find(Type type, string name, int count)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Calls the method on every behaviour of every active object, as network callbacks arrive.</summary>
        internal static void Broadcast(string name, params object[] args)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                        if (!mb.destroyed) Call(mb, name, args);
        }

        /// <summary>Copies the hierarchy with its serialized field values; references inside it point at the copy.</summary>
        internal static GameObject Clone(GameObject source, Transform parent, Action<GameObject> before)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            hold++;
            try
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                // This callback runs before Awake and OnEnable, a step that Unity's Instantiate
                // doesn't offer.
                before?.Invoke(copy);
            }
            finally { hold--; }
            if (hold == 0 && copy.activeInHierarchy) Activate(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
                if (!(c is Transform))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType());
                    n.gameObject = go;
                    go.components.Add(n);
                    map[c] = n;
                }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>
        /// Public fields marked NonSerialized are copied here too; Unity's serializer skips them,
        /// so in Unity a clone keeps the value its field initializer gives.
        /// </summary>
        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour b) ((Behaviour)target)._enabled = b.enabled;
            for (Type t = source.GetType(); t != typeof(Component) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serialized(f.FieldType))
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        /// <summary>Serialized fields left null get what the engine's serializer gives them: "", an empty array or list, a new object.</summary>
        internal static void Init(Component c)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && f.GetValue(c) == null && Serialized(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType))
                        f.SetValue(c, f.FieldType == typeof(string) ? "" : f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
        }

        /// <summary>
        /// Every value type counts as serialized here; Unity serializes a custom struct only when
        /// it is marked Serializable.
        /// </summary>
        static bool Serialized(Type t)
        {
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
                || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || t.IsDefined(typeof(SerializableAttribute));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            Type type = value?.GetType();
            if (type != null && !type.IsPrimitive && !type.IsEnum && type != typeof(string) && (type.IsValueType || type.IsDefined(typeof(SerializableAttribute))))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }
}
