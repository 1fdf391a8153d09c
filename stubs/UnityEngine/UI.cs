// Stand-in for the Unity engine (not rebuilt): UI components (Graphic, Image, Text, Button, Slider, CanvasGroup...) without rendering.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components; the messages are protected virtual so subclasses override them.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => (RectTransform)transform;

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private float m_FillAmount = 1f;
        [SerializeField]
        private bool m_PreserveAspect;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }

        /// <summary>Sizes the rect to the sprite's pixels.</summary>
        public override void SetNativeSize()
        {
            if (m_Sprite != null) rectTransform.sizeDelta = m_Sprite.rect.size;
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public enum Transition
        {
            None,
            ColorTint
        }

        [SerializeField]
        private Transition m_Transition = Transition.ColorTint;

        public Transition transition { get => m_Transition; set => m_Transition = value; }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>Invokes onClick when active.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button also requires IsInteractable and a left-button click. This stub has
            // no interactable flag, so any click on an active button invokes onClick.
            if (IsActive()) m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable, IDragHandler
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField]
        private float m_MinValue;
        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private float m_Value;

        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }

        /// <summary>A press or drag sets the value from the pointer's place across the slider's width.</summary>
        public override void OnPointerDown(PointerEventData eventData) => SetFromPointer(eventData);
        public void OnDrag(PointerEventData eventData) => SetFromPointer(eventData);

        private void SetFromPointer(PointerEventData eventData)
        {
            if (!IsActive()) return;
            RectTransform rect = (RectTransform)transform;
            float width = rect.sizeDelta.x * rect.lossyScale.x;
            float left = rect.position.x - width / 2;
            // Treats the rect as centred on its position, with no rotation, camera or handle,
            // while Unity converts the screen point into the slider's local space. Example: width
            // 200 at x 500 gives left 400, so a pointer at x 450 sets a quarter of the range.
            Set(m_MinValue + (m_MaxValue - m_MinValue) * Mathf.Clamp01((eventData.position.x - left) / width));
        }

        /// <summary>Clamps to min..max and raises onValueChanged when the value changes.</summary>
        private void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (v == m_Value) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }
}
