/*
 * Shows the end-of-match summary: it pays the match coins plus a score bonus, updates the saved
 * high score, saves the rune inventory and sends an analytics event. It then counts each value up
 * on screen. AtualizarValores animates rounds, points, match coins and total balance in turn, then
 * adds one icon per collected rune, while OnSkip stops it and SetValores jumps to the final
 * values. valoresAtualizados marks the end of the display, after which skips are ignored. The
 * buttons depend on offline or online mode, and input handlers are registered in Start and removed
 * in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Analytics;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Resultado : MonoBehaviour
{
    [Tooltip("Texto onde os pontos serao apresentados")]
    public Text txtPontos;
    [Tooltip("Texto onde os rounds serao apresentados")]
    public Text txtRounds;
    public Text txtMoedas;
    public Text txtMoedasTotal;
    public GameObject panelRunas;
    public GameObject runaResultado;
    public GameObject txtHighScore;
    [Header("Botoes")]
    public GameObject botaoRestart;
    public GameObject botaoMenuPrincipal;
    public GameObject botaoMenuPrincipalMP;
    /// <summary>
    /// Becomes true only once every value and rune icon is on screen, whether by the animation or
    /// by a skip.
    /// </summary>
    private bool valoresAtualizados;
    private RunaManager runaManager;
    private float pontosBase;
    private int roundBase;
    private int moedasBase;
    private int moedasTotalBase;
    /// <summary>
    /// Shared interpolation factor reused by each counting loop.
    /// </summary>
    private float t;
    private Coroutine coroutine;
    private List<Runa> runasColetadas;
    private int bonus;

    void Awake()
    {
        runaManager = GameObject.FindGameObjectWithTag("RunaManager").GetComponent<RunaManager>();

        // Online matches offer only the multiplayer menu button, and restart and the offline menu
        // button are hidden.
        if(!GameManager.Instance.OfflineMode)
        {
            botaoRestart.SetActive(false);
            botaoMenuPrincipal.SetActive(false);
            botaoMenuPrincipalMP.SetActive(true);
        }

        // Restart reloads the current level. The two menu buttons return to the main menu, with
        // argument true for the offline button and false for the multiplayer one.
        botaoRestart.GetComponent<Button>().onClick.AddListener(GetComponentInParent<LoadLevel>().CarregarLevelAtual);
        botaoMenuPrincipal.GetComponent<Button>().onClick.AddListener(() => GetComponentInParent<LoadLevel>().RetornarMenuPrincipal(true));
        botaoMenuPrincipalMP.GetComponent<Button>().onClick.AddListener(() => GetComponentInParent<LoadLevel>().RetornarMenuPrincipal(false));
    }

    private void Start()
    {
        InputUI.Instance.SetActionEvent("Click",  OnSkip);
        InputUI.Instance.SetActionEvent("Submit",  OnSkip);
    }

    private void OnSkip(UnityEngine.InputSystem.InputAction.CallbackContext value)
    {
        // Ignored once the display has finished.
        if(valoresAtualizados)
            return;

        if(coroutine != null)
            StopCoroutine(coroutine);

        SetValores();
    }

    public void ApresentarResultado()
    {
        GetComponent<UIBeautify>().SlideBounceInY();

        if (!GameManager.Instance.OfflineMode)
        {
            botaoRestart.SetActive(false);
            botaoMenuPrincipal.SetActive(false);
            // In a Steam lobby even the multiplayer menu button stays hidden. For controller
            // navigation, focus goes to that button online or to restart offline.
            botaoMenuPrincipalMP.SetActive(!GameManager.Instance.InSteamLobby);
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(botaoMenuPrincipalMP);
        }
        else
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(botaoRestart);

        pontosBase = 0;
        roundBase = 1;
        moedasBase = 0;
        // The total counter starts from the balance before this match's payout, which is added
        // just below.
        moedasTotalBase = MoedaManager.Instance.saldoJogador;
        runasColetadas = runaManager.GetRunasColetadas();

        // Only scores of at least 5000 earn a bonus, which is 1% rounded: 12345 points gives 123
        // coins, while 4999 gives 0.
        bonus = Score.Instance.PontosAcumulados >= 5000 ? Mathf.RoundToInt(Score.Instance.PontosAcumulados * 0.01f) : 0;

        MoedaManager.Instance.AddSaldoJogador(MoedaManager.Instance.saldoPartida + bonus);

        HighScore highScore = new HighScore(GameManager.personagemSelecionado, RoundManager.Instance.roundAtual, SceneManager.GetActiveScene().buildIndex, Score.Instance.PontosAcumulados);

        AtualizarHighScore(highScore);

        if(SteamLeaderboards.Instance != null && SteamManager.Initialized)
        {
            SteamLeaderboards.Instance.UploadScore(RoundManager.Instance.roundAtual);
        }

        runaManager.SalvarInventario();

        txtPontos.text = pontosBase.ToString();
        txtRounds.text = roundBase.ToString();
        txtMoedas.text = moedasBase.ToString();
        txtMoedasTotal.text = moedasTotalBase.ToString();

        valoresAtualizados = false;
        // Starts the count-up and keeps the handle so OnSkip can stop it.
        coroutine = StartCoroutine(AtualizarValores());

        // The event's moedasTotal is what this match paid, coins plus bonus, while saldoJogador is
        // the balance after payment.
        Analytics.CustomEvent("PartidaFinalizada", new Dictionary<string, object> {
            { "pontos", Score.Instance.PontosAcumulados },
            { "moedas", MoedaManager.Instance.saldoPartida },
            { "bonus", bonus },
            { "moedasTotal", MoedaManager.Instance.saldoPartida + bonus},
            { "saldoJogador", MoedaManager.Instance.saldoJogador},
            { "roundFinal", RoundManager.Instance.roundAtual },
            { "runasColetadas", runasColetadas.Count },
            { "personagem", GameManager.personagemSelecionado},
            { "mapa", GameManager.Instance.nomeMapa},
            { "duracaoPartida", Time.time - GameManager.Instance.tempoIniciado},
            { "modo",GameManager.Instance.Coop ? "Coop" : "Single"}
        });
    }

    public void MostrarMenuMultiplayer(bool value)
    {
        botaoMenuPrincipalMP.SetActive(value);
    }

    IEnumerator AtualizarValores()
    {
        // Each count runs while t climbs from 0 past 1 in steps of 2·deltaTime, so it lasts about
        // half a second, and it ends by writing the exact value. A counter is skipped when nothing
        // would change: one round, no points, or no match coins.
        if(RoundManager.Instance.roundAtual > 1)
        {
            t = 0;
            while(t <= 1)
            {
                // The cast truncates, so the counter shows whole numbers between the base and the
                // target.
                txtRounds.text = ((int)Mathf.Lerp(roundBase, RoundManager.Instance.roundAtual, t)).ToString();
                t += 2 * Time.deltaTime;
                yield return null;
            }
            txtRounds.text = RoundManager.Instance.roundAtual.ToString();
        }
        
        if(Score.Instance.PontosAcumulados > 0)
        {
            t = 0;
            while(t <= 1)
            {
                txtPontos.text = ((int)Mathf.Lerp(pontosBase, Score.Instance.PontosAcumulados, t)).ToString();
                t += 2 * Time.deltaTime;
                yield return null;
            }

            txtPontos.text = Score.Instance.PontosAcumulados.ToString();
        }

        if(MoedaManager.Instance.saldoPartida > 0)
        {
            t = 0;
            while(t <= 1)
            {
                txtMoedas.text = ((int)Mathf.Lerp(moedasBase, MoedaManager.Instance.saldoPartida, t)).ToString();
                t += 2 * Time.deltaTime;
                yield return null;
            }

            txtMoedas.text = MoedaManager.Instance.saldoPartida.ToString();
        }

        // The total counts from the old balance to the new one whenever coins or a bonus were
        // paid.
        if(MoedaManager.Instance.saldoPartida > 0 || bonus > 0)
        {
            t = 0;
            while(t <= 1)
            {
                txtMoedasTotal.text = ((int)Mathf.Lerp(moedasTotalBase, MoedaManager.Instance.saldoJogador, t)).ToString();
                t += 2 * Time.deltaTime;
                yield return null;
            }

            txtMoedasTotal.text = MoedaManager.Instance.saldoJogador.ToString();
        }

        // Runes appear 0.2 s apart. valoresAtualizados is set only once all of them are shown, so
        // a skip during this loop still reaches SetValores, which lists the ones not yet shown.
        for (int i = 0; i < runasColetadas.Count; i++)
        {
            Instantiate(runaResultado, Vector3.zero, Quaternion.identity, panelRunas.transform).GetComponent<Image>().sprite = runasColetadas[i].GetSprite();
            yield return new WaitForSeconds(0.2f);
        }
        valoresAtualizados = true;
    }

    private void SetValores()
    {
        // Set first so that later skips return at once.
        valoresAtualizados = true;
        txtPontos.text = Score.Instance.PontosAcumulados.ToString();
        txtRounds.text = RoundManager.Instance.roundAtual.ToString();
        txtMoedas.text = MoedaManager.Instance.saldoPartida.ToString();
        txtMoedasTotal.text = MoedaManager.Instance.saldoJogador.ToString();

        ListarRunas();
    }

    private void ListarRunas()
    {
        // Rune icons already added by the coroutine count as children, so the loop starts after
        // them. With 5 runes and 2 shown, indices 2 to 4 are added.
        for (int i = panelRunas.transform.childCount; i < runasColetadas.Count; i++)
        {
            Instantiate(runaResultado, Vector3.zero, Quaternion.identity, panelRunas.transform).GetComponent<Image>().sprite = runasColetadas[i].GetSprite();
        }
    }

    private void AtualizarHighScore(HighScore novoHighScore)
    {
        HighScore highScore = SaveManager.Instance.GetHighScore();

        bool salvarHighScore = false;

        // A record is replaced when none exists, when this match reached a later round, or on the
        // same round with more points. So round 12 beats round 11 whatever the points.
        if(highScore == null)
        {
            salvarHighScore = true;
        }
        else if(highScore.Round < RoundManager.Instance.roundAtual)
        {
            salvarHighScore = true;
        }
        else if(highScore.Round == RoundManager.Instance.roundAtual && highScore.Pontuacao < Score.Instance.PontosAcumulados)
        {
            salvarHighScore = true;
        }

        if(salvarHighScore)
        {
            SaveManager.Instance.SalvarHighscore(novoHighScore, true);
            txtHighScore.SetActive(true);
        }
    }

    void OnDestroy()
    {
        // Unregisters the handlers added in Start.
        InputUI.Instance.RemoveActionEvent("Click", OnSkip);
        InputUI.Instance.RemoveActionEvent("Submit", OnSkip);
    }
}
