/*
 * Fills a Steam leaderboard panel from events. Each enable requests the top scores and the
 * player's own rank, and the two result events drive PopularLeaderboard and
 * AtualizarPosicaoJogador. Row objects fill a slot array sized in Start and are reused across
 * enables, while OnDisable hides them and resets the messages to the loading state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Leaderboard : MonoBehaviour
{
    [Header("UI")]
    public Transform registrosPanel;
    public LeaderboardRegistro registroTemplate;
    public UnityEngine.UI.Text posicaoJogadorText;

    public GameObject msgCarregando;
    public GameObject msgErro;

    [Header("Cores")]
    public Color entryColor;
    public Color entryColorAlt;
    public Color entryColorLocal;

    private LeaderboardRegistro[] registros;
    private bool inicializado;
    /// <summary>
    /// Keeps repeated enables from subscribing the handlers twice; they are removed only in
    /// OnDestroy, so results still arrive while the panel is disabled.
    /// </summary>
    private bool eventosRegistrados;

    void OnEnable()
    {
        if(!eventosRegistrados)
        {
            SteamLeaderboards.OnAtualizarScore += AtualizarLeaderboard;
            SteamLeaderboards.OnAtualizarUserScore += AtualizarPosicaoJogador;
            eventosRegistrados = true;
        }

        if (SteamLeaderboards.Instance != null)
        {
            SteamLeaderboards.Instance.DownloadScores();
            SteamLeaderboards.Instance.DownloadUserScore();
        }
    }

    void Start()
    {
        // Criar slots de registros
        if (SteamLeaderboards.Instance != null)
        {
            registros = new LeaderboardRegistro[SteamLeaderboards.Instance.maxRegistros];
        }
    }

    private void PopularLeaderboard()
    {
        msgErro.SetActive(false);
        Steamworks.LeaderboardEntry_t[] entries = SteamLeaderboards.Instance.LeaderboardEntries;

        msgCarregando.SetActive(false);

        for (int i = 0; i < entries.Length; i++)
        {
            // Se for null atribuir referencia de um novo objeto
            if (registros[i] == null)
            {
                // A slot is created from the template the first time its index is filled and
                // reused on later refreshes.
                registros[i] = Instantiate(registroTemplate, registrosPanel);
            }

            // Preencher registro com localUser ( Color )
            if(Steamworks.SteamUser.GetSteamID() == entries[i].m_steamIDUser)
            {
                // The local player's row gets entryColorLocal and skips the line below. Other rows
                // alternate by index, so row 0 gets entryColor, row 1 entryColorAlt and row 2
                // entryColor, and the local row still uses up its index in that pattern.
                registros[i].SetRegistro(SteamLeaderboards.Instance.LeaderboardEntries[i], entryColorLocal);
                continue;
            }

            // Normalizar padrao de cor dos registros
            registros[i].SetRegistro(SteamLeaderboards.Instance.LeaderboardEntries[i], (i % 2 == 0) ? entryColor : entryColorAlt);
        }

        // Unity cannot start a coroutine on an inactive object, so the reveal only runs while the
        // panel is visible.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(ShowEntries());
        }

        inicializado = true;
    }

    /// <summary>
    /// Reveals rows one after another: each non-null slot is activated and scaled to 1 over 0.3 s
    /// with a 0.02 s gap, so the tenth row starts growing 0.18 s after the first.
    /// </summary>
    IEnumerator ShowEntries()
    {
        if (registros != null)
        {
            foreach (LeaderboardRegistro r in registros)
            {
                if (r != null)
                {
                    r.gameObject.SetActive(true);
                    r.transform.DOScale(1f, 0.3f);
                    yield return new WaitForSeconds(0.02f);
                }
            }
        }
    }

    /// <summary>
    /// A failed download after an earlier success keeps and re-reveals the previous rows; a failure
    /// before any success shows the error message.
    /// </summary>
    private void AtualizarLeaderboard(bool atualizado)
    {
        if(atualizado)
        {
            PopularLeaderboard();
        }
        else if(!atualizado && inicializado)
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(ShowEntries());
            }
            msgErro.SetActive(false);
            msgCarregando.SetActive(false);
        }
        else
        {
            msgErro.SetActive(true);
            msgCarregando.SetActive(false);
        }
    }

    private void AtualizarPosicaoJogador(bool atualizado)
    {
        
        // A rank of -1 clears the text; any other rank is written and punched to 1.4 scale and
        // back to 1 over 0.3 s in total.
        if (SteamLeaderboards.Instance.RankJogadorAtual != -1)
        {
            // Fazer animacao antecipacao Jump
            posicaoJogadorText.text = "" + SteamLeaderboards.Instance.RankJogadorAtual;

            Sequence seq = DOTween.Sequence();
            seq.Append( posicaoJogadorText.transform.DOScale( 1.4f, 0.15f ) );
            seq.Append( posicaoJogadorText.transform.DOScale( 1f, 0.15f ) );
            seq.Play();
        }
        else
        {
            posicaoJogadorText.text = "";
        }
    }

    void OnDisable()
    {
        // Hide entries
        if (registros != null)
        {
            foreach (LeaderboardRegistro r in registros)
            {
                if (r != null)
                {
                    r.gameObject.SetActive(false);
                    // Scale is set to zero with no duration, so the next ShowEntries grows each
                    // row from nothing.
                    r.transform.DOScale(0f, 0f);
                }
            }
        }

        posicaoJogadorText.text = "";
        msgErro.SetActive(false);
        msgCarregando.SetActive(true);
    }

    void OnDestroy()
    {
        SteamLeaderboards.OnAtualizarScore -= AtualizarLeaderboard;
        SteamLeaderboards.OnAtualizarUserScore -= AtualizarPosicaoJogador;
    }
}
