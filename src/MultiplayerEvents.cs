/*
 * Shows a popup when the Photon connection drops unexpectedly and focuses its main-menu button.
 * That button asks the parent LoadLevel component to return to the main menu, then hides the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

using Photon.Pun;

using UnityEngine.EventSystems;

public class MultiplayerEvents : MonoBehaviourPunCallbacks
{
    public UIBeautify disconnectedPopup;
    public Button buttonMainMenu;

    private void Start()
    {
        buttonMainMenu.onClick.AddListener(ReturnMainMenu);
    }

    public override void OnDisconnected(Photon.Realtime.DisconnectCause cause)
    {
        // Disconnects caused by client or server logic show no popup.
        if (cause == Photon.Realtime.DisconnectCause.DisconnectByClientLogic
            || cause == Photon.Realtime.DisconnectCause.DisconnectByServerLogic)
            return;

        InputUI.Instance.SetCursorVisibility(true);
        disconnectedPopup.PopIn(1f);

        EventSystem.current.SetSelectedGameObject(buttonMainMenu.gameObject);
    }

    private void ReturnMainMenu()
    {
        GetComponentInParent<LoadLevel>().RetornarMenuPrincipal(true);
        disconnectedPopup.PopOut();
    }
}
