// Stand-in for the Unity engine: UI components, events and pointer input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        readonly List<(Object target, string method, object argument)> persistent = new List<(Object, string, object)>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        /// <summary>A call stored with the scene, as the engine's inspector stores it: a target,
        /// a method name and an optional argument. A copied object's calls point at the copy.</summary>
        public void AddPersistentListener(Object target, string method, object argument = null)
        {
            persistent.Add((target, method, argument));
        }

        public void Invoke()
        {
            foreach (var (target, method, argument) in persistent.ToList())
            {
                if (target == null) continue;
                MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .First(x => x.Name == method && x.GetParameters().Length == (argument == null ? 0 : 1));
                try { m.Invoke(target, argument == null ? null : new[] { argument is Nothing ? null : argument }); }
                catch (TargetInvocationException e) { EngineLoop.Report(e.InnerException); }
            }
            foreach (UnityAction call in listeners.ToList())
            {
                try { call(); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
        }

        internal UnityEvent CopyWith(Func<Object, Object> remap)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (var (target, method, argument) in persistent)
                copy.persistent.Add((remap(target), method, argument is Object o ? remap(o) : argument));
            return copy;
        }

        /// <summary>Stands for a null object argument of a persistent call.</summary>
        public sealed class Nothing { public static readonly Nothing Value = new Nothing(); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
        public bool supportRichText = true;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Animator animator { get { return GetComponent<Animator>(); } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        string value = "";
        /// <summary>The Text that shows what was typed.</summary>
        public Text textComponent;

        public string text
        {
            get { return value; }
            set
            {
                this.value = value ?? "";
                if (textComponent != null) textComponent.text = this.value;
            }
        }
    }

    public class CanvasScaler : Behaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode;
    }

    public class GraphicRaycaster : Behaviour
    {
        /// <summary>Active graphics under this object whose screen rectangle holds the pointer,
        /// topmost (last drawn) first.</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            // Only the enabled flag and the rectangle are checked, and order follows the
            // hierarchy, whereas Unity also honours raycastTarget and sorts by canvas and depth.
            foreach (Graphic g in GetComponentsInChildren<Graphic>().Reverse())
                if (g.enabled && g.transform is RectTransform r && r.ScreenRect().Contains(eventData.position))
                    resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public int pointerId = -1;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    /// <summary>The host's mouse: a press, drag or release reaches the active handlers in the next
    /// frame, after input is read and before Update.</summary>
    public static class PointerInput
    {
        enum Kind { Down, Drag, Up }
        static readonly List<(Kind kind, Vector2 position)> queue = new List<(Kind, Vector2)>();
        static readonly HashSet<Component> inside = new HashSet<Component>();
        static Vector2 position;

        public static void Press(Vector2 screenPosition) { Queue(Kind.Down, screenPosition, true); }
        public static void Drag(Vector2 screenPosition) { Queue(Kind.Drag, screenPosition, true); }
        public static void Release() { Queue(Kind.Up, position, false); }

        static void Queue(Kind kind, Vector2 at, bool pressed)
        {
            position = at;
            Input.SetMouse(pressed);
            queue.Add((kind, at));
        }

        /// <summary>A click on the object: its IPointerClickHandler components.</summary>
        public static bool Click(GameObject target)
        {
            // Calls the handlers directly, with no press, release or hit test, unlike a click
            // through Unity's EventSystem.
            var handlers = target.components.OfType<IPointerClickHandler>().ToList();
            foreach (var h in handlers) h.OnPointerClick(new PointerEventData { position = position });
            return handlers.Count > 0;
        }

        static List<T> Handlers<T>()
        {
            return GameObject.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => !(c is Behaviour b) || b.enabled).OfType<T>().ToList();
        }

        internal static void Dispatch()
        {
            foreach (var (kind, at) in queue.ToList())
            {
                var data = new PointerEventData { position = at };
                // An exit reaches only a component that also handles enter, where Unity sends
                // exits to any IPointerExitHandler on an object the pointer leaves.
                foreach (var h in Handlers<IPointerEnterHandler>())
                {
                    var c = (Component)h;
                    bool over = c.transform is RectTransform r && r.ScreenRect().Contains(at);
                    if (over && inside.Add(c)) h.OnPointerEnter(data);
                    else if (!over && inside.Remove(c) && h is IPointerExitHandler exit) exit.OnPointerExit(data);
                }
                try
                {
                    // Each active, enabled handler of the kind anywhere in the scene gets the
                    // event wherever the pointer is, unlike Unity's EventSystem, which sends it
                    // only to the object under the pointer.
                    if (kind == Kind.Down) foreach (var h in Handlers<IPointerDownHandler>()) h.OnPointerDown(data);
                    if (kind == Kind.Drag) foreach (var h in Handlers<IDragHandler>()) h.OnDrag(data);
                    if (kind == Kind.Up) foreach (var h in Handlers<IPointerUpHandler>()) h.OnPointerUp(data);
                }
                catch (Exception e) { EngineLoop.Report(e); }
            }
            queue.Clear();
        }
    }
}
