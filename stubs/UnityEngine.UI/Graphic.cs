// Stand-in for Unity's UI graphics (Graphic, Text, Image, BaseMeshEffect, Shadow, VertexHelper, UIVertex): they hold their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine {
    public struct UIVertex { public Vector3 position; public Color color; }
}

namespace UnityEngine.UI {
    public abstract class Graphic : UIBehaviour {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }

        /// <summary>
        /// Empty here: no rebuild follows, so OnPopulateMesh and the mesh effects' ModifyMesh are
        /// never called, unlike on a Unity canvas.
        /// </summary>
        public virtual void SetMaterialDirty() { }
        public virtual void SetVerticesDirty() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) { }

        // Fades canvasRenderer's tint to targetColor over duration (at once when inactive or duration is 0).
        Color de, para;
        float tempo, duracao;
        bool semEscala;
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) {
            de = canvasRenderer.GetColor();
            if (!useAlpha) targetColor.a = de.a;
            para = targetColor; tempo = 0; duracao = duration; semEscala = ignoreTimeScale;
            if (duration <= 0 || !gameObject.activeInHierarchy) { duracao = 0; canvasRenderer.SetColor(targetColor); }
        }
        void Update() {
            if (duracao <= 0) return;
            tempo += semEscala ? Time.unscaledDeltaTime : Time.deltaTime;
            canvasRenderer.SetColor(Color.Lerp(de, para, tempo / duracao));
            if (tempo >= duracao) duracao = 0;
        }
    }

    public class Text : Graphic {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public abstract class BaseMeshEffect : UIBehaviour {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect {
        /// <summary>
        /// Adds no shadow vertices; Unity's Shadow copies the vertices with an offset and its
        /// effect colour.
        /// </summary>
        public override void ModifyMesh(VertexHelper vh) { }
    }

    public class VertexHelper {
        readonly List<UIVertex> vertices = new List<UIVertex>();
        public int currentVertCount { get { return vertices.Count; } }
        public void Clear() { vertices.Clear(); }
        public void AddVert(UIVertex v) { vertices.Add(v); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = vertices[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { vertices[i] = vertex; }
    }
}
