/*
 * A persistent singleton that enables the Menu action map and lets other code attach and detach
 * handlers on the started phase of its actions. It tracks whether input comes from a gamepad and
 * recomputes that flag when an InputUser reports changed controls or when a joining device is
 * checked. It raises OnChangeInput only when the flag actually changes. The cursor is shown only
 * when it was requested and a mouse user is likely.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;

public class InputUI : MonoBehaviour
{
    [SerializeField] private InputActionAsset inputActionAsset;
    private InputActionMap uiActionMap;
    public static InputUI Instance;

    private InputControlScheme gamepadScheme;

    private bool showCursor;

    public bool IsUsingJoystick { get; private set; }
    public static event Action OnChangeInput;

    void Awake()
    {
        // Later copies destroy themselves and leave uiActionMap null, which is why OnEnable and
        // OnDisable check it before use.
        if(Instance != null) {
            Destroy(this.gameObject);
        }
        else {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
            this.uiActionMap = this.inputActionAsset.FindActionMap("Menu");
            foreach (InputControlScheme scheme in this.uiActionMap.controlSchemes) {
                // Kept for testing devices in CheckJoiningDevice; if no scheme is named Gamepad,
                // it keeps its default value.
                if (scheme.name.Equals("Gamepad")){
                    this.gamepadScheme = scheme;
                    break;
                }
            }
        }
    }

    void OnEnable() {
        if (this.uiActionMap == null) {
            return;
        }   
        this.uiActionMap.Enable();
        InputUser.onChange += OnControlsChange;
    }

    void OnDisable() {
        if (this.uiActionMap == null) {
            return;
        }
        this.uiActionMap.Disable();
        InputUser.onChange -= OnControlsChange;
    }

    public void SetActionEvent(string actionName, Action<InputAction.CallbackContext> callback)
    {
        // actionName must exist in the Menu map, because FindAction returns null for an unknown
        // name.
        this.uiActionMap.FindAction(actionName).started += callback;
    }

    public void RemoveActionEvent(string actionName, Action<InputAction.CallbackContext> callback)
    {
        this.uiActionMap.FindAction(actionName).started -= callback;
    }

    public void SetCursorVisibility(bool value)
    {
        this.showCursor = value;
        // The requested state is stored so CheckJoystickUsage can re-apply it when controls
        // change.
        Cursor.visible = value && IsSomeoneUsingMouse();
    }

    private void OnControlsChange(InputUser user, InputUserChange change, InputDevice device) {
        if(change == InputUserChange.ControlsChanged){
            CheckJoystickUsage();
        }
    }

    public void CheckJoystickUsage() {
        bool active = false;
        foreach (PlayerInput playerInput in PlayerInput.all)
        {
            // A single player on the Gamepad scheme is enough to mark the game as joystick-driven
            // and hide the cursor.
            if (playerInput.currentControlScheme.Equals("Gamepad"))
            {
                active = true;
            }
        }
        Cursor.visible = showCursor && !active;
        if (IsUsingJoystick != active)
        {
            IsUsingJoystick = active;
            OnChangeInput?.Invoke();
        }
    }

    public void CheckJoiningDevice(InputDevice joiningDevice) {
        // The flag is set from the joining device alone, regardless of other players' schemes.
        bool changed = this.gamepadScheme.SupportsDevice(joiningDevice);
        if (IsUsingJoystick != changed) {
            IsUsingJoystick = changed;
            OnChangeInput?.Invoke();
        }
    }

    private bool IsSomeoneUsingMouse() {
        // With no PlayerInput yet, a mouse is assumed; otherwise any Keyboard scheme wins, and
        // failing that the result is the inverse of the joystick flag.
        if (PlayerInput.all.Count == 0) {
            return true;
        }
        foreach (PlayerInput playerInput in PlayerInput.all) {
            if(playerInput.currentControlScheme.Contains("Keyboard")){
                return true;
            }
        }
        return !IsUsingJoystick;
    }
}
