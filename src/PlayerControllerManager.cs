/*
 * Keeps one input manager alive across scenes that listens for a join action and for input from
 * unpaired devices. Offline, a join press from a device no PlayerInput owns opens character
 * selection. That device waits in joiningDevice until PairPlayerToDevice pairs it to the new
 * player. Input from another unpaired device switches the local player's control scheme, except
 * during offline co-op.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Users;

/// <summary>
/// Responsavel por salvar e jogador no teclado (controle 0 (Player 1))
/// E por realizar o pareamento entre dispositivo nao pareado e o jogador que ja esta no jogo
/// </summary>
public class PlayerControllerManager : MonoBehaviour
{
    [SerializeField] private InputActionAsset actions;
    [SerializeField] private InputActionProperty joinAction;

    private InputDevice joiningDevice;

    private PlayerInput localInput;

    public static PlayerControllerManager Instance;
    private void Awake()
    {
        if (Instance != null)
        {
            // Later copies destroy their whole GameObject, so the first instance and its
            // subscriptions survive scene loads.
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this.gameObject);

        joinAction.action.performed += OnJoinAction;
        joinAction.action.Enable();
    }

    private void Start()
    {
        InputUser.onUnpairedDeviceUsed += OnUnpairedDeviceUsed;
        // A counter, so it is decremented again in OnDestroy.
        InputUser.listenForUnpairedDeviceActivity++;
    }

    private void OnJoinAction(InputAction.CallbackContext value)
    {
        if (!PhotonNetwork.OfflineMode) return;

        joiningDevice = value.control.device;

        // Devices already owned by a player cannot join a second time.
        if ((PlayerInput.FindFirstPairedToDevice(joiningDevice)) != null) return;

        if (GameManager.Instance == null)
            return;

        InputUI.Instance.CheckJoiningDevice(joiningDevice);

        GameManager.Instance.MostrarSelecaoPersonagem();
    }

    public void SetLocalInput(PlayerInput localInput)
    {
        // Only the first local PlayerInput is kept.
        if (this.localInput != null)
            return;

        this.localInput = localInput;
    }

    private void OnUnpairedDeviceUsed(InputControl control, InputEventPtr inputEvent)
    {
        // Join controls are ignored so a join press does not also switch the local scheme.
        if (joinAction.action.controls.Contains(control)) return;
        
        if (localInput == null)
            return;

        if (GameManager.Instance.PlayerJoining)
            return;

        // Switches devices for the local player unless this is an offline co-op match.
        if (!GameManager.Instance.Coop || !PhotonNetwork.OfflineMode)
            TrySwitchControlScheme(localInput, control.device);
    }

    private void TrySwitchControlScheme(PlayerInput playerInput, InputDevice unpairedDevice)
    {
        if (PlayerInput.all.Count == 0)
            return;

        InputControlScheme controlScheme = default;

        // With no break, the last scheme that supports the device is chosen.
        foreach (var scheme in actions.controlSchemes)
        {
            if (scheme.SupportsDevice(unpairedDevice))
                controlScheme = scheme;
        }

        // Gathers the devices the scheme needs from the unpaired ones, starting with the device
        // that was used.
        var pickResult = controlScheme.PickDevicesFrom(InputUser.GetUnpairedInputDevices(), unpairedDevice);
        if (pickResult.hasMissingRequiredDevices)
        {
            // The pick result must be disposed on every path, including this early return.
            pickResult.Dispose();
            return;
        }

        try
        {
            for (int i = 0; i < pickResult.devices.Count; ++i)
            {
                // The first device replaces the user's current pairings; the rest are added beside
                // it.
                InputUser.PerformPairingWithDevice(pickResult.devices[i], playerInput.user, i == 0 ? InputUserPairingOptions.UnpairCurrentDevicesFromUser : InputUserPairingOptions.None);
            }

            playerInput.SwitchCurrentControlScheme(pickResult.devices.ToArray(false));

            InputUI.Instance.CheckJoystickUsage();
        }
        finally
        {
            pickResult.Dispose();
        }
    }

    public void PairPlayerToDevice(PlayerInput playerInput)
    {
        TrySwitchControlScheme(playerInput, joiningDevice);
    }


    private void OnDestroy()
    {
        // Only the surviving instance subscribed in Awake and Start, so only it unsubscribes.
        if (Instance != this) return;

        InputUser.onUnpairedDeviceUsed -= OnUnpairedDeviceUsed;
        InputUser.listenForUnpairedDeviceActivity--;
        joinAction.action.performed -= OnJoinAction;
        joinAction.action.Disable();
    }
}
