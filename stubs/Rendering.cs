// Stand-in for Unity's rendering, animation and particles: no picture is drawn and no clip runs;
// the components keep the state the scripts set and read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Texture : Object {
        public int width, height;
    }

    public class Texture2D : Texture {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object {
        internal Vector2 size;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { name = texture.name, size = new Vector2(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit) };
    }

    public class Material : Object {
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
        public Vector2 GetTextureOffset(string propertyName) => offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero;
        public void SetTextureOffset(string propertyName, Vector2 value) => offsets[propertyName] = value;
        public Vector2 GetTextureScale(string propertyName) => scales.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.one;
        public void SetTextureScale(string propertyName, Vector2 value) => scales[propertyName] = value;
    }

    public class Renderer : Component {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
        /// <summary>
        /// The material is the shared material itself here, while Unity's getter gives the renderer
        /// its own copy. Changes made through it therefore reach every renderer that shares it.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;
        /// <summary>
        /// The bounds are centred on the position and ignore rotation and the sprite's pivot,
        /// unlike Unity's.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, sprite == null ? Vector3.zero : Vector3.Scale(sprite.size, transform.lossyScale));
    }

    public class Camera : Behaviour {
        public float orthographicSize = 5;
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        // An orthographic camera over Screen.width x Screen.height pixels.
        public Vector3 ScreenToWorldPoint(Vector3 p) {
            Vector3 c = transform.position;
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(c.x + (2 * p.x / Screen.width - 1) * halfWidth, c.y + (2 * p.y / Screen.height - 1) * orthographicSize, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) {
            Vector3 c = transform.position;
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(((p.x - c.x) / halfWidth + 1) * Screen.width / 2, ((p.y - c.y) / orthographicSize + 1) * Screen.height / 2, p.z - c.z);
        }
    }

    public class Canvas : Behaviour {
        public Camera worldCamera;
    }

    public static class GUI {
        public static Color color = Color.white;
        public static int depth;
        public static void DrawTexture(Rect position, Texture image) { }
    }

    // OnGUI runs once for each event: every frame has a Layout and a Repaint.
    public enum EventType { Layout, Repaint }

    public class Event {
        public static Event current = new Event();
        public EventType type;
    }

    public class Animator : Behaviour {
        public Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string state;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public void SetFloat(string name, float value) => parameters[name] = value;
        /// <summary>
        /// A trigger stays true here until ResetTrigger, since no transition ever uses it up as it
        /// would in Unity.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => state = stateName;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component {
        internal float duration = 5, simulationSpeed = 1;
        internal bool loop = true, playOnAwake = true;
        bool playing;
        float startTime;

        public struct MainModule {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get => system.duration; set => system.duration = value; }
            public bool loop { get => system.loop; set => system.loop = value; }
            public float simulationSpeed { get => system.simulationSpeed; set => system.simulationSpeed = value; }
            public bool playOnAwake { get => system.playOnAwake; set => system.playOnAwake = value; }
        }

        internal override void Awoken() {
            if (playOnAwake) Play();
        }

        public MainModule main => new MainModule(this);
        float elapsed => (Time.time - startTime) * simulationSpeed;
        // A system that does not loop stops after its duration, in scaled time.
        public bool isPlaying => playing && (loop || elapsed < duration);
        public float time => !isPlaying ? 0 : loop ? elapsed % duration : elapsed;

        public void Play() {
            if (isPlaying) return;
            playing = true;
            startTime = Time.time;
        }
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) => playing = false;
    }
}
