// Stands in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// object lifetime, Unity's null rules, components, activation, Instantiate and SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public enum SendMessageOptions { RequireReceiver }
    public enum Space { Self = 1 }
    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

    public class Object
    {
        static int nextID;
        readonly int instanceID = ++nextID;
        [NonSerialized] internal bool destroyed;
        string objectName;

        /// <summary>
        /// The stored name is returned even after the object has been destroyed, whereas Unity
        /// throws MissingReferenceException when the name of a destroyed object is read.
        /// </summary>
        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => instanceID;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => instanceID;

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null)) return !Alive(b);
            if (ReferenceEquals(b, null)) return !Alive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (!Alive(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            EngineLoop.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && Alive(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        /// <summary>
        /// The owner is returned even when this component has been destroyed, whereas Unity throws
        /// MissingReferenceException when a destroyed component's gameObject is read.
        /// </summary>
        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }

        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                bool was = isActiveAndEnabled;
                isEnabled = value;
                if (owner != null && owner.activeInHierarchy && this is MonoBehaviour mb && mb.awoken && !destroyed)
                {
                    if (!was && isActiveAndEnabled) EngineLoop.Call(this, "OnEnable");
                    else if (was && !isActiveAndEnabled) EngineLoop.Call(this, "OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled => isEnabled && owner != null && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutines(c => c == routine);
        public void StopAllCoroutines() => EngineLoop.StopCoroutines(c => c.owner == this);

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time);

        public static void print(object message) => Debug.Log(message);
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform transformComponent;
        [NonSerialized] internal bool keptOnLoad, isAsset;
        bool active = true;

        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            transformComponent = rect ? new RectTransform() : new Transform();
            transformComponent.owner = this;
            this.components.Add(transformComponent);
            EngineLoop.Register(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transformComponent = rect ? new RectTransform() : new Transform();
            transformComponent.owner = this;
            components.Add(transformComponent);
        }

        public Transform transform => transformComponent;
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any integer is stored here, while Unity rejects layers outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transformComponent.parentTransform == null || transformComponent.parentTransform.gameObject.activeInHierarchy);
        internal bool IsAsset => transformComponent.root.gameObject.isAsset;
        internal void SetActiveRaw(bool value) => active = value;

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = EngineLoop.ActiveStates(this);
            active = value;
            EngineLoop.ApplyActivation(this, before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// RequireComponent and DisallowMultipleComponent are not honoured in this stub, so each
        /// call adds one instance of exactly the given type. Unity also adds the required
        /// components and refuses a second instance of a component marked
        /// DisallowMultipleComponent.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transformComponent is RectTransform)) transformComponent.ReplaceWithRect();
                return transformComponent;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.owner = this;
            components.Add(component);
            if (activeInHierarchy && !IsAsset && !destroyed) EngineLoop.Wake(component);
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transformComponent.childList.ToArray())
                foreach (GameObject go in child.gameObject.SelfAndDescendants(includeInactive))
                    yield return go;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            SelfAndDescendants(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (Transform t = transformComponent; t != null; t = t.parentTransform)
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.components.OfType<T>());
            return found.ToArray();
        }
        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
                received |= EngineLoop.Call(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go.name != path[0] || !go.activeInHierarchy) continue;
                Transform found = path.Length == 1 ? go.transform : go.transform.Find(string.Join("/", path.Skip(1)));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineLoop.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }
}
