// Stand-in for Unity UI (UnityEngine.UI), its events (UnityEngine.Events) and the event system
// (UnityEngine.EventSystems): nothing is laid out or drawn; the example clicks buttons by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase {
        internal List<Delegate> calls = new List<Delegate>();
        internal UnityEventBase Copy(Func<object, object> map) {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(c => (Delegate)map(c)).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() {
            foreach (UnityAction call in calls.ToList()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) {
            foreach (UnityAction<T0> call in calls.ToList()) call(arg0);
        }
    }
}

namespace UnityEngine.UI {
    public class Graphic : MonoBehaviour {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic {
        public string text;
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        public bool interactable = true;
        public Transition transition = Transition.ColorTint;
        /// <summary>
        /// Only the flag counts here; Unity's IsInteractable also returns false when a parent
        /// CanvasGroup disallows interaction.
        /// </summary>
        public bool IsInteractable() => interactable;
    }

    public class Button : Selectable {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn {
            get => on;
            set {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem {
        /// <summary>
        /// Never null in this stub; Unity's EventSystem.current is null while no EventSystem is
        /// active.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();
        // No UI is laid out, so no finger is over it.
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}
