/*
 * Turns Input System callbacks into calls on the local player's movement, current weapon, ultimate
 * and the game manager. Copies not owned by the local Photon client remove their PlayerInput and
 * disable themselves in Awake. The callbacks store movement, look and attack state, and Update
 * pushes that state to MovimentoJogador and the current weapon every frame. Pausing and
 * EnableGameplayInput switch between the "Player" and "Menu" action maps, and CanReceiveInputs
 * gates every gameplay callback.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using System;

public class PlayerController : MonoBehaviour
{
    PhotonView photonView;
    MovimentoJogador playerMovement;
    Inventario playerInventory;
    Ultimate playerUltimate;
    IdentificadorPlayer playerID;

    string currentControlScheme;

    Vector3 movement;
    Vector2 look;
    bool attackPressing;
    bool usingJoystick = false;
    public PlayerInput PlayerInput { get; private set; }

    float lastWeaponSwitch;
    /// <summary>
    /// Minimum seconds between weapon switches made through OnSwitchWeapon.
    /// </summary>
    const float weaponSwitchInterval = .1f;

    private void Awake()
    {
        photonView = GetComponent<PhotonView>();

        if (!photonView.IsMine)
        {
            // On remote copies the input component goes away and the return skips registration; a
            // disabled component also never gets Start, so it never subscribes to pause.
            Destroy(GetComponent<PlayerInput>());
            enabled = false;
            return;
        }

        PlayerInput = GetComponent<PlayerInput>();
        playerMovement = GetComponent<MovimentoJogador>();
        playerInventory = GetComponent<Inventario>();
        playerUltimate = GetComponent<Ultimate>();
        playerID = GetComponent<IdentificadorPlayer>();

        // Registers this PlayerInput as the local one; OnDestroy clears it.
        PlayerControllerManager.Instance.SetLocalInput(PlayerInput);
    }
    private void Start()
    {
        currentControlScheme = PlayerInput.currentControlScheme;
        SetJoystickUsage();

        GameManager.OnTogglePause += OnTogglePause;
    }
    private void Update()
    {
        // The scheme is also polled every frame, so a change is picked up even without the
        // OnControlsChanged callback.
        if (currentControlScheme != PlayerInput.currentControlScheme) { OnControlsChanged(); }

        // While gated, stored values are not pushed to movement or the weapon.
        if (!CanReceiveInputs) { return; }

        playerMovement.UpdateMovementData(movement);
        playerMovement.UpdateLookData(look);
        playerInventory.CurrentWeapon.UpdateLookData(look);
        playerInventory.CurrentWeapon.UpdateAttackPressing(attackPressing);
        playerInventory.CurrentWeapon.UpdateUsingJoystick(usingJoystick);
    }
    
    public void OnMovement(InputAction.CallbackContext value)
    {
        if (!CanReceiveInputs) { return; }

        Vector2 movement = value.ReadValue<Vector2>();
        // Stick y maps to world z, so up on the stick moves along +Z.
        this.movement = new Vector3(movement.x, 0, movement.y);
    }
    public void OnLook(InputAction.CallbackContext value)
    {
        if (!CanReceiveInputs) { return; }

        look = value.ReadValue<Vector2>();
    }
    public void OnDash(InputAction.CallbackContext value)
    {
        if (value.started && CanReceiveInputs) { playerMovement.Dash(); }
    }

    public void OnSwitchFirstWeapon(InputAction.CallbackContext value)
    {
        if (value.started && CanReceiveInputs) { playerInventory.TrocarArma(0); }
    }
    public void OnSwitchSecondWeapon(InputAction.CallbackContext value)
    {
        if (value.started && CanReceiveInputs) { playerInventory.TrocarArma(1); }
    }
    public void OnSwitchThirdWeapon(InputAction.CallbackContext value)
    {
        if (value.started && CanReceiveInputs) { playerInventory.TrocarArma(2); }
    }
    public void OnSwitchWeapon(InputAction.CallbackContext value)
    {
        if (!CanReceiveInputs) { return; }
        // Switches within 0.1 s of the last accepted one are ignored; negative y selects the next
        // weapon, positive y the previous.
        if (value.started && Time.time - lastWeaponSwitch >= weaponSwitchInterval)
        {
            lastWeaponSwitch = Time.time;
            var direction = value.ReadValue<Vector2>();
            if (direction.y < 0) { playerInventory.TrocarArmaProxima(); }
            else if (direction.y > 0) { playerInventory.TrocarArmaAnterior(); }
        }
    }
    public void OnSwitchNextWeapon(InputAction.CallbackContext value)
    {
        if (value.started && CanReceiveInputs) { playerInventory.TrocarArmaProxima(); }
    }

    public void OnAttack(InputAction.CallbackContext value)
    {
        if (!CanReceiveInputs) { return; }
        if (value.started) { playerInventory.CurrentWeapon.OnAttack(); }
        if (value.canceled) { playerInventory.CurrentWeapon.OnAttackCanceled(); }

        // True only in the performed phase; release reports canceled and clears it.
        attackPressing = value.performed;
    }

    public void OnUltimate(InputAction.CallbackContext value)
    {
        if (value.started && CanReceiveInputs) { playerUltimate.TentarUsarUltimate(); }
    }

    public void OnBuy(InputAction.CallbackContext value)
    {
        if (value.started && CanReceiveInputs) { GameManager.Instance.OnBuy(playerID); }
    }
    public void OnPause(InputAction.CallbackContext value)
    {
        // Pause is not gated by CanReceiveInputs, so it still works while paused.
        if (value.started) { GameManager.Instance.OnPause(); }
    }

    public void OnControlsChanged()
    {
        if (currentControlScheme != PlayerInput.currentControlScheme)
        {
            currentControlScheme = PlayerInput.currentControlScheme;
            SetJoystickUsage();
        }
    }
    private void SetJoystickUsage()
    {
        // A scheme name containing "Gamepad" counts as joystick. Only movement is told here; the
        // weapon receives the flag on every Update.
        usingJoystick = PlayerInput.currentControlScheme.Contains("Gamepad");
        
        playerMovement.UpdateUsingJoystick(usingJoystick);
    }
    private void OnTogglePause(bool paused)
    {
        if (PlayerInput == null || !PlayerInput.enabled) { return; }

        if (!paused)
        {
            // On resume, movement and attack are cleared, so input held before the pause does not
            // persist.
            ResetInputs();
        }

        PlayerInput.SwitchCurrentActionMap(paused ? "Menu" : "Player");
    }

    bool inputEnabled = true;
    bool CanReceiveInputs
    {
        // A missing current weapon blocks all gameplay input, along with pause and
        // EnableGameplayInput(false).
        get { return !GameManager.JogoPausado && inputEnabled && playerInventory.CurrentWeapon != null; } 
    }
    public void EnableGameplayInput(bool value)
    {
        if(PlayerInput == null) { return; }

        inputEnabled = value;
        if (value)
        {
            ResetInputs();
        }
        PlayerInput.SwitchCurrentActionMap(value ? "Player" : "Menu");
    }
    void ResetInputs()
    {
        movement = Vector3.zero;
        attackPressing = false;
    }
    private void OnDestroy()
    {
        // OnDestroy still runs on disabled remote copies; this check keeps them from unsubscribing
        // or clearing the local input.
        if (photonView.IsMine)
        {
            GameManager.OnTogglePause -= OnTogglePause;
            PlayerControllerManager.Instance.SetLocalInput(null); 
        }
    }
}
