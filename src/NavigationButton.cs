/*
 * Lets a named input action press a UI Button. It subscribes through InputUI in Start and
 * unsubscribes in OnDestroy. A press invokes onClick only when the object is active, the button is
 * interactable and the overlay menu is absent or inactive.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NavigationButton : MonoBehaviour
{
    public string actionName;
    public GameObject overlayMenu;
    private Button button;
    private bool canPress;

    private void Awake()
    {
        button = GetComponent<Button>();
    }

    private void Start()
    {
        InputUI.Instance.SetActionEvent(actionName, OnPressed);
    }

    private void OnPressed(UnityEngine.InputSystem.InputAction.CallbackContext obj)
    {
        // canPress stays false from OnDisable until the end of the frame after OnEnable, so input
        // that arrives in the frame the button is enabled is ignored.
        if (!canPress)
            return;
        if (!this.gameObject.activeInHierarchy)
            return;
        if (!button.interactable)
            return;

        if (overlayMenu == null || !overlayMenu.activeSelf)
        {
            button.onClick.Invoke();
        }

    }

    private IEnumerator WaitForPress()
    {
        yield return new WaitForEndOfFrame();
        canPress = true;
    }

    private void OnEnable()
    {
        StartCoroutine(WaitForPress());
    }
    
    private void OnDisable()
    {
        canPress = false;
    }
    private void OnDestroy()
    {
        InputUI.Instance.RemoveActionEvent(actionName, OnPressed);
    }
}
