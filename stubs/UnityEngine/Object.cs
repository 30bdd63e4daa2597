// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// Two distinct destroyed objects compare equal here because both count as null, while
        /// Unity compares them by identity and gives false.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        internal virtual void OnDestroyed() { destroyed = true; }

        /// <summary>
        /// Destruction happens at once, running OnDisable and OnDestroy on awoken behaviours and
        /// removing components before Destroy returns. Unity waits until the end of the current
        /// frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj) obj.OnDestroyed();
        }

        /// <summary>
        /// Any object in a hierarchy marks its root to be kept, whereas Unity acts only on root
        /// objects and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>The components of type T on active objects, in the order the objects were made.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.ToArray().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.Where(c => !c.destroyed).OfType<T>()).ToArray();
        }

        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            return Engine.Clone(original, parent, null);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset, keep;

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name = "New Game Object", params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
            foreach (Type type in types.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool before = activeInHierarchy;
            active = value;
            Engine.Changed(this, before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            Engine.Init(c);
            components.Add(c);
            if (activeInHierarchy && Engine.hold == 0) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return components.Where(c => !c.destroyed).OfType<T>().Concat(transform.children.ToArray()
                .SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed)
                    Engine.Call(mb, methodName, value == null ? new object[0] : new[] { value });
        }

        internal override void OnDestroyed()
        {
            if (activeInHierarchy) Engine.Deactivate(this);
            destroyed = true;
            foreach (Transform child in transform) child.gameObject.OnDestroyed();
            foreach (Component c in components.ToArray()) c.OnDestroyed();
            transform.parent?.children.Remove(transform);
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

        internal override void OnDestroyed()
        {
            if (destroyed) return;
            if (this is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabled && gameObject.activeInHierarchy) Engine.Call(mb, "OnDisable");
                Engine.Call(mb, "OnDestroy");
            }
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy && Engine.hold == 0)
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(c);
            Engine.Resume(c);
            return c;
        }

        /// <summary>Starts the behaviour's coroutine method of that name, of any access level.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Find(GetType(), methodName, 0).Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs, while Unity's CreateInstance also calls Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped, while Unity's attribute keeps it in a tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.Serialization { }
namespace UnityEngine.Networking { }
