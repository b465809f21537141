// Plain stand-in for the engine's UI and event system (UnityEngine.UI, UnityEngine.EventSystems):
// only the members the scripts of 007/011 call. Nothing is laid out or drawn.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Imitates Unity's event-system and UI types with plain properties and no raycasts; each new
    /// EventSystem becomes EventSystem.current, and selection, focus and pointer state change only
    /// through these members.
    /// </summary>
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        protected EventSystem() { current = this; }
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        // Set by whoever plays the engine's part when the pointer is over a UI element.
        public bool PointerOverUI { get; set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        /// <summary>
        /// Returns only the PointerOverUI flag, unlike Unity, which answers from the pointer's last
        /// raycast over UI objects.
        /// </summary>
        public bool IsPointerOverGameObject() { return PointerOverUI; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public bool IsHighlighted { get; private set; }
        public virtual void OnDeselect(BaseEventData eventData) { IsHighlighted = false; }
    }

    public class Button : Selectable
    {
        public SpriteState spriteState { get; set; }
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        public bool isFocused { get; private set; }
        public void OnPointerClick(PointerEventData eventData) { isFocused = true; }
    }
}
