/*
 * Cycles a set of Toggle tabs with the NextTab and PreviousTab input actions, skipping tabs that
 * are inactive in the hierarchy. A DOTween anchor tween slides the bar in or out. Input is ignored
 * while the bar is inactive, while its CanvasGroup is not interactable, or while an overlay menu
 * is active. UpdateCurrent keeps the stored index in step when a tab is turned on by other means.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class NavigationTab : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public GameObject overlayMenu;
    public Toggle[] tabs;
    public float defaultAnchorY;
    public float hiddenAnchorY;
    public GameObject[] joystickIndicators;

    private int currentTab;
    private bool hidden;

    private void Start()
    {
        InputUI.Instance.SetActionEvent("NextTab", NextTab);
        InputUI.Instance.SetActionEvent("PreviousTab", PreviousTab);
    }
    public void NextTab(InputAction.CallbackContext obj)
    {
        if (!CanPress()) return;

        // r caps the search at five steps. If no active tab turns up within five steps, the loop
        // stops anyway and the last tab it visited is turned on.
        int r = 0;
        do
        {
            currentTab = (currentTab + 1) % tabs.Length;
            r++;
        }
        while (!tabs[currentTab].gameObject.activeInHierarchy && r < 5);

        tabs[currentTab].isOn = true;
    }

    public void PreviousTab(InputAction.CallbackContext obj)
    {
        if (!CanPress()) return;
        int r = 0;
        do
        {
            // Adding tabs.Length keeps the index non-negative; for example, with 4 tabs, index 0
            // becomes (0-1+4)%4 = 3.
            currentTab = (currentTab - 1 + tabs.Length) % tabs.Length;
            r++;
        }
        while (!tabs[currentTab].gameObject.activeInHierarchy && r < 5);

        tabs[currentTab].isOn = true;
    }

    public void ToggleTabs(bool show)
    {
        // The tween's completion callback reads hidden. If a show call comes before a hide
        // finishes, the bar stays active.
        hidden = !show;
        if (show)
        {
            this.gameObject.SetActive(true);
        }

        foreach(GameObject g in joystickIndicators)
        {
            g.SetActive(show);
        }

        GetComponent<RectTransform>().DOAnchorPosY(show ? defaultAnchorY : hiddenAnchorY, 0.15f).OnComplete(() =>
        {
            if (hidden)
                this.gameObject.SetActive(false);
        });
    }

    bool CanPress()
    {
        if (!this.gameObject.activeInHierarchy || !canvasGroup.interactable || (overlayMenu != null && overlayMenu.activeInHierarchy))
            return false;
        return true;
    }

    /// <summary>
    /// The index is recorded only when that tab is on, so calls made for a tab turning off leave
    /// currentTab unchanged.
    /// </summary>
    public void UpdateCurrent(int index)
    {
        if (tabs[index].isOn)
            currentTab = index;
    }

    private void OnDestroy()
    {
        InputUI.Instance.RemoveActionEvent("NextTab", NextTab);
        InputUI.Instance.RemoveActionEvent("PreviousTab", PreviousTab);
    }
}
