using UnityEngine;

/// <summary>
/// Shows the keyboard or joystick prompt to match the current input device; the mobile prompt is
/// always hidden.
/// </summary>
public class BotaoGrupo : MonoBehaviour
{
    public GameObject botaoTeclado;
    public GameObject botaoJoystick;
    public GameObject botaoMobile;

    private void Start()
    {
        // Unsubscribed in OnDestroy; without that, the static event would keep calling into a
        // destroyed object.
        InputUI.OnChangeInput += AtualizarControles;
        AtualizarControles();
    }

    private void AtualizarControles()
    {
        // OnEnable runs before Start, so InputUI.Instance must already exist when this object
        // first becomes active.
        bool isJoystickMode = InputUI.Instance.IsUsingJoystick;

        // Handle Mobile Button
        if (botaoMobile != null) botaoMobile.SetActive(false);

        // Handle Joystick
        if (botaoJoystick != null) botaoJoystick.SetActive(isJoystickMode);

        // Handle Keyboard
        if (botaoTeclado != null) botaoTeclado.SetActive(!isJoystickMode);
    }

    private void OnEnable()
    {
        // Garante que volta no modo certo quando reativa o objeto
        AtualizarControles();
    }

    private void OnDisable()
    {
        // Esconde tudo se o painel for desligado
        if (botaoMobile != null) botaoMobile.SetActive(false);
        if (botaoJoystick != null) botaoJoystick.SetActive(false);
        if (botaoTeclado != null) botaoTeclado.SetActive(false);
    }

    private void OnDestroy()
    {
        InputUI.OnChangeInput -= AtualizarControles;
    }
}
