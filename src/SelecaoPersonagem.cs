/*
 * Runs the character picker. It cycles Personagem through personagens, saves the index and updates
 * the name, description, rune panel and buttons according to the lock state. Each UI update raises
 * the static PersonagemAlterado event with the index, which RunaSlot listens to. Unlocked
 * characters also raise PersonagemSelecionado. Opening and closing slide the frame and keep the
 * rune inventory or skin selection in step. The opening flag stops a late close from hiding a
 * reopened canvas. In the lobby, SetUpLobby moves every character under one pivot, and AtualizarUI
 * switches which one is active.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SelecaoPersonagem : MonoBehaviour, ICharacterSelection
{
    [Header("Referencias")]
    public Personagem[] personagens;
    public Transform[] pivots;
    public Transform pivotLobby;
    public MenuPrincipal menuPrincipal;
    [Header("Visual")]
    public GameObject canvas;
    public RectTransform frame;
    public TextBeautify nomeTexto;
    public TextBeautify descricaoTexto;
    public GameObject botaoConfirmar;
    public GameObject botaoDesbloquear;
    public GameObject selecaoRunasPanel;
    public UIBeautify botaoProximo;
    public UIBeautify botaoAnterior;
    public CanvasGroup canvasGroup;

    bool opening = false;

    public int Personagem { get; set; }
    Personagem personagemSelecionado;
    int ultimoSelecionado;

    public bool PersonagemAtualDesbloqueado { get { return personagemSelecionado.desbloqueado; } }

    public delegate void OnPersonagemAlterado(int personagem);
    public delegate void OnPersonagemSelecionado();
    public static event OnPersonagemAlterado PersonagemAlterado;
    public static event OnPersonagemSelecionado PersonagemSelecionado;

    NavigationButton[] buttons;

    void Awake()
    {
        buttons = canvas.GetComponentsInChildren<NavigationButton>(true);
    }

    void Start()
    {
        // GetInt returns 0 when nothing was saved. A value at or past the array length falls back
        // to the first character.
        Personagem = PlayerPrefs.GetInt("personagemSelecionado");
        ultimoSelecionado = Personagem;
        if (Personagem >= personagens.Length) Personagem = 0;
        personagemSelecionado = personagens[Personagem];
    }

    public void AbrirSelecaoPersonagem(bool fromMapSelect)
    {
        menuPrincipal.FocarPersonagem(Personagem);
        AtualizarUI();
        canvas.SetActive(true);

        //manter o estado de aberto/fechado do inventario de runas
        if (InventarioRunas.Instance.Aberto) InventarioRunas.Instance.AbrirSelecao(true);
        else if (SkinSelection.Instance.Opened) SkinSelection.Instance.OpenSkinSelection(true);

        canvasGroup.interactable = true;

        foreach (NavigationButton nb in buttons)
        {
            nb.enabled = true;
        }

        opening = true;
        frame.DOAnchorPosX(0, 0.4f).OnComplete(delegate { opening = false; });

        float duration = fromMapSelect ? 0 : 0.3f;
        botaoProximo.effectDuration = duration;
        botaoAnterior.effectDuration = duration;

        botaoProximo.PopIn(1f);
        botaoAnterior.PopIn(1f);
    }

    public void FecharSelecaoPersonagem(bool toMapSelect)
    {
        canvasGroup.interactable = false;

        foreach (NavigationButton nb in buttons)
        {
            nb.enabled = false;
        }

        // Only the rune inventory is closed when leaving; the skin selection state is left as it
        // is.
        if (InventarioRunas.Instance.Aberto) InventarioRunas.Instance.AbrirSelecao(false);

        float duration = toMapSelect ? 0 : 0.3f;
        botaoProximo.effectDuration = duration;
        botaoAnterior.effectDuration = duration;

        botaoProximo.PopOut();
        botaoAnterior.PopOut();
        frame.DOAnchorPosX(-frame.rect.width, 0.4f).OnComplete(delegate
        {
            // The canvas is hidden only if no reopen set opening during the 0.4 s slide.
            if (!opening) canvas.SetActive(false);
        });


    }

    public void SelecionarProximo()
    {
        ultimoSelecionado = Personagem;
        // The index wraps forward: with 4 characters, index 3 becomes 0.
        Personagem = ++Personagem % personagens.Length;
        SetPlayerPrefs();
        personagemSelecionado = personagens[Personagem];
        AtualizarUI();
    }

    public void SelecionarAnterior()
    {
        ultimoSelecionado = Personagem;
        // Adding the length keeps the result non-negative: index 0 with 4 characters gives (-1 +
        // 4) % 4 = 3.
        Personagem = (--Personagem + personagens.Length) % personagens.Length;
        SetPlayerPrefs();
        personagemSelecionado = personagens[Personagem];
        AtualizarUI();
    }

    void AtualizarUI()
    {
        // In the lobby all characters share pivotLobby, so the previous one is hidden and the new
        // one shown. The camera is then focused with fixed arguments instead of the index.
        if (Lobby.InLooby)
        {
            personagens[ultimoSelecionado].gameObject.SetActive(false);
            personagens[Personagem].gameObject.SetActive(true);
            menuPrincipal.FocarPersonagem(0, 1.5f, Lobby.CameraID);
        }
        else
        {
            menuPrincipal.FocarPersonagem(Personagem);
        }

        if (personagemSelecionado.desbloqueado)
        {
            nomeTexto.WriteString(personagemSelecionado.Nome);
            descricaoTexto.WriteString(personagemSelecionado.Descricao);
            selecaoRunasPanel.SetActive(true);
            // The confirm button stays hidden in the lobby, even for unlocked characters.
            botaoConfirmar.SetActive(!Lobby.InLooby);
            personagemSelecionado.RefreshUI();
            botaoDesbloquear.SetActive(false);

            //para os elementos serem atualizados
            PersonagemSelecionado?.Invoke();
        }
        else
        {
            nomeTexto.WriteString("???");
            descricaoTexto.WriteString("???");

            selecaoRunasPanel.SetActive(false);
            botaoConfirmar.SetActive(false);
            personagemSelecionado.RefreshUI();
            // Locked characters marked secreto get no unlock button.
            if (!personagemSelecionado.secreto) botaoDesbloquear.SetActive(true);
            else botaoDesbloquear.SetActive(false);
        }
        // This event is raised after every update, whether the character is locked or unlocked.
        PersonagemAlterado?.Invoke(Personagem);
    }

    public void Desbloquear()
    {
        if (personagemSelecionado.TentarComprar())
        {
            AtualizarUI();
            AchievementsManager.Instance.CheckAllCharacters();
        }
    }

    public void SetPlayerPrefs()
    {
        // Only unlocked characters are saved. Browsing to a locked index such as 2 stores 0, so
        // the next Start restores the first character.
        int save = 0;
        if (personagens[Personagem].desbloqueado)
        {
            save = Personagem;
        }

        PlayerPrefs.SetInt("personagemSelecionado", save);
    }

    public void SetUpLobby(bool value)
    {
        if (value)
        {
            // All characters except the current one are hidden. Every character is then moved
            // under pivotLobby with worldPositionStays false, so each takes its local placement
            // relative to that pivot.
            for (int i = 0; i < personagens.Length; i++)
            {
                if (i != Personagem)
                {
                    personagens[i].gameObject.SetActive(false);
                }
                personagens[i].transform.SetParent(pivotLobby, false);
            }
            return;
        }

        // Leaving the lobby puts character i back on pivots[i] and shows all of them, so pivots
        // needs at least as many entries as personagens.
        for (int i = 0; i < personagens.Length; i++)
        {
            personagens[i].transform.SetParent(pivots[i], false);
            personagens[i].gameObject.SetActive(true);
        }
    }

    public void ToggleCharacterSelection(bool show)
    {
        if (show)
        {
            botaoProximo.PopIn(1f);
            botaoAnterior.PopIn(1f);
        }
        else
        {
            botaoProximo.PopOut();
            botaoAnterior.PopOut();
        }

        // Only the NavigationButton components on the two arrow objects are toggled here, unlike
        // open and close, which toggle every one under the canvas.
        foreach (NavigationButton button in botaoProximo.GetComponents<NavigationButton>())
        {
            button.enabled = show;
        }

        foreach (NavigationButton button in botaoAnterior.GetComponents<NavigationButton>())
        {
            button.enabled = show;
        }
    }
}
