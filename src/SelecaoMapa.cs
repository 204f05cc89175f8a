/*
 * Runs the map picker. Only the chosen entry of mapas is active, and its index is saved in
 * PlayerPrefs under "mapaSelecionado". The name, description and buttons follow the map's lock
 * state. Start restores the saved index and hides the map parent at zero scale. AbrirSelecaoMapa
 * and FecharSelecaoMapas slide the frame in and out and scale the maps up or down. The opening
 * flag keeps a close that finishes after a reopen has started from hiding the canvas. Confirmar
 * passes the map's key to MenuPrincipal, and Desbloquear attempts a purchase.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SelecaoMapa : MonoBehaviour
{
    [Header("Referencias")]
    public Transform mapasParent;
    public Mapa[] mapas;
    public MenuPrincipal menuPrincipal;
    [Header("Visual")]
    public GameObject canvas;
    public RectTransform frame;
    public TextBeautify nomeTexto;
    public TextBeautify descricaoTexto;
    public Button botaoConfirmar;
    public Button botaoDesbloquear;
    public GameObject msgDesbloqueio;
    public UIBeautify botaoProximo;
    public UIBeautify botaoAnterior;
    public CanvasGroup canvasGroup;

    bool opening = false;
    NavigationButton[] buttons;
    Vector3 mapsDefaultScale;

    int indexMapa;
    Mapa mapaSelecionado;

    void Awake()
    {
        // Passing true includes inactive children, so buttons under hidden objects are also
        // toggled on open and close.
        buttons = canvas.GetComponentsInChildren<NavigationButton>(true);
    }

    // Start is called before the first frame update
    void Start()
    {
        // GetInt returns 0 when the key has never been saved, so the first map is the default.
        indexMapa = PlayerPrefs.GetInt("mapaSelecionado");

        // A stored index at or past the array length falls back to the first map.
        if (indexMapa >= mapas.Length)
        {
            indexMapa = 0;
        }
        for (int i = 0; i < mapas.Length; i++)
        {
            mapas[i].DesbloquearVisual();
            mapas[i].gameObject.SetActive(false);
        }

        mapas[indexMapa].gameObject.SetActive(true);
        mapaSelecionado = mapas[indexMapa];

        mapasParent.gameObject.SetActive(false);
        // The scale from the editor is stored before it is zeroed, so opening and the selection
        // bounce can tween back to it.
        mapsDefaultScale = mapasParent.localScale;
        mapasParent.DOScale(0, 0);
    }

    public void AbrirSelecaoMapa(bool fromCharSelect)
    {
        AtualizarUI();
        mapasParent.gameObject.SetActive(true);
        mapasParent.DOScale(mapsDefaultScale, 0.2f);
        canvas.SetActive(true);
        canvasGroup.interactable = true;

        foreach (NavigationButton nb in buttons)
        {
            nb.enabled = true;
        }

        opening = true;
        frame.DOAnchorPosX(0, 0.4f).OnComplete(delegate { opening = false; });

        // When coming from character selection the arrow buttons pop in instantly; otherwise the
        // effect takes 0.3 s.
        float duration = fromCharSelect ? 0 : 0.3f;
        botaoProximo.effectDuration = duration;
        botaoAnterior.effectDuration = duration;
        botaoProximo.PopIn(1f);
        botaoAnterior.PopIn(1f);
    }

    public void FecharSelecaoMapas(bool toCharSelect)
    {
        canvasGroup.interactable = false;
        foreach (NavigationButton nb in buttons)
        {
            nb.enabled = false;
        }

        mapasParent.DOScale(0, 0.2f);

        float duration = toCharSelect ? 0 : 0.3f;
        botaoProximo.effectDuration = duration;
        botaoAnterior.effectDuration = duration;
        botaoProximo.PopOut();
        botaoAnterior.PopOut();

        // The canvas and maps are hidden only if no reopen started during the 0.4 s slide. A
        // reopen sets opening to true and keeps the panel visible.
        frame.DOAnchorPosX(-frame.rect.width, 0.4f).OnComplete(delegate { 
            if (!opening)
            {
                canvas.SetActive(false);
                mapasParent.gameObject.SetActive(false);
            }
        });
    }

    public void SelecionarProximo()
    {
        mapas[indexMapa].gameObject.SetActive(false);

        // The index wraps forward: with 3 maps, index 2 becomes 0.
        indexMapa = ++indexMapa % mapas.Length;

        Selecionar();
    }

    public void SelecionarAnterior()
    {
        mapas[indexMapa].gameObject.SetActive(false);

        // Adding the length before the modulo keeps the result non-negative: index 0 with 3 maps
        // gives (-1 + 3) % 3 = 2.
        indexMapa = (--indexMapa + mapas.Length) % mapas.Length;

        Selecionar();
    }

    void Selecionar()
    {
        // The new index is saved right away, even when the map is locked.
        SetPlayerPrefs();
        mapas[indexMapa].gameObject.SetActive(true);
        mapaSelecionado = mapas[indexMapa];
        AtualizarUI();

        Sequence sequence = DOTween.Sequence();
        sequence.Append(mapasParent.DOScale(mapsDefaultScale * 1.1f, 0.1f));
        sequence.Append(mapasParent.DOScale(mapsDefaultScale, 0.1f));
        sequence.Play();
    }

    void AtualizarUI()
    {
        // A locked map shows "???" for its name and description. The unlock button and price
        // appear only when PodeDesbloquear returns true; otherwise msgDesbloqueio is shown.
        if (mapaSelecionado.desbloqueado)
        {
            nomeTexto.WriteString(mapaSelecionado.Nome);
            descricaoTexto.WriteString(mapaSelecionado.Descricao);

            botaoConfirmar.gameObject.SetActive(true);
            botaoDesbloquear.gameObject.SetActive(false);
            mapaSelecionado.precoDisplay.SetActive(false);
            msgDesbloqueio.SetActive(false);
        }
        else
        {
            nomeTexto.WriteString("???");
            descricaoTexto.WriteString("???");

            botaoConfirmar.gameObject.SetActive(false);

            if (mapaSelecionado.PodeDesbloquear())
            {
                botaoDesbloquear.gameObject.SetActive(true);
                mapaSelecionado.precoDisplay.SetActive(true);
                msgDesbloqueio.SetActive(false);
            }
            else
            {
                botaoDesbloquear.gameObject.SetActive(false);
                mapaSelecionado.precoDisplay.SetActive(false);
                msgDesbloqueio.SetActive(true);
            }
        }
    }

    public void Confirmar()
    {
        menuPrincipal.SetMapa(mapaSelecionado.NOME_KEY);
    }

    public void Desbloquear()
    {
        // The UI refresh and the achievement check run only after a successful purchase.
        if (mapaSelecionado.TentarComprar())
        {
            AtualizarUI();
            AchievementsManager.Instance.CheckAllMaps();
        }
    }

    public void SetPlayerPrefs()
    {
        PlayerPrefs.SetInt("mapaSelecionado", indexMapa);
    }

}
