/*
 * Tracks a player's ultimate charge. Kills and other sources add points to progresso up to maximo,
 * and TentarUsarUltimate spends a full bar on UsarUltimate, whose base version only logs an
 * analytics event and which subclasses extend. Only the owning client looks up the HUD slider,
 * button and message in Start, and ChecarProgresso returns early on other copies, so that UI is
 * used only where photonView.IsMine. The ready effect is shown on all clients by RPC online. The
 * displayed value eases toward progresso through progressoAnterior and t, and AtivarEfeitos adds
 * or removes a camera profile and screen shake for subclasses.
 */
using System.Collections;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using DG.Tweening;
using EZCameraShake;

public class Ultimate : MonoBehaviour
{
    [Header("Parametros")]
    public int maximo = 1000;
    public int multiplicador = 1;
    public int multiplicadorMax = 5;

    public int progresso;
    private int contagemInimigos;
    private float progressoAnterior;
    private float t;
    private string sBotaoUltimate;
    private string sBarra = " / ";

    [Header("Audio")]
    public int clipIdUltimateLiberado;
    public int clipIdUltimate;

    [Header("Visual")]
    public GameObject vfxUltimateReady;
    public GameObject profileGO;

    private UltimateStack ultimateStack;

    [Header("Screen Shake")]
    public ScreenShake ultimateScreenShake;

    private Coroutine coroutineMensagem;

    private Text txtInfoMana;
    private Slider slider;
    private GameObject botao;
    private Text textoMensagem;
    private IdentificadorPlayer identificador;
    protected VidaJogador vidaJogador;
    private JogadorHUD jogadorHUD;

    private CameraShakeInstance shakeInstance;

    protected PhotonView photonView;

    protected virtual void Awake()
    {
        vidaJogador = GetComponent<VidaJogador>();
        ultimateStack = Camera.main.GetComponent<UltimateStack>();
        identificador = GetComponent<IdentificadorPlayer>();
        photonView = GetComponent<PhotonView>();
    }

    protected virtual void Start()
    {
        int id = identificador.IdJogador;
        if(!PhotonNetwork.OfflineMode && photonView.IsMine)
        {
            // Online, the local player's HUD is always the one tagged for player 1; offline each
            // player uses the panel for its own IdJogador.
            id = 1;
        }   

        progresso = 0;
        jogadorHUD = vidaJogador.jogadorHUD;

        if (photonView.IsMine)
        {
            // The tag is built from id, so player 2 looks for an object tagged "2_PlayerStats"
            // holding UltimateSlider and its children.
            Transform stats = GameObject.FindGameObjectWithTag(id + "_PlayerStats").transform;
            slider = stats.Find("UltimateSlider").GetComponent<Slider>();
            botao = slider.transform.Find("BotaoGrp").gameObject;
            textoMensagem = slider.transform.Find("Mensagem").GetComponent<Text>();
            textoMensagem.gameObject.SetActive(false);
            txtInfoMana = slider.transform.Find("Fill Area/ManaInfo").GetComponent<Text>();

            botao.SetActive(false);

            slider.maxValue = maximo;
            slider.value = 0;
        }

        AtualizarUIMana();
    }

    private void Update()
    {
        if (GameManager.JogoPausado || !photonView.IsMine)
        {
            return;
        }

        AtualizarUI();
    }

    protected void AtualizarUI()
    {
        if (progressoAnterior != progresso)
        {
            // progressoAnterior is itself the start of the lerp and t grows by 4 per second. From
            // 0 toward 100 at 60 fps, it reaches about 6.7 on the second frame. Once t reaches 1
            // the lerp returns progresso exactly and the comparison stops further updates.
            progressoAnterior = Mathf.Lerp(progressoAnterior, progresso, t);

            if (photonView.IsMine)
            {
                slider.value = progressoAnterior;
            }

            // The floating bar is skipped while its HUD is inactive, so it can lag behind until
            // the next change after it reappears.
            if (jogadorHUD.gameObject.activeInHierarchy)
            {
                jogadorHUD.AtualizarBarraMana(progressoAnterior, maximo);
            }

            t += 4f * Time.deltaTime;
        }
    }

    public void TentarUsarUltimate()
    {
        if (UsarPontos(maximo))
        {
            UsarUltimate();
        }
    }

    public virtual void UsarUltimate()
    {
        Analytics.CustomEvent("UltimateUtilizado", new System.Collections.Generic.Dictionary<string, object>
        {
            { "personagem", GameManager.personagemSelecionado },
            { "round", RoundManager.Instance.roundAtual },
            { "mapa", GameManager.Instance.nomeMapa }
        });
    }

