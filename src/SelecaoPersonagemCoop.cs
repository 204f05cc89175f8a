/*
 * A co-op character selection screen that shows one character model at a time, cycles through the
 * configured list, and passes the chosen index to GameManager. Start reads unlock state from
 * SaveManager; locked characters get a locked material, "???" texts and no confirm button.
 * OpenSelection and CloseSelection switch the camera, canvases, HUD, cursor and navigation
 * buttons, and slide the frame with DOTween. Start must run before OpenSelection, because it sets
 * currentCharacter and caches the buttons and skinSelection.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SelecaoPersonagemCoop : MonoBehaviour, ICharacterSelection
{
    [Header("Personagem")]
    public PersonagemCoop[] personagensCoop;
    public Material materialLocked;
    public GameObject selectionCamera;

    // UI
    [Header("UI")]
    public GameObject canvas;
    public RectTransform frame;
    public GameObject botaoConfirmar; 
    public TextBeautify nomeTexto;
    public TextBeautify descricaoTexto;
    public UIBeautify botaoProximo;
    public UIBeautify botaoAnterior;
    public Text txtPlayerMoney;

    [Header("External UI")]
    public GameObject canvasBackground; // Contains veils
    public GameObject hud;//Parent of every component on canvasHUD
    /// <summary>
    /// After Start, SelectNext and SelectPrevious, this matches personagensCoop[Personagem].
    /// Setting Personagem directly does not update it.
    /// </summary>
    private PersonagemCoop currentCharacter;

    // Navigation tools
    NavigationButton[] buttons;
    /// <summary>
    /// This is true while the opening slide runs. CloseSelection's completion callback checks it,
    /// so a screen reopened before the close finishes keeps its canvases.
    /// </summary>
    bool opening;

    // Skin tools
    SkinSelection skinSelection;

    //Propriedades
    public int Personagem { get; set; } = 0;
    /// <summary>
    /// Reading this before Start throws, because currentCharacter is null until RefreshCharacters
    /// runs.
    /// </summary>
    public bool PersonagemAtualDesbloqueado => currentCharacter.desbloqueado;

    private void Start()
    {
        RefreshCharacters();

        buttons = canvas.GetComponentsInChildren<NavigationButton>();

        // Instancia o ScriptManager de skins
        skinSelection = GetComponent<SkinSelection>();

        // Texto de saldo
        MoedaManager.Instance.SetSaldoJogadorText(txtPlayerMoney);
    }

    private void RefreshCharacters()
    {
        for (int i = 0; i < personagensCoop.Length; i++)
        {
            if (!personagensCoop[i].desbloqueado)
            {
                // The save is queried only for entries not already flagged unlocked in the
                // inspector.
                personagensCoop[i].desbloqueado = SaveManager.Instance.GetDesbloqueavelPersonagem(personagensCoop[i].NOME_KEY);
            }

            // Every renderer of a still-locked model gets materialLocked, and every model starts
            // hidden.
            if (!personagensCoop[i].desbloqueado) { foreach (Renderer renderer in personagensCoop[i].character.GetComponentsInChildren<Renderer>()) { renderer.material = materialLocked; } }
            personagensCoop[i].character.SetActive(false);
        }

        // Selection resets to the first entry, so the array needs at least one element.
        currentCharacter = personagensCoop[0];
        Personagem = 0;
    }

    public void OpenSelection()
    {
        currentCharacter.character.gameObject.SetActive(true);

        selectionCamera.SetActive(true);
        RefreshUI();

        // Texto
        canvas.SetActive(true);

        // Veil
        canvasBackground.SetActive(true);
        // SetUpdate(true) runs the veil fade on unscaled time, so it still plays while
        // Time.timeScale is zero.
        canvasBackground.GetComponentInChildren<Image>().DOFade(0.95f, 0.2f).SetUpdate(true);

        // HUD off
        hud.SetActive(false);

        // Cursor
        InputUI.Instance.SetCursorVisibility(true);

        // Sfx
        SoundManager.Instance.PlaySFX(57);

        // Navigation
        canvas.GetComponent<CanvasGroup>().interactable = true;
        // Enabling the navigation buttons restarts their one-frame wait; disabling them on close
        // makes their input actions do nothing.
        foreach (NavigationButton button in buttons) { button.enabled = true; }

        // Transition
        opening = true;
        // The frame slides to x = 0 over 0.4 s, and opening stays true until it arrives.
        frame.DOAnchorPosX(0, 0.4f).SetUpdate(true)
            .OnComplete(() =>
            {
                opening = false;
            });

        botaoProximo.PopIn(1f);
        botaoAnterior.PopIn(1f);
    }
    public void CloseSelection()
    {
        selectionCamera.SetActive(false);
        currentCharacter.character.gameObject.SetActive(false);

        // Cursor
        InputUI.Instance.SetCursorVisibility(false);

        // Sfx
        SoundManager.Instance.PlaySFX(57, 1f, pitch: 0.8f);

        // Veil out
        canvasBackground.GetComponentInChildren<Image>().DOFade(0, 0.15f);

        // HUD on
        hud.SetActive(true);

        // Navigation
        canvas.GetComponent<CanvasGroup>().interactable = false;
        foreach (NavigationButton button in buttons) { button.enabled = false; }

        // Transition
        frame.DOAnchorPosX(-500, 0.15f)
            .OnComplete(() =>
            {
                // If OpenSelection ran again before this slide finished, the canvases are not
                // hidden, so an open screen is not blanked.
                if (!opening)
                {
                    canvas.SetActive(false);
                    canvasBackground.SetActive(false);
                }
            });

        botaoProximo.PopOut();
        botaoAnterior.PopOut();
    }

    public void SelectNext()
    {
        currentCharacter.character.gameObject.SetActive(false);

        Personagem += 1;
        // The index wraps past the last entry back to zero; for example, with 3 characters, 2
        // becomes 0.
        Personagem %= (personagensCoop.Length);
        currentCharacter = this.personagensCoop[Personagem];

        RefreshUI();
    }
    public void SelectPrevious()
    {
        currentCharacter.character.gameObject.SetActive(false);

        Personagem -= 1;
        // Adding the length keeps the index non-negative; for example, with 3 characters, 0 - 1 =
        // -1 becomes (-1+3)%3 = 2.
        Personagem = (Personagem + personagensCoop.Length) % (personagensCoop.Length);
        currentCharacter = this.personagensCoop[Personagem];

        RefreshUI();
    }
    private void RefreshUI()
    {
        // This shows the new current model; the callers hide the previous one before changing the
        // index.
        currentCharacter.character.gameObject.SetActive(true);

        // Confirm button
        botaoConfirmar.SetActive(currentCharacter.desbloqueado);

        // Description / Name
        if (currentCharacter.desbloqueado)
        {
            // The localized keys are NOME_KEY + "_NOME" and NOME_KEY + "_DESC".
            nomeTexto.WriteString(Idioma.Instance.GetText(currentCharacter.NOME_KEY + "_NOME"));
            descricaoTexto.WriteString(Idioma.Instance.GetText(currentCharacter.NOME_KEY + "_DESC"));
        }
        else
        {
            nomeTexto.WriteString("???");
            descricaoTexto.WriteString("???");
        }

        // Skin refresh
        skinSelection.OnCharacterChanged(Personagem);
    }

    // It does not invoke the default method of input action, since this is not a scene change!
    public void CancelSelection()
    {
        InputUI.Instance.CheckJoystickUsage();

        CloseSelection(); // Fecha a UI de seleção de personagem
        GameManager.Instance.CancelarSelecao(); // Libera os jogadores
    }

    public void SelectCharacter()
    {
        CloseSelection();
        // The screen closes first, then a player is added with the current index. The confirm
        // button leading here appears only for unlocked characters.
        GameManager.Instance.AddPlayer(Personagem);
    }
}

/// <summary>
/// An inspector entry that pairs a save key with an unlock flag and the model shown while the entry
/// is selected.
/// </summary>
[System.Serializable]
public class PersonagemCoop
{
    [Tooltip("Key usada no SaveManager")]
    public string NOME_KEY;
    /// <summary>
    /// This may start true in the inspector; otherwise RefreshCharacters loads it from the save
    /// using NOME_KEY.
    /// </summary>
    public bool desbloqueado;
    public GameObject character;
}
