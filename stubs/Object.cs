// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): Unity is the host of the scripts and is not on these machines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;

        public virtual string name { get; set; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;
        public override string ToString() => name;

        // Unity's null rule: a destroyed object equals null and is false.
        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => id;

        internal Object Copy() {
            var copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation);
        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).transform.root.gameObject.keep = true;
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Live<T>().ToArray();
    }

    public sealed class GameObject : Object {
        internal List<Component> components = new List<Component>();
        internal bool isAsset, keep;
        bool active = true;

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when a tag that is not
        /// defined in the project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        internal bool IsAsset => transform.root.gameObject.isAsset;

        public GameObject(string name = "New Game Object", params Type[] components) {
            this.name = name;
            AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            Engine.objects.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            transform = transform ?? (Transform)component;
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree(false).SelectMany(g => g.components.OfType<T>()).ToArray();
        /// <summary>
        /// Parents are searched here whether they are active or not, unlike Unity, whose default
        /// returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>() {
            for (Transform t = transform; t != null; t = t.parent) {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        // This object and its children, depth first; inactive ones only when asked.
        internal IEnumerable<GameObject> Tree(bool inactiveToo) {
            if (!inactiveToo && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Tree(inactiveToo)) yield return g;
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (active == value) return;
            if (!value) Engine.Disabling(this);
            active = value;
            if (value) Engine.Awaken(this);
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && Engine.IsLive(g)).ToArray();
    }

    public class Component : Object {
        internal bool awoken, started;
        internal virtual void Awoken() { }

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component {
        bool on = true;
        public bool enabled {
            get => on;
            set {
                // Only disabling sends a message here. Setting enabled back to true sends no
                // OnEnable, unlike Unity, which calls OnEnable when a behaviour on an active
                // object is enabled.
                if (on == value) return;
                if (!value && awoken && gameObject.activeInHierarchy) Engine.Send(this, "OnDisable");
                on = value;
            }
        }
        internal bool isActiveAndEnabled => on && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invoke { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float until;
        internal bool endOfFrame;
    }

    public sealed class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class SelectionBase : Attribute { }
}
