// Stand-in for Unity's CanvasGroup, CanvasRenderer, ICanvasRaycastFilter and UI.CanvasScaler / UI.ScrollRect: they keep what is set; nothing is drawn.
namespace UnityEngine {
    public class CanvasGroup : Behaviour {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    // Holds the tint that Graphic.CrossFadeColor fades (the Graphic's own color is left alone).
    public class CanvasRenderer : Component {
        Color cor = Color.white;
        public Color GetColor() { return cor; }
        public void SetColor(Color color) { cor = color; }
    }

    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }
}

namespace UnityEngine.UI {
    public class CanvasScaler : EventSystems.UIBehaviour {
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScreenMatchMode screenMatchMode { get; set; }
    }

    public class ScrollRect : EventSystems.UIBehaviour {
        public RectTransform content, viewport;
    }
}
