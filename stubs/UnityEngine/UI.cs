// Stand-in for Unity UI (Text, Image, Button, Slider), UnityEvent/UnityAction, the EventSystems
// pointer types, RectTransformUtility and SceneManager: state only, no drawing. A UnityEvent keeps its
// persistent calls (target, method, argument) as a scene file does, so Instantiate carries them over.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Headless;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;
    }

    [Serializable]
    public class UnityEventBase
    {
        public List<PersistentCall> calls = new List<PersistentCall>();

        /// <summary>What a scene file holds for an inspector-set listener; argument is the value typed there.</summary>
        public void AddPersistentCall(Object target, string methodName, string argument = null) =>
            calls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

        protected void InvokePersistent(object dynamicArgument)
        {
            foreach (var call in calls.ToArray())
            {
                var method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == call.methodName && m.GetParameters().Length == (call.argument != null || dynamicArgument != null ? 1 : 0))
                    ?? call.target.GetType().GetMethod(call.methodName, Type.EmptyTypes);
                if (method == null) { Engine.LogError("No method " + call.methodName + " on " + call.target.GetType().Name); continue; }
                var parameters = method.GetParameters();
                object[] args = parameters.Length == 0 ? null
                    : new[] { call.argument != null ? Convert.ChangeType(call.argument, parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) : dynamicArgument };
                try { method.Invoke(call.target, args); }
                catch (TargetInvocationException e) { Engine.LogError(call.target.GetType().Name + "." + call.methodName + ": " + e.InnerException); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] UnityAction listeners;
        /// <summary>
        /// There is no RemoveListener or RemoveAllListeners here, though Unity has both.
        /// </summary>
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() { InvokePersistent(null); listeners?.Invoke(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Runs only persistent calls; this event has no AddListener, unlike Unity's
        /// UnityEvent&lt;T0&gt;.
        /// </summary>
        public void Invoke(T0 arg0) => InvokePersistent(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Button : Behaviour
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Behaviour
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();
        public float value
        {
            get => m_Value;
            set
            {
                // The range is fixed at 0 to 1, with no minValue, maxValue or wholeNumbers as on
                // Unity's Slider.
                float v = Mathf.Clamp01(value);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }
    }
}

namespace UnityEngine
{
    /// <summary>UI sits in screen space here, so a rect's local point is the offset from its position.</summary>
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores cam and the rect's rotation and scale and always returns true, where Unity
            // casts a ray through cam onto the rect's plane.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestScene(sceneName);
    }
}
