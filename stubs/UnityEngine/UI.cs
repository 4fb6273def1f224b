// Stand-in for UnityEngine.Events, UnityEngine.UI and UnityEngine.EventSystems: events with the
// scene's wired (persistent) calls, the UI components, layout groups and pointer dispatch.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A call the scene wires: a target, a public method and an optional argument.</summary>
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasArgument;
        public object argument;
    }

    public abstract class UnityEventBase
    {
        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public void AddPersistentCall(Object target, string methodName)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        public void AddPersistentCall(Object target, string methodName, object argument)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasArgument = true, argument = argument });
        }

        internal void InvokePersistent(object dynamicArg, bool hasDynamic)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (call.target == null) continue;
                object arg = call.hasArgument ? call.argument : dynamicArg;
                bool withArg = call.hasArgument || hasDynamic;
                MethodInfo chosen = null;
                foreach (MethodInfo m in call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (m.Name != call.methodName) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (withArg && ps.Length == 1 && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))) { chosen = m; break; }
                    if (ps.Length == 0 || (ps.Length == 1 && ps[0].IsOptional)) chosen = chosen ?? m;
                }
                if (chosen == null) { Debug.LogWarning("Missing method " + call.methodName + " on " + call.target.name); continue; }
                ParameterInfo[] p = chosen.GetParameters();
                object[] args = p.Length == 0 ? new object[0] : new object[] { withArg && (arg == null || p[0].ParameterType.IsInstanceOfType(arg)) ? arg : p[0].DefaultValue };
                try { chosen.Invoke(call.target, args); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            }
        }

        internal UnityEventBase CloneRemapped(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (PersistentCall call in persistentCalls)
            {
                Object target = call.target, mapped;
                if (target != null && map.TryGetValue(target, out mapped)) target = mapped;
                object arg = call.argument;
                if (arg is Object && map.TryGetValue((Object)arg, out mapped)) arg = mapped;
                copy.persistentCalls.Add(new PersistentCall { target = target, methodName = call.methodName, hasArgument = call.hasArgument, argument = arg });
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        /// <summary>Runtime listeners only; the wired calls stay.</summary>
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        internal void Invoke(T0 arg) { InvokePersistent(arg, true); }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class BaseEventData
    {
        public GameObject selectedObject;
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
        internal Vector2 delta;
        internal PointerEventData(EventSystem eventSystem) { }
    }

    /// <summary>Sends the injected taps and drags to the first object, up from the one touched,
    /// whose components handle them.</summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public int pixelDragThreshold = 10;
        internal static GameObject pendingDown, pendingUp, pendingDrag, pendingDrop;
        internal static Vector2 dragStart;
        static GameObject pressed;
        static bool dragging;

        void Awake() { current = this; }

        static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (T c in t.gameObject.GetComponents<T>())
                    if (!(c is Behaviour) || ((Behaviour)(object)c).isActiveAndEnabled) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject go, Action<T> call)
        {
            if (go == null) return;
            foreach (T h in go.GetComponents<T>())
            {
                if (h is Behaviour && !((Behaviour)(object)h).isActiveAndEnabled) continue;
                try { call(h); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }

        internal static Vector2 ScreenOf(GameObject go)
        {
            if (Camera.main == null) return Vector2.zero;
            Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
            return new Vector2(p.x, p.y);
        }

        internal static void Dispatch()
        {
            GameObject down = pendingDown, up = pendingUp, drag = pendingDrag, drop = pendingDrop;
            pendingDown = pendingUp = pendingDrag = pendingDrop = null;
            if (down != null)
            {
                PointerEventData data = new PointerEventData(current) { position = ScreenOf(down), pressPosition = ScreenOf(down), selectedObject = down };
                pressed = Handler<IPointerDownHandler>(down);
                Execute<IPointerDownHandler>(pressed, h => h.OnPointerDown(data));
            }
            if (up != null)
            {
                PointerEventData data = new PointerEventData(current) { position = ScreenOf(up), pressPosition = ScreenOf(up), selectedObject = up };
                Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
                Execute<IPointerClickHandler>(Handler<IPointerClickHandler>(up), h => h.OnPointerClick(data));
                pressed = null;
            }
            if (drag != null && Input.touchCount > 0)
            {
                Vector2 pos = Input.GetTouch(0).position;
                int threshold = current != null ? current.pixelDragThreshold : 10;
                if (dragging || (pos - dragStart).magnitude >= threshold)
                {
                    dragging = true;
                    PointerEventData data = new PointerEventData(current) { position = pos, pressPosition = dragStart, delta = Input.GetTouch(0).deltaPosition, selectedObject = drag };
                    Execute<IDragHandler>(Handler<IDragHandler>(drag), h => h.OnDrag(data));
                }
            }
            if (drop != null)
            {
                Vector2 pos = Input.touchCount > 0 ? Input.GetTouch(0).position : dragStart;
                PointerEventData data = new PointerEventData(current) { position = pos, pressPosition = dragStart, selectedObject = drop };
                if (dragging) Execute<IDropHandler>(Handler<IDropHandler>(drop), h => h.OnDrop(data));
                dragging = false;
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 40;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public void SetNativeSize() { ((RectTransform)transform).sizeDelta = new Vector2(64, 64); }
    }

    /// <summary>Takes the press, as Unity's does, so it does not reach a button behind it.</summary>
    public class Selectable : Behaviour, IPointerDownHandler, IPointerUpHandler
    {
        public void OnPointerDown(PointerEventData eventData) { }
        public void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public GameObject graphic;
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (graphic != null) graphic.SetActive(value);
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData) { isOn = !isOn; }
    }

    /// <summary>At the end of each frame a group splits its size among its active children.</summary>
    public class LayoutGroup : Behaviour
    {
        public TextAnchor childAlignment;

        internal static void LayoutAll()
        {
            foreach (Transform root in Engine.Roots) Layout(root);
        }

        static void Layout(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return;
            LayoutGroup g = t.gameObject.GetComponent<LayoutGroup>();
            if (g != null && g._enabled) g.Arrange((RectTransform)t);
            foreach (Transform child in t.children.ToArray()) Layout(child);
        }

        internal virtual void Arrange(RectTransform rt) { }

        internal static List<RectTransform> ActiveChildren(Transform t)
        {
            List<RectTransform> list = new List<RectTransform>();
            foreach (Transform c in t.children) if (c.gameObject.activeSelf) list.Add((RectTransform)c);
            return list;
        }
    }

    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public bool childForceExpandWidth = true;
        public bool childForceExpandHeight = true;
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override void Arrange(RectTransform rt)
        {
            List<RectTransform> kids = ActiveChildren(rt);
            if (kids.Count == 0) return;
            float w = rt.sizeDelta.x, h = rt.sizeDelta.y, cell = (w - spacing * (kids.Count - 1)) / kids.Count;
            for (int i = 0; i < kids.Count; i++)
            {
                kids[i].sizeDelta = new Vector2(cell, h);
                kids[i].localPosition = new Vector3(-w / 2 + cell / 2 + i * (cell + spacing), 0, kids[i].localPosition.z);
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override void Arrange(RectTransform rt)
        {
            List<RectTransform> kids = ActiveChildren(rt);
            if (kids.Count == 0) return;
            float w = rt.sizeDelta.x, h = rt.sizeDelta.y, cell = (h - spacing * (kids.Count - 1)) / kids.Count;
            for (int i = 0; i < kids.Count; i++)
            {
                kids[i].sizeDelta = new Vector2(w, cell);
                kids[i].localPosition = new Vector3(0, h / 2 - cell / 2 - i * (cell + spacing), kids[i].localPosition.z);
            }
        }
    }

    /// <summary>Holds cell size and spacing; the scene places the cells itself.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
    }

    /// <summary>A drag moves the content sideways and raises onValueChanged.</summary>
    public class ScrollRect : Behaviour, IDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public void OnDrag(PointerEventData eventData)
        {
            content.anchoredPosition = content.anchoredPosition + new Vector2(eventData.delta.x, 0);
            onValueChanged.Invoke(content.anchoredPosition);
        }
    }
}
