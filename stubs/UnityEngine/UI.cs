// Stand-in for the Unity engine's UI (Canvas, RectTransform, UnityEngine.UI Button, ColorBlock,
// Image, InputField, UnityEngine.Events, UnityEngine.EventSystems) and TextMeshPro (TMP_Text,
// TextMeshProUGUI): components that keep their text, colours, sprites and click listeners, and an
// event system that hands a pointer to the UI element under it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    // Positions are screen pixels: a root element's anchoredPosition is its lower-left corner, a
    // child's is relative to that.
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);

        internal bool Contains(Vector2 point) =>
            point.x >= anchoredPosition.x && point.y >= anchoredPosition.y &&
            point.x < anchoredPosition.x + sizeDelta.x && point.y < anchoredPosition.y + sizeDelta.y;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }
}

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor;
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, selectedColor = Color.white
        };
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        internal override void OnCloned() { onClick = new ButtonClickedEvent(); }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    // Sends a press to the topmost active element under the point whose handlers take it, and the
    // drags and the release to that same element.
    public static class EventSystem
    {
        static Component pressed;

        public static void PointerDown(Vector2 position)
        {
            var data = new PointerEventData { position = position };
            pressed = Engine.Live().Where(g => g.activeInHierarchy)
                .Select(g => g.GetComponent<IPointerDownHandler>() as Component)
                .LastOrDefault(c => c != null && c.started && c.GetComponent<RectTransform>() is RectTransform r && r.Contains(position));
            (pressed as IPointerDownHandler)?.OnPointerDown(data);
        }

        public static void Drag(Vector2 position)
        {
            if (pressed) (pressed as IDragHandler)?.OnDrag(new PointerEventData { position = position });
        }

        public static void PointerUp(Vector2 position)
        {
            if (pressed) (pressed as IPointerUpHandler)?.OnPointerUp(new PointerEventData { position = position });
            pressed = null;
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
