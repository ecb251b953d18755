// Stand-in for the Unity player loop: messages, frames, coroutines, Instantiate, Destroy, prefabs
// and scene loading. The example program calls its host members (marked "host") as Unity's editor
// and player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        internal sealed class Invoke {
            internal MonoBehaviour owner;
            internal string method;
            internal float next, rate;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Invoke> invokes = new List<Invoke>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static int pendingScene = -1;
        static List<Component> behaviours = new List<Component>();
        static List<Component> awakeQueue;
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;
        static float fixedSteps;

        // FixedUpdate and the physics step keep this step of game time, whatever the time scale.
        internal const float FixedStep = 1f / 60;

        // host: the scene builder Unity would load for a build index
        public static void AddScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        // host: makes a new GameObject a prefab asset; call it before adding components
        public static GameObject Asset(GameObject gameObject) {
            gameObject.isAsset = true;
            return gameObject;
        }

        // host: an asset that Resources.Load finds under path
        public static void AddResource(string path, Object asset) => resources[path] = asset;

        // host: runs n frames of the player loop
        public static void Frames(int n) {
            for (int i = 0; i < n; i++) Frame();
        }

        // host: the objects in the scene (and kept across scenes), active or not
        public static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.IsAsset).ToList();

        // host: a message to every script in the scene, as the player sends OnApplicationPause
        public static void Broadcast(string message, object arg) {
            foreach (GameObject g in objects.Where(IsLive).ToList()) SendAll(g, message, arg);
        }

        // host, for tests: clears every object, scene, asset, input and time
        public static void Reset() {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear();
            scenes.Clear(); resources.Clear();
            pendingScene = -1;
            frame = 0;
            fixedSteps = 0;
            SceneManager.Reset(); Input.Reset(); Time.Reset(); Physics2D.Reset();
        }

        static void Frame() {
            Input.BeginFrame();
            RunStarts();
            for (fixedSteps += Time.deltaTime / FixedStep; fixedSteps > 0.999f; fixedSteps--) {
                Each("FixedUpdate");
                Physics2D.Step(FixedStep);
            }
            Each("Update");
            RunCoroutines(false);
            foreach (Invoke invoke in invokes.ToList()) {
                if (invoke.owner.destroyed) invokes.Remove(invoke);
                else if (Time.time >= invoke.next && invoke.owner.isActiveAndEnabled) {
                    invoke.next += invoke.rate;
                    Send(invoke.owner, invoke.method);
                }
            }
            // This stub calls OnGUI only for one Layout and one Repaint event each frame. Unity
            // also calls it for every input event, such as a mouse button or a key press.
            foreach (EventType type in new[] { EventType.Layout, EventType.Repaint }) {
                Event.current.type = type;
                Each("OnGUI");
            }
            RunCoroutines(true);
            foreach (var d in doomed.Where(d => d.at <= Time.time).ToList()) {
                doomed.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingScene >= 0) {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
            Input.EndFrame();
            frame++;
            Time.Advance();
        }

        static void RunStarts() {
            for (bool again = true; again;) {
                again = false;
                foreach (Component b in behaviours.ToList()) {
                    if (b.awoken && !b.started && !b.destroyed && ((Behaviour)b).isActiveAndEnabled) {
                        b.started = again = true;
                        Send(b, "Start");
                    }
                }
            }
        }

        static void Each(string message) {
            foreach (Component b in behaviours.ToList())
                if (b.started && !b.destroyed && ((Behaviour)b).isActiveAndEnabled) Send(b, message);
        }

        static void LoadScene(int index) {
            if (!scenes.TryGetValue(index, out var scene)) {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded");
                return;
            }
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep && !g.isAsset).ToList()) DestroyNow(g);
            SceneManager.active = new Scene(index, scene.name);
            awakeQueue = new List<Component>();
            scene.build();
            List<Component> queue = awakeQueue;
            awakeQueue = null;
            foreach (Component c in queue) if (IsLive(c.gameObject)) Awake(c);
            Console.WriteLine("scene " + index + " " + scene.name + " loaded");
            SceneManager.Loaded();
        }

        internal static bool IsLive(GameObject g) => !g.destroyed && !g.IsAsset && g.activeInHierarchy;
        internal static List<T> Live<T>() => objects.Where(IsLive).SelectMany(g => g.components.OfType<T>()).ToList();

        internal static void Added(Component c) {
            if (c is MonoBehaviour) behaviours.Add(c);
            if (IsLive(c.gameObject)) Awake(c);
        }

        internal static void Awaken(GameObject g) {
            if (!IsLive(g)) return;
            foreach (GameObject x in g.Tree(false).ToList())
                foreach (Component c in x.components.ToList()) Awake(c);
        }

        static void Awake(Component c) {
            if (c.awoken) return;
            if (awakeQueue != null) {
                if (!awakeQueue.Contains(c)) awakeQueue.Add(c);
                return;
            }
            c.awoken = true;
            c.Awoken();
            Send(c, "Awake");
        }

        internal static void Disabling(GameObject g) {
            if (!IsLive(g)) return;
            foreach (GameObject x in g.Tree(false).ToList())
                foreach (Behaviour b in x.components.OfType<MonoBehaviour>().ToList())
                    if (b.awoken && b.enabled) Send(b, "OnDisable");
        }

        // Calls a message by name on one script, public or not; Unity logs what it throws and goes on.
        internal static void Send(Component c, string message, params object[] args) {
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo method)) methods[key] = method = FindMessage(c.GetType(), message);
            if (method == null) return;
            try {
                method.Invoke(c, method.GetParameters().Length == 0 ? null : args);
            } catch (TargetInvocationException e) {
                Debug.LogError(Describe(e.InnerException));
            }
        }

        internal static string Describe(Exception e) =>
            e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n')[0].Trim();

        static MethodInfo FindMessage(Type type, string message) {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == message);
                if (m != null) return m;
            }
            return null;
        }

        internal static void SendAll(GameObject g, string message, object arg) {
            if (g.destroyed) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Send(b, message, arg);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            var c = new Coroutine { owner = owner, routine = routine };
            if (Resume(c)) coroutines.Add(c);
            return c;
        }

        static bool Resume(Coroutine c) {
            try {
                if (!c.routine.MoveNext()) return false;
            } catch (Exception e) {
                Debug.LogError(Describe(e));
                return false;
            }
            object wait = c.routine.Current;
            c.frame = frame;
            // Only WaitForSeconds and WaitForEndOfFrame are told apart. Any other yielded value,
            // including a nested IEnumerator or a Coroutine, waits just one frame here, where
            // Unity waits until that nested routine finishes. For example, a WaitForSeconds of 0.5
            // yielded at Time.time 2 resumes on the first later frame whose Time.time is at least
            // 2.5.
            c.until = wait is WaitForSeconds w ? Time.time + w.seconds : 0;
            c.endOfFrame = wait is WaitForEndOfFrame;
            return true;
        }

        static void RunCoroutines(bool endOfFrame) {
            foreach (Coroutine c in coroutines.ToList()) {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (c.endOfFrame == endOfFrame && (endOfFrame || (c.frame < frame && Time.time >= c.until)) && !Resume(c))
                    coroutines.Remove(c);
            }
        }

        internal static void Destroy(Object obj, float delay) {
            if (obj) doomed.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj) {
            if (!obj) return;
            if (obj is GameObject g) {
                List<GameObject> tree = g.Tree(true).ToList();
                var live = tree.ToDictionary(x => x, IsLive);
                foreach (GameObject x in tree)
                    foreach (Component c in x.components.ToList()) Kill(c, live[x]);
                foreach (GameObject x in tree) {
                    x.destroyed = true;
                    objects.Remove(x);
                }
                g.transform.parent?.children.Remove(g.transform);
            } else if (obj is Component c) {
                Kill(c, IsLive(c.gameObject));
                c.gameObject.components.Remove(c);
            } else obj.destroyed = true;
        }

        static void Kill(Component c, bool live) {
            if (live && c.awoken && c is MonoBehaviour b) {
                if (b.enabled) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            c.destroyed = true;
            behaviours.Remove(c);
        }

        // Instantiate: copies the object with its children and components; references into the
        // copied tree point at the copy, lists and events are new ones.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
            if (original is Component component) {
                var copy = (GameObject)Clone(component.gameObject, position, rotation);
                return copy.components[component.gameObject.components.IndexOf(component)];
            }
            // Any other Object, such as an AudioClip, comes back as the same instance here, while
            // Unity's Instantiate returns a new copy of it.
            if (!(original is GameObject source)) return original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (GameObject g in source.Tree(true)) {
                map[g] = g.Copy();
                foreach (Component c in g.components) map[c] = c.Copy();
            }
            foreach (object copy in map.Values.ToList()) Remap(copy, map);
            var root = (GameObject)map[source];
            root.isAsset = root.keep = false;
            root.name = source.name + "(Clone)";
            root.transform.parentT = null;
            root.transform.position = position ?? source.transform.position;
            root.transform.rotation = rotation ?? source.transform.rotation;
            foreach (object copy in map.Values) {
                if (copy is GameObject g) objects.Add(g);
                else if (copy is Component c) {
                    c.awoken = c.started = false;
                    if (c is MonoBehaviour) behaviours.Add(c);
                }
            }
            Awaken(root);
            return root;
        }

        static void Remap(object o, Dictionary<object, object> map) {
            for (Type t = o.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsValueType) f.SetValue(o, Map(f.GetValue(o), map));
        }

        static object Map(object value, Dictionary<object, object> map) {
            if (value == null || value is string) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is UnityEventBase e) return e.Copy(x => Map(x, map));
            if (value is System.Delegate d) return MapDelegate(d, map);
            if (value is Array array) {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(array.GetValue(i), map), i);
                return copy;
            }
            Type type = value.GetType();
            // Instances of a plain non-generic class that are not in the copied tree stay shared
            // between the original and the copy. Unity's Instantiate gives a serializable plain
            // class its own copy.
            if (!type.IsGenericType) return value;
            if (value is IDictionary dictionary) {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary) copy[Map(entry.Key, map)] = Map(entry.Value, map);
                return copy;
            }
            if (value is IList list) {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(Map(item, map));
                return copy;
            }
            return value;
        }

        // A listener on a copied object, or a lambda that captures one, calls the copy.
        static object MapDelegate(System.Delegate d, Dictionary<object, object> map) {
            System.Delegate[] calls = d.GetInvocationList();
            if (calls.Length > 1) return System.Delegate.Combine(calls.Select(c => (System.Delegate)MapDelegate(c, map)).ToArray());
            object target = d.Target;
            if (target == null) return d;
            if (!map.TryGetValue(target, out object mapped)) {
                if (!target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)) return d;
                mapped = map[target] = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
                Remap(mapped, map);
            }
            return System.Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
        }
    }
}
