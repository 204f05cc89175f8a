/*
 * Raises a tab by yActive while its Toggle is on or while the pointer hovers over it, and lowers
 * it otherwise, using short DOTween moves and sound effects. The active flag guards both paths:
 * SetActive acts only on a real change, and hover is ignored while the tab is active.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITab : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public float yActive = 5f;

    public int clipIDFocus = 94;
    public int clipIDActive = 96;

    //Private
    private bool active = false;

    //Awake
    public void Awake()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(SetActive);
    }

    //Set Active
    public void SetActive(bool value)
    {
        if (value != active)
        {
            active = value;
            if (active)
            {
                // The activation sound plays only when the tab turns on, not when it turns off.
                SoundManager.Instance.PlaySFX(clipIDActive, 0.8f, 1.0f, 0.0f);

            }
            GetComponent<RectTransform>().DOAnchorPosY(active ? yActive : 0f, 0.1f);
        }
    }

    //On Pointer Enter
    public void OnPointerEnter(PointerEventData eventData)
    {
        OnFocus(true);
    }

    //On Pointer Exit
    public void OnPointerExit(PointerEventData eventData)
    {
        OnFocus(false);
    }

    //OnFocus
    private void OnFocus(bool value)
    {
        // An active tab stays raised, so the pointer leaving does not drop it.
        if (active)
            return;

        if(value)
            SoundManager.Instance.PlaySFX(clipIDFocus, 0.8f, 1.0f, 0.0f);
        GetComponent<RectTransform>().DOAnchorPosY(value ? yActive : 0f, 0.1f);
    }

    //OnEnable
    void OnEnable()
    {
        // Syncs with the Toggle's state, which may have changed while the object was disabled.
        SetActive(GetComponent<Toggle>().isOn);
    }
}
