/*
 * A Button subclass that, on each state change, cross-fades the ColorBlock tint onto every Graphic
 * under it, not only the target graphic.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiImageButton : Button
{
    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        Color tintColor;
        switch (state)
        {
            case SelectionState.Disabled:
                tintColor = colors.disabledColor;
                break;
            case SelectionState.Highlighted:
                tintColor = colors.highlightedColor;
                break;
            case SelectionState.Normal:
                tintColor = colors.normalColor;
                break;
            case SelectionState.Pressed:
                tintColor = colors.pressedColor;
                break;
            // Selected and any unlisted state share the selected color, so tintColor is assigned
            // on every path.
            case SelectionState.Selected:
            default:
                tintColor = colors.selectedColor;
                break;
        }

        // The graphics are looked up on every transition, so children added at runtime are
        // included, as is a Graphic on this object.
        Graphic[] graphics = GetComponentsInChildren<Graphic>();
        foreach (Graphic graphic in graphics)
        {
            // Instant transitions use zero duration; the two trailing flags ignore the time scale
            // and also fade alpha.
            graphic.CrossFadeColor(tintColor, instant ? 0f : colors.fadeDuration, true, true);
        }
    }
}
