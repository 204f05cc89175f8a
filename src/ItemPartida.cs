/*
 * In-match shop station bought with score points rather than coins. A trigger tracks locally owned
 * players standing inside and scales a price canvas in and out. A GameManager buy action from a
 * player inside calls TentarComprar, which checks stock, the character restriction and
 * Score.Gastar, then decreases quantidade, raises the price and runs the subclass's Comprar.
 * Prices follow GameManager's reajuste: they are scaled once in Start and rescaled on
 * OnReajustePreco, and each purchase adds the initial price times reajuste.
 */
using DG.Tweening;
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class ItemPartida : MonoBehaviour {

    [Header ("Detalhes")]
    public string NOME_KEY = "Item";
    public int preco = 200;
    public int quantidade = 3;
    [Tooltip ("Aumentar o preco apos compra?")]
    public bool aumentarPreco = true;
    public float clipVolume = 1f;

    public string Nome {
        get { return Idioma.Instance.GetText(NOME_KEY); }
    }

    [Header ("Jogador")]
    [Tooltip ("ID dp Personagem que pode comprar o item (-1 para todos)")]
    public int idPersonagem = -1;
    protected GameObject jogador;

    [Header ("Audio")]
    public int clipIdSemDinheiro;
    public int clipIdComDinheiro;

    [Header ("UI")]
    public GameObject canvasUI;
    public Text nomeTexto;
    public Text precoTexto;

    protected bool jogadorDentro;
    /// <summary>
    /// Price captured in Awake before any adjustment; AumentarPreco builds its increments from this
    /// value, not from the current price.
    /// </summary>
    protected int precoInicial;

    protected List<Transform> jogadoresDentro = new List<Transform>();

    protected virtual void Awake() {
        nomeTexto.text = Nome;
        precoInicial = preco;

        // Stored before any scaling so ShowCanvas can return the canvas to its authored size.
        _defaulCanvasScale = canvasUI.transform.localScale.x;

        if (!canvasUI.activeInHierarchy) // immediately scale to zero
            canvasUI.transform.DOScale (0, 0);

        AtualizarPrecoUI ();        
    }

    protected virtual void Start() {
        Idioma.OnIdiomaAlterado += AtualizarNome;
        GameManager.OnReajustePreco += ReajustarPreco;
        GameManager.OnBuyAction += OnBuyPressed;

        // Applies the current global adjustment, so a price of 200 with reajuste 0.5 becomes 100.
        preco = Mathf.RoundToInt (preco * GameManager.Instance.reajuste);
        AtualizarPrecoUI ();
    }

    protected void OnBuyPressed (int playerID)
    {
        // Only the pressing player's own presence counts, checked by transform against
        // jogadoresDentro.
        if (EstaDentro (playerID))
        {
            TentarComprar (playerID);
        }
    }

    // ---------------- Canvas Animation -----------------------

    private float _defaulCanvasScale;


    public abstract void Comprar ();

    /// <summary>
    /// True while an open tween runs, so a close tween that finishes during it does not deactivate
    /// a canvas that was just reopened.
    /// </summary>
    bool _openingCanvas;

    public void ShowCanvas (bool show)
    {
        ShowCanvas (show, canvasUI);
    }

    public void ShowCanvas (bool show, GameObject canvas)
    {
        if (show)
        {
            canvas.SetActive(true);
            _openingCanvas = true;
            canvas.transform.DOScale (_defaulCanvasScale, .15f).SetEase (Ease.OutBack).OnComplete (() => { _openingCanvas = false; });
        }
        else
        {
            canvas.transform.DOScale (0, .15f).OnComplete (() => { if (!_openingCanvas) { canvas.SetActive (false); } });
        }
    }


    protected virtual void OnTriggerEnter (Collider other)
    {
        if (other.CompareTag ("Player"))
        {
            // Online, only the local player's PhotonView drives the UI and the tracking, so each
            // client sees its own prompt.
            if (!IsMine(other))
            {
                return;
            }
            jogadorDentro = true;
            jogador = other.gameObject;
            if (quantidade > 0)
            {
                ShowCanvas (true);
            }

            jogadoresDentro.Add (other.transform);
        }
    }

    protected virtual void OnTriggerExit (Collider other)
    {
        if (other.CompareTag ("Player"))
        {
            if (!IsMine(other))
            {
                return;
            }
            jogadoresDentro.Remove(other.transform);
            // The canvas closes only when the last tracked player leaves.
            if (jogadoresDentro.Count == 0)
            {
                jogadorDentro = false;
                jogador = null;
                ShowCanvas(false);
            }            
        }
    }

    public virtual void TentarComprar (int indexJogador)
    {
        if (!jogadorDentro || quantidade <= 0)
        {
            return;
        }
        // Reassigned so jogador refers to the buyer when Comprar runs.
        jogador = GameManager.Instance.jogadores[indexJogador];
        
        bool personagemPermitido = true;
        // The character restriction applies only in coop; an idPersonagem of -1 allows any
        // character.
        if (GameManager.Instance.Coop && idPersonagem != -1)
        {
            personagemPermitido = GameManager.Instance.idJogadores[indexJogador].idPersonagem == idPersonagem;
        }

        // Score.Gastar receives the player index plus one. When the character is not permitted,
        // short-circuiting skips Gastar, so no points are taken.
        if (personagemPermitido && Score.Instance.Gastar(preco, indexJogador + 1))
        {
            quantidade -= 1;

            // The price rises before the UI refresh so the label shows the next cost. For example,
            // 200 initial with reajuste 1 goes 200, 400, 600.
            AumentarPreco();
            AtualizarPrecoUI();
            if (quantidade <= 0)
            {
                ShowCanvas (false);
            }

            SoundManager.Instance.PlaySFXAt(clipIdComDinheiro, transform.position, clipVolume, 1f, 0f, 1f, 4f);
            Comprar();
        }
        else
        {
            SoundManager.Instance.PlaySFXAt(clipIdSemDinheiro, transform.position, clipVolume, 1f, 0f, 1f, 4f);
        }
    }

    protected void AtualizarPrecoUI()
    {
        precoTexto.text = preco + " pts";
    }

    protected void AtualizarNome()
    {
        nomeTexto.text = Nome;
    }

    private void ReajustarPreco(float reajuste)
    {
        // Truncates toward zero, unlike the rounding in Start. For example, 150 times 0.5 gives
        // 75, and 75 times 0.5 gives 37.
        preco = (int)(preco * reajuste);
        AtualizarPrecoUI();
    }

    protected void AumentarPreco()
    {
        if (aumentarPreco)
        {
            preco += Mathf.RoundToInt(precoInicial * GameManager.Instance.reajuste);
        }
    }

    /// <summary>
    /// Verifica se o jogador ainda pode comprar a arma, ou seja, verifica se ainda esta dentro do trigger
    /// </summary>
    private bool EstaDentro (int idJogador)
    {
        return GameManager.Instance.jogadores[idJogador] != null && jogadoresDentro.IndexOf (GameManager.Instance.jogadores[idJogador].transform) != -1;
    }

    protected virtual void OnDestroy() {
        Idioma.OnIdiomaAlterado -= AtualizarNome;
        GameManager.OnReajustePreco -= ReajustarPreco;
        GameManager.OnBuyAction -= OnBuyPressed;
    }

    protected bool IsMine (Collider other)
    {
        // Offline, every Player collider counts as local.
        if (PhotonNetwork.OfflineMode) {
            return true;
        }
        return other.GetComponent<PhotonView> ().IsMine;
    }
}
