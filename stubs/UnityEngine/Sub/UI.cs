// Stand-in for UnityEngine.UI (Unity UI): graphics keep their state and draw nothing; selectables, buttons and sliders do their logic.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material defaultMaterial;
        Material own;

        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>The graphic's own material, or else the default UI material that all graphics share.</summary>
        public Material material
        {
            get
            {
                if (own != null)
                    return own;
                if (defaultMaterial == null)
                    defaultMaterial = new Material((Shader)null) { name = "Default UI Material" };
                return defaultMaterial;
            }
            set { own = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";

        public int fontSize { get; set; } = 14;
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        float fill = 1f;

        public Sprite sprite { get; set; }

        public Type type { get; set; }

        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;

        public bool preserveAspect { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
    }

    public struct Navigation
    {
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode { get; set; }

        public Selectable selectOnLeft { get; set; }

        public Selectable selectOnRight { get; set; }
    }

    /// <summary>A UI element that can be selected; selection only changes how it looks, so OnSelect/OnDeselect do nothing here.</summary>
    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        public bool interactable { get; set; } = true;

        public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        void Press()
        {
            if (IsActive() && interactable)
                onClick.Invoke();
        }

        /// <summary>
        /// Every click presses the button in this stub; Unity's Button ignores clicks not made with
        /// the left mouse button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }
    }

    /// <summary>Holds a value kept between minValue and maxValue (rounded if wholeNumbers); a change invokes onValueChanged.</summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float min;
        float max = 1f;
        float current;
        bool whole;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public bool wholeNumbers
        {
            get { return whole; }
            set { whole = value; Set(current); }
        }

        public float minValue
        {
            get { return min; }
            set { min = value; Set(current); }
        }

        public float maxValue
        {
            get { return max; }
            set { max = value; Set(current); }
        }

        public float value
        {
            get { return current; }
            set { Set(value); }
        }

        void Set(float input)
        {
            float next = Mathf.Clamp(input, min, max);
            if (whole)
                next = Mathf.Round(next);
            if (current == next)
                return;
            current = next;
            onValueChanged.Invoke(next);
        }
    }

    /// <summary>
    /// Empty here, so no content moves on drag or scroll as it does in Unity's ScrollRect.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
    }
}
