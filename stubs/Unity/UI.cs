// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and its event system
// (UnityEngine.EventSystems): controls keep their state and fire their events as in Unity; the
// console delivers pointer events to the handlers (see Console.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a);
    public delegate void UnityAction<T0, T1, T2>(T0 a, T1 b, T2 c);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() => listeners.Clear();
        protected void Each<T>(Action<T> call) where T : Delegate
        {
            foreach (var l in listeners.ToArray()) call((T)l);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => Each<UnityAction>(l => l());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 a) => Each<UnityAction<T0>>(l => l(a));
    }

    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => listeners.Add(call);
        public void Invoke(T0 a, T1 b, T2 c) => Each<UnityAction<T0, T1, T2>>(l => l(a, b, c));
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public Vector2 delta { get; set; }
        public Vector2 position { get; set; }
    }
    public class AxisEventData : BaseEventData { }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : MonoBehaviour
    {
        Material mat;
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// Unity's getter returns the default material when none is set; this one creates a
        /// Material on first read and keeps it.
        /// </summary>
        public Material material { get => mat ??= new Material(); set => mat = value; }
        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
        public void SetNativeSize()
        {
            // Sizes the rect to the whole texture in pixels, whereas Unity uses the sprite's rect
            // divided by its pixels per unit.
            if (sprite?.texture != null) ((RectTransform)transform).sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; } = new Font();
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }

        /// <summary>Lines of the rect's width, one font size high each.</summary>
        public float preferredHeight
        {
            get
            {
                // Unity measures with the font's real glyph metrics and line spacing. Here the
                // width is floored at fontSize, so a narrower rect counts as fontSize wide.
                float width = Math.Max(((RectTransform)transform).sizeDelta.x, fontSize);
                int lines = 0;
                foreach (var line in (text ?? "").Split('\n'))
                    lines += Math.Max(1, (int)Math.Ceiling(Font.Width(line, fontSize) / width));
                return lines * fontSize;
            }
        }

        /// <summary>
        /// Fills only extents and fontSize; Unity's version also copies the font, style, alignment,
        /// spacing and other settings.
        /// </summary>
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) =>
            new TextGenerationSettings { extents = extents, fontSize = fontSize };
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && enabled && gameObject.activeInHierarchy) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on = true;
        /// <summary>The scene's toggle group: toggles with the same non-zero number under one parent turn each other off.</summary>
        public int group;

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (value && group != 0 && transform.parent != null)
                    foreach (var t in transform.parent.GetComponentsInChildren<Toggle>(true))
                        if (t != this && t.group == group && t.transform.parent == transform.parent) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && enabled && gameObject.activeInHierarchy && (group == 0 || !isOn)) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        RectTransform fill, handle;
        public Direction direction { get; set; }
        /// <summary>
        /// Unity returns only the assigned rect. Here an unassigned one is looked up as a child
        /// named Fill or Handle, then kept.
        /// </summary>
        public RectTransform fillRect { get => fill ??= Part("Fill"); set => fill = value; }
        public RectTransform handleRect { get => handle ??= Part("Handle"); set => handle = value; }

        /// <summary>On a realized slider the fill and handle are its children, as in Unity's default slider.</summary>
        RectTransform Part(string name) => gameObject.realized ? (RectTransform)transform.Find(name) : null;
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
        string value = "";

        public string text
        {
            get => value;
            set
            {
                value ??= "";
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Does nothing here, whereas Unity focuses the field for editing.
        /// </summary>
        public void ActivateInputField() { }
    }
}
