/*
 * When this element is selected while the pointer is not over it, it asks smartScroll to snap to
 * target. Pointer enter and exit events track the hover state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class SmartScrollSelectable : MonoBehaviour, ISelectHandler, IPointerEnterHandler, IPointerExitHandler
{
    public RectTransform target;
    public SmartScroll smartScroll;
    bool cursorOnElement;

    public void OnPointerEnter(PointerEventData eventData)
    {
        cursorOnElement = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        cursorOnElement = false;
    }
    public void OnSelect(BaseEventData eventData)
    {
        // When target is unset, it falls back to this object's RectTransform on the first
        // selection.
        if (target == null)
        {
            target = GetComponent<RectTransform>();
        }
        if(!cursorOnElement)
        {
            smartScroll.SnapScroll(target);
        }

    }
}
