/*
 * Runs the in-game pause menu. Start wires each button, and Open and Close slide the frame while
 * ducking or restoring the music and toggling the cursor. The main-menu pop-up, options and
 * controls guide call GameManager.AdicionarSobreposto when opened and RemoverSobreposto in their
 * close handlers. Options and the guide also disable the continue button's NavigationButton until
 * closed. The first start without the PlayerPrefs tutorial key shows the guide as a tutorial.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class PauseMenu : MonoBehaviour
{
    const string TUTORIAL_KEY = "TutorialExibido";

    public UIBeautify frame;
    public Button buttonContinue;
    public Button buttonOptions;
    public Button buttonGuide;
    public Button buttonOpenPopUp;

    [Header("Main Menu Dialog")]
    public UIBeautify popUpMainMenu;
    public Button buttonMainMenu;
    public Button buttonClosePopUp;

    [Header("Controls Guide")]
    public UIBeautify windowGuide;
    public UIBeautify buttonGuideBack;
    public Button buttonGuideContinue;

    private EventSystem eventSystem;

    /// <summary>
    /// True while the frame is active in the hierarchy, which includes the tutorial because it
    /// activates the frame as well.
    /// </summary>
    public bool IsOpened
    {
        get
        {
            return frame.gameObject.activeInHierarchy;
        }
    }

    void Start()
    {
        eventSystem = EventSystem.current;

        buttonContinue.onClick.AddListener(GameManager.Instance.TogglePause);

        buttonOptions.onClick.AddListener(OpenOptions);
        buttonGuide.onClick.AddListener(OpenControlGuide);

        buttonOpenPopUp.onClick.AddListener(OpenPopUpMainMenu);
        buttonMainMenu.onClick.AddListener(ReturnMainMenu);
        buttonClosePopUp.onClick.AddListener(ClosePopUpMainMenu);

        // buttonGuideBack is a UIBeautify, so its click is reached through the Button on the same
        // object.
        buttonGuideBack.GetComponent<Button>().onClick.AddListener(CloseControlGuide);
        buttonGuideContinue.onClick.AddListener(CloseTutorialGuide);

        Opcoes.OnOptionsClosed += OnOptionsClosed;

        // Exibicao do Tutorial se nao foi exibido ainda
        if (!PlayerPrefs.HasKey(TUTORIAL_KEY))
        {
            OpenTutorialGuide();
        }
        else
        {
            // The tutorial was already seen, so the guide's continue button is hidden and a later
            // guide uses only the back button.
            buttonGuideContinue.gameObject.SetActive(false);
        }
    }

    public void Open()
    {
        frame.SlideInX(0f);
        eventSystem.SetSelectedGameObject(buttonContinue.gameObject);
        
        // Music drops to a quarter of GameManager.bgmVolume over 0.1 s, and Close fades it back to
        // the full value.
        SoundManager.Instance.FadeBGM(GameManager.Instance.bgmVolume / 4f, 0.1f);
        SoundManager.Instance.PlaySFX(25, 0.4f);
        InputUI.Instance.SetCursorVisibility(true);
    }

    public void Close()
    {
        eventSystem.SetSelectedGameObject(null);
        frame.SlideOutX(400f);

        SoundManager.Instance.PlaySFX(26, 0.4f);
        SoundManager.Instance.FadeBGM(GameManager.Instance.bgmVolume, 0.1f);
        InputUI.Instance.SetCursorVisibility(false);
    }

    private void OpenPopUpMainMenu()
    {
        // Abrir animation pop
        popUpMainMenu.PopIn(1f);
        GameManager.Instance.AdicionarSobreposto();

        eventSystem.SetSelectedGameObject(buttonClosePopUp.gameObject);
        // The pop-up's close button has its NavigationButton enabled only while the pop-up is
        // open; ClosePopUpMainMenu turns it off again.
        buttonClosePopUp.GetComponent<NavigationButton>().enabled = true;
    }

    private void ClosePopUpMainMenu()
    {
        // Fechar pop up animation pop
        popUpMainMenu.PopOut();
        GameManager.Instance.RemoverSobreposto();

        eventSystem.SetSelectedGameObject(buttonOpenPopUp.gameObject);
        buttonClosePopUp.GetComponent<NavigationButton>().enabled = false;
    }

    private void ReturnMainMenu()
    {
        // Fechar pop up animation pop
        popUpMainMenu.PopOut();

        // Exit pause menu
        this.frame.SlideOutX(400f);

        // Chamar função de retorno para menu principal no LoadLevel.cs
        GameManager.Instance.SalvarProgresso();
        // Progress is saved first. RetornarMenuPrincipal(true) then disconnects from Photon when
        // online and loads the main menu, or does nothing if a load is already running.
        GetComponentInParent<LoadLevel>().RetornarMenuPrincipal(true);
    }

    private void OpenOptions()
    {
        buttonContinue.GetComponent<NavigationButton>().enabled = false;
        GameManager.Instance.AdicionarSobreposto();

        Opcoes.Instance.ToggleMenuOpcoes(true);
    }

    /// <summary>
    /// Raised by Opcoes when the options menu closes; it undoes what OpenOptions set and returns
    /// focus to the options button.
    /// </summary>
    private void OnOptionsClosed()
    {
        buttonContinue.GetComponent<NavigationButton>().enabled = true;
        eventSystem.SetSelectedGameObject(buttonOptions.gameObject);

        GameManager.Instance.RemoverSobreposto();
    }

    private void OpenControlGuide()
    {
        buttonContinue.GetComponent<NavigationButton>().enabled = false;
        GameManager.Instance.AdicionarSobreposto();

        windowGuide.SlideBounceInY(0f);
        buttonGuideBack.SlideBounceInY(30f);
        buttonGuideBack.GetComponent<NavigationButton>().enabled = true;
    }

    private void CloseControlGuide()
    {
        buttonContinue.GetComponent<NavigationButton>().enabled = true;
        GameManager.Instance.RemoverSobreposto();

        eventSystem.SetSelectedGameObject(buttonGuide.gameObject);

        windowGuide.SlideOutY(-700f);
        buttonGuideBack.SlideOutY(-70f);
        buttonGuideBack.GetComponent<NavigationButton>().enabled = false;
    }

    /// <summary>
    /// Only offline sessions show the tutorial, with time stopped, the game flagged paused and the
    /// frame activated under the guide. Online, it returns before the PlayerPrefs key can be
    /// written, so the tutorial stays pending.
    /// </summary>
    private void OpenTutorialGuide()
    {
        // Se for offline, pausar jogo
        if(!GameManager.Instance.OfflineMode)
        {
            return;
        }

        Time.timeScale = 0f;
        GameManager.JogoPausado = true;
        frame.gameObject.SetActive(true);

        InputUI.Instance.SetCursorVisibility(true);

        buttonGuideContinue.gameObject.SetActive(true);
        windowGuide.SlideBounceInY(0f);
        // Selecionar botao continue
        eventSystem.SetSelectedGameObject(buttonGuideContinue.gameObject);
    }

    private void CloseTutorialGuide()
    {
        buttonGuideContinue.gameObject.SetActive(false);
        windowGuide.SlideOutY(-700f);
        InputUI.Instance.SetCursorVisibility(false);

        // Only offline play was paused by the tutorial, so only then is time restored.
        if( GameManager.Instance.OfflineMode )
        {
            GameManager.JogoPausado = false;
            Time.timeScale = 1f;
        }

        // Salvar no PlayerPrefs que chave de tutorial foi exibida e guia nao ira aprarecer mais
        PlayerPrefs.SetInt(TUTORIAL_KEY, 1);

        // The frame is deactivated directly instead of through Close, so the music and sound calls
        // in Close do not run.
        frame.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        Opcoes.OnOptionsClosed -= OnOptionsClosed;
    }
}
