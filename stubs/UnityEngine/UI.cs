// Stand-in for UnityEngine.UI, .Events, .EventSystems, .AI and .SceneManagement: the controls,
// events, pointer, navigation agent and scene loading that the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// current is one fixed static instance in this stub and is never null, whereas Unity returns
    /// the scene's active EventSystem. IsPointerOverGameObject here only reads a host flag, where
    /// Unity asks its input module.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        [NonSerialized] protected readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() { listeners.Clear(); }
        internal void AddVoid(UnityAction call) { listeners.Add(call); }

        /// <summary>A copy for a cloned object: listeners on objects of the cloned hierarchy move to their copies.</summary>
        internal UnityEventBase CloneWith(IDictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in listeners)
            {
                if (d.Target is Object o && map.TryGetValue(o, out Object mapped))
                    copy.listeners.Add(Delegate.CreateDelegate(d.GetType(), mapped, d.Method));
                else copy.listeners.Add(d);
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToList()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in listeners.ToList())
            {
                if (d is UnityAction<T0> a) a(arg0);
                else ((UnityAction)d)();
            }
        }
    }

    /// <summary>Wires a method with no argument to an event, as a scene's inspector does.</summary>
    public static class UnityEventTools
    {
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) { unityEvent.AddVoid(call); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static readonly EventSystem pointer = new EventSystem();
        public static EventSystem current { get { return pointer; } }
        /// <summary>Whether the host's pointer is over a UI element.</summary>
        public bool IsPointerOverGameObject() { return EngineHost.pointerOverUI; }
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored here, whereas Unity's event data keeps it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Material material;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); } }
    }

    public class Selectable : EventSystems.UIBehaviour { }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;

        public ToggleGroup group
        {
            get { return m_Group; }
            set { m_Group = value; if (m_IsOn && value != null) value.SwitchOthersOff(this); }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.SwitchOthersOff(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : EventSystems.UIBehaviour
    {
        internal void SwitchOthersOff(Toggle on)
        {
            foreach (GameObject go in EngineHost.SceneObjects().ToList())
                foreach (Toggle t in go.GetComponents<Toggle>())
                    if (t != on && t.group == this && t.isOn) t.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f;
        public float maxValue = 1f;
        [SerializeField] float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        [SerializeField] int m_Value;

        /// <summary>Clamped to the options, and the chosen option's text shows in the caption.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                // Unlike Unity's Dropdown, setting the value here fires no onValueChanged, because
                // this stub has no such event.
                m_Value = Math.Max(0, Math.Min(value, options.Count - 1));
                if (captionText != null) captionText.text = options.Count > 0 ? options[m_Value].text : "";
            }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves its object straight toward the destination at speed while not stopped.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        /// <summary>
        /// acceleration and angularSpeed are never read here. Unlike Unity's agent, which plans a
        /// path over the NavMesh, this one moves straight at full speed from the first tick.
        /// SetDestination always reports success.
        /// </summary>
        public float acceleration = 8f;
        public float stoppingDistance;
        [NonSerialized] Vector3 destination;
        [NonSerialized] bool hasDestination, stopped;

        public bool hasPath { get { return hasDestination; } }
        public float remainingDistance { get { return hasDestination ? Vector3.Distance(transform.position, destination) : 0f; } }
        public Vector3 velocity { get { return hasDestination && !stopped ? (destination - transform.position).normalized * speed : Vector3.zero; } }

        /// <summary>The agent keeps to the ground it stands on: the destination takes its height.</summary>
        public bool SetDestination(Vector3 target)
        {
            destination = new Vector3(target.x, transform.position.y, target.z);
            hasDestination = true;
            return true;
        }
        public void Stop() { stopped = true; }
        public void Resume() { stopped = false; }

        internal override void EngineTick(float deltaTime)
        {
            if (!hasDestination || stopped) return;
            transform.position = Vector3.MoveTowards(transform.position, destination, speed * deltaTime);
            if (remainingDistance <= Math.Max(stoppingDistance, 1e-3f)) hasDestination = false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Progress rises over a few frames and holds at 0.9 until activation is allowed.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            EngineHost.AddLoad(op);
            return op;
        }
    }
}
