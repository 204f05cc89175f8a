/*
 * Keeps each player's score, shows it on UI texts that count up toward the real total, and handles
 * spending, a score multiplier and a coop scaling. AddScore and Gastar change the totals in pontos
 * and reset that slot's timer; Update then moves the shown value toward the total each frame.
 * Player ids are 1-based and use index id - 1, and the two constants stand for no player or all
 * players. Online, a spend by the player's owner is sent to other clients. Multiplier changes wait
 * until all players are ready, then reach every client.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Score : MonoBehaviour
{
    /// <summary>
    /// Sentinel ids that AddScore accepts in place of a 1-based player id.
    /// </summary>
    public const int NINGUEM = -1;
    public const int TODOS = -2;

    private int[] pontos;

    [Header("UI")]
    public Text[] textoPontos;
    public GameObject[] backgrounds;
    private Transform[] textoTransforms;
    private Color corPadrao;
    public Color corInsuficiente = new Color(.95f, .1f, .26f, 1);
    private int[] pontosAnterior;
    /// <summary>
    /// Per-slot count-up progress, reset to 0 on each score change.
    /// </summary>
    private float[] t;

    /// <summary>
    /// pontosAusentes holds points given to players who were not playing, and PontosAcumulados
    /// subtracts them.
    /// </summary>
    private int pontosAcumulados, pontosAusentes;
    public int PontosAcumulados => pontosAcumulados - pontosAusentes;
    private int multiplicador = 1;
    private int multiplicacoesIgnoradas;
    private float multCoop = 1;

    private PhotonView photonView;

    public static Score Instance;

    #region PUN Callbacks

    void Awake()
    {
        Instance = this;
        // The loops index pontos and textoPontos with each other's bounds, so both need the same
        // length.
        pontos = new int[PlayerManager.Instance.MaxPlayers];
        pontosAnterior = new int[pontos.Length];
        pontosAusentes = 0;
        pontosAcumulados = 0;
        multCoop = 1;

        textoTransforms = new Transform[textoPontos.Length];

        for (int i = 0; i < textoPontos.Length; i++) {
            textoTransforms[i] = textoPontos[i].transform;
            textoPontos[i].text = pontos[i].ToString();
        }
        // The first text's color is the default that the not-enough-points flash returns to.
        corPadrao = textoPontos[0].color;

        t = new float[pontos.Length];

        // photonView is fetched only online; the RPC paths below check OfflineMode first.
        if (!PhotonNetwork.OfflineMode) {
            photonView = GetComponent<PhotonView>();
        }
    }

    void Update()
    {
        if (!GameManager.JogoPausado)
            AtualizarUI();
    }
    #endregion

    private void AtualizarUI()
    {
        for (int i = 0; i < pontosAnterior.Length; i++) {
            if (pontosAnterior[i] != pontos[i]) {
                // Lerp starts from the last shown value each frame, so the count-up slows as it
                // nears the total. Once t reaches 1, after about a third of a second, it lands on
                // the total and the check above stops updating.
                pontosAnterior[i] = Mathf.RoundToInt(Mathf.Lerp(pontosAnterior[i], pontos[i], t[i]));
                textoPontos[i].text = pontosAnterior[i].ToString();
                t[i] += 3 * Time.deltaTime;
            }
        }
    }

    public void AddScore(int pontuacaoAdicional, int idJogador, bool estaJogando = true)
    {
        if (idJogador == Score.NINGUEM) return;
        if (idJogador == Score.TODOS) {
            AddScoreTodos(pontuacaoAdicional, false);
            return;
        }
        int index = idJogador - 1;

        // Coop scaling is rounded before the integer multiplier: 10 points with multCoop 1.2 and
        // multiplicador 2 gives 12, then 24.
        if (GameManager.Instance.Coop) pontuacaoAdicional = Mathf.RoundToInt(pontuacaoAdicional * multCoop);

        pontuacaoAdicional *= multiplicador;
        // The count-up restarts from the old total.
        pontosAnterior[index] = pontos[index];
        pontos[index] += pontuacaoAdicional;
        pontosAcumulados += pontuacaoAdicional;
        if (!estaJogando) pontosAusentes += pontuacaoAdicional;
        t[index] = 0;

        AplicarEfeitoScale(index);
    }

    public void AddScoreTodos(int pontuacaoAdicional, bool incluirAusentes)
    {
        for (int i = 0; i < pontos.Length; i++) {
            bool estaJogando = GameManager.Instance.EstaJogando(i);
            // With incluirAusentes, absent players are scored too, and pontosAusentes records
            // those points.
            if (incluirAusentes || estaJogando)
                AddScore(pontuacaoAdicional, i + 1, estaJogando);
        }
    }

    [PunRPC]
    public bool Gastar(int preco, int idJogador)
    {
        int index = idJogador - 1;
        // An out-of-range id or a negative price changes nothing.
        if (index < 0 || index >= pontos.Length || preco < 0) return false;

        if (preco <= pontos[index]) {
            pontosAnterior[index] = pontos[index];
            pontos[index] -= preco;
            t[index] = 0;

            AplicarEfeitoScale(index);

            // The spend is sent to other clients only when IsMine holds for this player; they
            // apply it through this same method.
            if (!PhotonNetwork.OfflineMode && IdentificadorPlayer.IsMine(idJogador)) {
                photonView.RPC("Gastar", RpcTarget.Others, preco, idJogador);
            }
            return true;
        }

        // Too few points: the text flashes red and pulses, and nothing is sent.
        AplicarEfeitoSemDinheiro(index);
        return false;
    }

    public void SetMultiplicador(int fator, bool multiplicar)
    {
        if (PhotonNetwork.OfflineMode) {
            SetMultiplicadorPUN(fator, multiplicar);
            return;
        }

        // Online, the change waits for every player to be ready, then reaches all clients, this
        // one included, through the RPC.
        StartCoroutine(EsperarTodosPlayers(fator, multiplicar));
    }

    private IEnumerator EsperarTodosPlayers(int fator, bool multiplicar)
    {
        // Polls every 0.2 seconds.
        while (!RoundManager.Instance.AllPlayersReadyToSpawn()) {
            yield return new WaitForSeconds(.2f);
        }
        photonView.RPC("SetMultiplicadorPUN", RpcTarget.All, fator, multiplicar);
    }

    [PunRPC]
    private void SetMultiplicadorPUN(int fator, bool multiplicar)
    {
        // While the multiplier is above 1, a new multiply is ignored, so boosts don't stack; as
        // many divisions are then ignored too. Division is integer, so 4 / 2 gives 2.
        if (multiplicar && multiplicador > 1) { multiplicacoesIgnoradas++; return; }
        if (!multiplicar && multiplicacoesIgnoradas > 0) { multiplicacoesIgnoradas--; return; }
        if (multiplicar) multiplicador *= fator;
        else multiplicador /= fator;
    }

    public void AddPlayer(int indexJogador)
    {
        textoPontos[indexJogador].gameObject.SetActive(true);
        // Adding a player sets multCoop to 0.6 of FatorCoop; removing one uses 0.75.
        multCoop = GameManager.Instance.FatorCoop * .6f;
        // lastPos ends at the last active text after the first, or at the first text if none is
        // active, and the round text is placed from it.
        Vector3 lastPos = textoTransforms[0].position;
        for (int i = 1; i < textoTransforms.Length; i++) {
            if (textoTransforms[i].gameObject.activeInHierarchy)
                lastPos = textoTransforms[i].position;
        }
        if (RoundManager.Instance != null) RoundManager.Instance.ReposicionarTextoRound(lastPos);

        if (!PhotonNetwork.OfflineMode)
            AtualizarDisplay();
    }

    private void AplicarEfeitoScale(int index)
    {
        // Scales the text to 1.3 and back over 0.4 seconds in total.
        Sequence s = DOTween.Sequence();
        s.Append(textoTransforms[index].DOScale(1.3f, .2f));
        s.Append(textoTransforms[index].DOScale(1f, .2f));
        s.Play();
    }

    private void AplicarEfeitoSemDinheiro(int index)
    {
        Sequence s = DOTween.Sequence();
        s.Append(textoPontos[index].DOColor(corInsuficiente, .2f));
        s.Append(textoPontos[index].DOColor(corPadrao, .2f));
        s.Play();

        AplicarEfeitoScale(index);
    }

    private void AtualizarDisplay()
    {
        GameObject[] g = GameManager.Instance.jogadores;
        for (int i = 0; i < g.Length; i++) {
            // Texts show only for filled slots, and only the local player's slot gets a
            // background, found from the 1-based ActorNumber.
            textoPontos[i].gameObject.SetActive(g[i] != null);
            backgrounds[i].SetActive(false);
        }
        backgrounds[PhotonNetwork.LocalPlayer.ActorNumber - 1].SetActive(true);
    }

    public void RemovePlayer(int indexJogador)
    {
        textoPontos[indexJogador].gameObject.SetActive(false);
        // Same repositioning as AddPlayer, after this text is hidden.
        multCoop = GameManager.Instance.FatorCoop * .75f;
        Vector3 lastPos = textoTransforms[0].position;
        for (int i = 1; i < textoTransforms.Length; i++) {
            if (textoTransforms[i].gameObject.activeInHierarchy)
                lastPos = textoTransforms[i].position;
        }
        if (RoundManager.Instance != null) RoundManager.Instance.ReposicionarTextoRound(lastPos);
    }
}
