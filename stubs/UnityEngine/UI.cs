// Stand-in for the Unity engine (not Unity itself): UI components, events and pointer input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => _calls.Add(call);
        public void RemoveAllListeners() => _calls.Clear();
        public void Invoke() { foreach (var call in _calls.ToList()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => _calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var call in _calls.ToList()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : Behaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable { get; set; } = true;
        /// <summary>
        /// Empty here, whereas Unity's Selectable records the press and plays its pressed
        /// transition.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData) { }
        public void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button also refuses the click when a parent CanvasGroup turns interaction
            // off; here only the button's own flags count.
            if (interactable && enabled) onClick.Invoke();
        }
    }

    public class ScrollRect : Behaviour
    {
        private float _position;
        /// <summary>
        /// Only stores the value clamped to 0..1 and moves no content, unlike Unity, which derives
        /// it from the content's place in the viewport.
        /// </summary>
        public float horizontalNormalizedPosition { get => _position; set => _position = Mathf.Clamp01(value); }
    }

    public class CanvasScaler : Behaviour
    {
        public float scaleFactor { get; set; } = 1;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    /// <summary>
    /// The event system's part for one pointer. There are no shapes here: the player names the
    /// object the pointer is over. An object is hit when it is active, its Image is enabled and a
    /// raycast target, and no CanvasGroup above it blocks raycasts.
    /// </summary>
    public static class Pointer
    {
        private static GameObject _over, _pressed, _click, _drag;
        private static bool _dragging;

        public static bool IsHit(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            // Only an Image makes an object hittable here; Unity's GraphicRaycaster hits any
            // Graphic with raycastTarget on.
            var image = go.GetComponent<UI.Image>();
            if (image == null || !image.enabled || !image.raycastTarget) return false;
            for (var t = go.transform; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is CanvasGroup g && !g.blocksRaycasts) return false;
            return true;
        }

        private static PointerEventData Data => new PointerEventData { position = Input.mousePosition };

        private static GameObject Handler<T>(GameObject go)
        {
            for (var t = go?.transform; t != null; t = t.parent)
                if (t.gameObject.Components.OfType<T>().Any(Receives)) return t.gameObject;
            return null;
        }

        private static bool Receives<T>(T c) => !(c is Behaviour b) || b.enabled;

        private static void Execute<T>(GameObject go, Action<T> call)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var handler in go.Components.OfType<T>().Where(Receives).ToList())
                Engine.Guard(() => call(handler));
        }

        private static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (var t = go?.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            return chain;
        }

        /// <summary>The pointer comes over go (null: over nothing): exit and enter along the parents.</summary>
        public static void Over(GameObject go)
        {
            if (!IsHit(go)) go = null;
            List<GameObject> old = Chain(_over), now = Chain(go);
            _over = go;
            foreach (var o in old.Except(now)) Execute<IPointerExitHandler>(o, h => h.OnPointerExit(Data));
            // Enter goes parent first here, whereas Unity sends pointer-enter from the new object
            // up, child first.
            foreach (var o in now.Except(old).Reverse()) Execute<IPointerEnterHandler>(o, h => h.OnPointerEnter(Data));
        }

        public static void Down(GameObject go)
        {
            Input.ButtonHeld = Input.ButtonDown = true;
            Over(go);
            _pressed = Handler<IPointerDownHandler>(_over) ?? Handler<IPointerClickHandler>(_over);
            _click = Handler<IPointerClickHandler>(_over);
            _drag = Handler<IDragHandler>(_over);
            _dragging = false;
            Execute<IPointerDownHandler>(_pressed, h => h.OnPointerDown(Data));
        }

        /// <summary>What is pressed and draggable is dragged.</summary>
        public static void Move(Vector2 screenPoint)
        {
            Input.mousePosition = screenPoint;
            if (!Input.ButtonHeld || _drag == null) return;
            // No drag threshold: the first move while held begins the drag, whereas Unity waits
            // for the event system's pixel drag threshold.
            if (!_dragging) Execute<IBeginDragHandler>(_drag, h => h.OnBeginDrag(Data));
            _dragging = true;
            Execute<IDragHandler>(_drag, h => h.OnDrag(Data));
        }

        public static void Up()
        {
            Input.ButtonHeld = false;
            Input.ButtonUp = true;
            Execute<IPointerUpHandler>(_pressed, h => h.OnPointerUp(Data));
            if (_click != null && _click == Handler<IPointerClickHandler>(_over))
                Execute<IPointerClickHandler>(_click, h => h.OnPointerClick(Data));
            if (_dragging)
            {
                Execute<IDropHandler>(Handler<IDropHandler>(_over), h => h.OnDrop(Data));
                Execute<IEndDragHandler>(_drag, h => h.OnEndDrag(Data));
            }
            _pressed = _click = _drag = null;
            _dragging = false;
        }
    }
}
