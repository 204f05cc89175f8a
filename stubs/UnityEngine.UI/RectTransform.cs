// Stand-in for Unity's UnityEngine.RectTransform: anchors, pivot and size; anchoredPosition kept in step with localPosition.
namespace UnityEngine {
    public class RectTransform : Transform {
        Vector2 min = new Vector2(0.5f, 0.5f), max = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        // Changing anchors or pivot keeps anchoredPosition, as in Unity.
        public Vector2 anchorMin { get { return min; } set { Vector2 p = anchoredPosition; min = value; anchoredPosition = p; } }
        public Vector2 anchorMax { get { return max; } set { Vector2 p = anchoredPosition; max = value; anchoredPosition = p; } }
        public Vector2 pivot { get { return piv; } set { Vector2 p = anchoredPosition; piv = value; anchoredPosition = p; } }

        // The pivot's place relative to the anchor point inside the parent's rect.
        public Vector2 anchoredPosition {
            get { return (Vector2)localPosition - Referencia(); }
            set { Vector2 r = Referencia(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }

        public Rect rect {
            get {
                Vector2 s = sizeDelta;
                if (parent is RectTransform p) {
                    Rect r = p.rect;
                    s += new Vector2(r.width * (max.x - min.x), r.height * (max.y - min.y));
                }
                return new Rect(-piv.x * s.x, -piv.y * s.y, s.x, s.y);
            }
        }

        Vector2 Referencia() {
            if (!(parent is RectTransform p)) return Vector2.zero;
            Rect r = p.rect;
            return new Vector2(r.x + r.width * Mathf.Lerp(min.x, max.x, piv.x), r.y + r.height * Mathf.Lerp(min.y, max.y, piv.y));
        }
    }
}
