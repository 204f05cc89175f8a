using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colours its graphic's vertices with a left-to-right gradient from m_color1 to m_color2, as the
/// crosshair colour sliders show. Changed colours appear once the graphic's vertices are rebuilt.
/// </summary>
public class UIGradient : BaseMeshEffect
{
    public Color m_color1 = Color.white;
    public Color m_color2 = Color.white;

    public override void ModifyMesh(VertexHelper vh)
    {
        int total = vh.currentVertCount;
        if (total == 0) return;

        UIVertex vertice = new UIVertex();
        float xMin = float.MaxValue, xMax = float.MinValue;
        for (int i = 0; i < total; i++)
        {
            vh.PopulateUIVertex(ref vertice, i);
            xMin = Mathf.Min(xMin, vertice.position.x);
            xMax = Mathf.Max(xMax, vertice.position.x);
        }

        float largura = Mathf.Max(xMax - xMin, 0.0001f);
        for (int i = 0; i < total; i++)
        {
            vh.PopulateUIVertex(ref vertice, i);
            vertice.color = Color.Lerp(m_color1, m_color2, (vertice.position.x - xMin) / largura);
            vh.SetUIVertex(vertice, i);
        }
    }
}