    public void InimigoMorto(int pontuacao)
    {
        // A full bar gains nothing, and kills made while full do not advance the killstreak count.
        if (progresso >= maximo)
        {
            return;
        }

        contagemInimigos++;

        if (multiplicador < multiplicadorMax)
        {
            // Every 30th kill raises the multiplier by one, so with the defaults kill 30 gives 2,
            // kill 60 gives 3, and kill 120 reaches the cap of 5; ResetarKillstreak goes back to
            // 1.
            if (contagemInimigos > 0 && contagemInimigos % 30 == 0)
            {
                multiplicador++;
            }
        }

        // For example, a kill worth 10 at multiplier 3 adds 30 points.
        AddPontos(pontuacao * multiplicador);
    }

    public void AddPontos(int pontos)
    {
        if (progresso >= maximo)
        {
            return;
        }

        // The eased display restarts from the old progresso with t at 0, dropping any easing still
        // in progress.
        progressoAnterior = progresso;
        progresso += pontos;
        t = 0;

        ChecarProgresso();
    }

    protected void ChecarProgresso()
    {
        if (!photonView.IsMine)
        {
            return;
        }

        bool ultimateReady = progresso >= maximo;

        if (ultimateReady)
        {
            // Overflow is clamped, so 980 plus 50 leaves the bar at exactly 1000 with the default
            // maximo.
            progresso = maximo;
            botao.SetActive(true);

            if (clipIdUltimateLiberado != -1)
            {
                SoundManager.Instance.PlaySFX(clipIdUltimateLiberado, 0.8f, 1f, 0f);
            }
        }
        else
        {
            botao.SetActive(false);
        }

        if(PhotonNetwork.OfflineMode)
        {
            ShowVFXUltimate(ultimateReady);
        }
        else
        {
            // The method is found by its string name, so it must keep matching ShowVFXUltimate.
            photonView.RPC("ShowVFXUltimate", RpcTarget.All, ultimateReady);
        }

        AtualizarUIMana();
    }

    [PunRPC]
    public void ShowVFXUltimate(bool value)
    {
        vfxUltimateReady.SetActive(value);
    }

    public void ResetarKillstreak()
    {
        multiplicador = 1;
        contagemInimigos = 0;
    }

    public bool UsarPontos(int pontos, bool playSFX = true)
    {
        // On failure nothing is spent. An error sound may play and the "not enough" message is
        // restarted, so repeated presses keep it fully visible.
        if (progresso < pontos)
        {
            if (playSFX)
            {
                SoundManager.Instance.PlaySFX(5, 0.2f, 1f, 0f);
            }

            if (coroutineMensagem != null)
            {
                StopCoroutine(coroutineMensagem);
            }
            coroutineMensagem = StartCoroutine(ApresentarMensagem());

            return false;
        }

        // Spending eases the bar down the same way AddPontos eases it up, then rechecks readiness
        // so the button and effect turn off.
        progressoAnterior = progresso;
        progresso -= pontos;
        t = 0;

        ChecarProgresso();

        return true;
    }

    private IEnumerator ApresentarMensagem()
    {
        Color cor = textoMensagem.color;
        cor.a = 1f;
        textoMensagem.color = cor;
        textoMensagem.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.2f);

        // This local t is separate from the field used by AtualizarUI. At 2 per second the message
        // fades out over about 0.5 s after being held for 1.2 s.
        float t = 0;

        while (t <= 1f)
        {
            cor.a = Mathf.Lerp(1f, 0f, t);
            textoMensagem.color = cor;

            t += 2f * Time.deltaTime;
            yield return null;
        }

        cor.a = 0;
        textoMensagem.color = cor;
        textoMensagem.gameObject.SetActive(false);
    }

    private void AtualizarUIMana()
    {
        if(photonView.IsMine)
        {
            // For example, "350 / 1000".
            txtInfoMana.text = progresso + sBarra + maximo;
        }
    }

    protected void AtivarEfeitos(bool ativar)
    {
        // Fetched again here in case Awake found no UltimateStack on the camera that was main at
        // that time.
        if (ultimateStack == null)
        {
            ultimateStack = Camera.main.GetComponent<UltimateStack>();
        }

        if (ativar)
        {
            ultimateStack.AddProfile(profileGO);
            shakeInstance = ultimateScreenShake.StartShake();
        }
        else
        {
            ultimateStack.RemoveProfile(profileGO);
            // Stops the shake started by the last AtivarEfeitos(true) call, so calls are meant to
            // come in on/off pairs.
            ultimateScreenShake.StopShake(shakeInstance);
        }
    }
}
