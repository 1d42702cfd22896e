// Stand-in for UnityEngine.Canvas, CanvasGroup and RectTransform (Unity engine): nothing is drawn; the layout numbers are kept and related as in Unity.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        // Pivot position relative to the point between the anchors.
        public Vector2 anchoredPosition { get; set; }

        // Size beyond the distance between the anchors.
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        // Lower-left corner relative to the lower-left anchor.
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Mul(sizeDelta, pivot); }
            set
            {
                var shift = value - offsetMin;
                sizeDelta -= shift;
                anchoredPosition += Mul(shift, Vector2.one - pivot);
            }
        }

        // Upper-right corner relative to the upper-right anchor.
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Mul(sizeDelta, Vector2.one - pivot); }
            set
            {
                var shift = value - offsetMax;
                sizeDelta += shift;
                anchoredPosition += Mul(shift, pivot);
            }
        }

        static Vector2 Mul(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }

        // The rectangle in local space around the pivot; stretched anchors add the parent's size.
        public Rect rect
        {
            get
            {
                var size = sizeDelta;
                var parentRect = parent as RectTransform;
                if (parentRect != null)
                {
                    var p = parentRect.rect;
                    size += new Vector2(p.width * (anchorMax.x - anchorMin.x), p.height * (anchorMax.y - anchorMin.y));
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
