using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On a ScrollRect: moves its content by the least amount that brings an item fully into the
/// viewport, so keyboard or gamepad selection never leaves the visible part of the list.
/// </summary>
public class SmartScroll : MonoBehaviour
{
    private ScrollRect scrollRect;

    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    public void SnapScroll(RectTransform item)
    {
        RectTransform viewport = scrollRect.viewport != null ? scrollRect.viewport : GetComponent<RectTransform>();
        Rect area = viewport.rect;

        // The item's corners in the viewport's space.
        Rect r = item.rect;
        Vector3 min = viewport.InverseTransformPoint(item.TransformPoint(new Vector3(r.x, r.y, 0f)));
        Vector3 max = viewport.InverseTransformPoint(item.TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f)));

        Vector2 deslocamento = new Vector2(Ajuste(min.x, max.x, area.x, area.x + area.width),
            Ajuste(min.y, max.y, area.y, area.y + area.height));
        scrollRect.content.anchoredPosition += deslocamento;
    }

    // Shift along one axis that puts [min, max] inside [areaMin, areaMax]; for an item larger
    // than the area its max edge (the top of a vertical list) stays in view.
    private static float Ajuste(float min, float max, float areaMin, float areaMax)
    {
        if (max > areaMax) return areaMax - max;
        if (min < areaMin) return Mathf.Min(areaMin - min, areaMax - max);
        return 0f;
    }
}
