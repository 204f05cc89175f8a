/*
 * Tracks a player's health, lives, death and revival in a Photon PUN game. Offline it calls
 * methods directly; online it sends RPCs to all clients. Damage enters through LevarDano and is
 * applied by AplicarDano. When health reaches zero, MorrerPUN either spends a life and runs the
 * Reviver coroutine, puts the player into a coop waiting state that drains health each second, or
 * reports a final death to GameManager. The owner streams vidaAtual and vidaAnterior to other
 * clients through OnPhotonSerializeView. Update eases vidaAnterior toward vidaAtual so the slider
 * and floating HUD bar animate.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VidaJogador : MonoBehaviour, IPunObservable
{
    public int vidaMaxima = 100;
    private Slider vidaSlider;

    public int vidaAtual;
    [HideInInspector]
    public int upgradesVida;
    [HideInInspector]
    public bool estaMorto;
    public float delayReviver = 2f;
    /// <summary>
    /// Health lost per second while waiting for a coop revive, multiplied by the absolute value of
    /// vidas. Once EsperarReviver has taken vidas to -1 this is 5 per second; at -2 it is 10.
    /// </summary>
    private int vidaPerdidaEsperando = 5;

    private bool esperandoReviver;

    /// <summary>
    /// Counts deltaTime between drain ticks while waiting for a revive. It is reset on each tick
    /// and when waiting begins.
    /// </summary>
    private float timer;
    /// <summary>
    /// Displayed health as a float. Before each change it is set to the old value, so Update can
    /// lerp it toward vidaAtual.
    /// </summary>
    private float vidaAnterior;
    /// <summary>
    /// Lets only one damage-over-time coroutine run at a time. Later calls still apply their
    /// initial damage but add no ticks.
    /// </summary>
    private bool efeitoDanoTempo;

    private MovimentoJogador movimentoJogador;
    private Inventario inventarioJogador;
    private Ultimate ultimateJogador;
    private Animator animatorPlayer;
    private Rigidbody rigidbodyJogador;
    public Collider[] collidersJogador;
    /// <summary>
    /// Extra lives. A positive value lets the player revive after a delay. In coop it goes negative
    /// through EsperarReviver, and its size scales both the drain and the health restored on
    /// revive.
    /// </summary>
    public int vidas;
    public bool invencivel;
    public Behaviour[] toggleBehavioursMorto;

    private Image imagemFillSlider;
    private Color corSliderDefault;

    [Header("Visual")]
    public Sprite avatar;
    public GameObject particulasRevivido;
    public GameObject particulasInvencivel;
    public GameObject particulasUpgrade;
    public Color corSliderRevivendo;

    private string sBarra = " / ";
    private Text textNome;

    [Header("Screen Shake")]
    public ScreenShake danoScreenShake;

    [Header("Coop")]
    public JogadorHUD jogadorHUD;
    public ReviveCoop reviveCoop;

    private Text txtInfoVida;

    private IdentificadorPlayer identificador;
    private DanoEfeito danoEfeito;

    [HideInInspector]
    public PhotonView photonView;
    private LootIma lootIma;

    private void Awake()
    {
        identificador = GetComponent<IdentificadorPlayer>();

        // The prefab fields are replaced by child instances. reviveCoop is created after
        // jogadorHUD because it is handed that instance.
        jogadorHUD = Instantiate(jogadorHUD, transform);

        movimentoJogador = GetComponent<MovimentoJogador>();
        inventarioJogador = GetComponent<Inventario>();
        ultimateJogador = GetComponent<Ultimate>();
        animatorPlayer = GetComponent<Animator>();
        rigidbodyJogador = GetComponent<Rigidbody>();
        reviveCoop = Instantiate(reviveCoop, transform);
        reviveCoop.SetJogadorHUD(jogadorHUD);

        photonView = GetComponent<PhotonView>();
        lootIma = GetComponent<LootIma>();

        // Online, the player object survives scene loads. Offline, it is destroyed with the scene.
        if (!PhotonNetwork.OfflineMode)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        vidaAtual = vidaMaxima;

        if (!PhotonNetwork.OfflineMode && GameManager.Instance != null)
        {
            GameManager.Instance.AddPlayer(identificador, this, inventarioJogador, photonView.Owner);
        }

        // Only the owner binds the on-screen stats panel, tagged by IdJogador offline and always
        // "1_PlayerStats" online. Remote copies show health on the floating jogadorHUD instead.
        if (photonView.IsMine)
        {
            Transform playerStats;
            if (PhotonNetwork.OfflineMode)
            {
                playerStats = GameObject.FindGameObjectWithTag(identificador.IdJogador + "_PlayerStats").transform;
            }
            else
            {
                playerStats = GameObject.FindGameObjectWithTag(1 + "_PlayerStats").transform;
            }
            vidaSlider = playerStats.Find("VidaSlider").GetComponent<Slider>();
            imagemFillSlider = vidaSlider.transform.Find("Fill Area/Fill").GetComponent<Image>();
            corSliderDefault = imagemFillSlider.color;
            playerStats.Find("Avatar").GetComponent<AvatarJogador>().SetAvatar(avatar);
            txtInfoVida = vidaSlider.transform.Find("Fill Area/VidaInfo").GetComponent<Text>();
            danoEfeito = GameObject.FindGameObjectWithTag("DanoImagem").GetComponent<DanoEfeito>();
            textNome = playerStats.Find("Nome").GetComponent<Text>();

            vidaSlider.maxValue = vidaMaxima;
            vidaSlider.value = vidaMaxima;
            AtualizarUIVida();
        }
        else
        {
            jogadorHUD.ExibirBarraVida(true, vidaAtual, vidaMaxima);
        }

        AtualizarNome();
        reviveCoop.enabled = false;
    }

    void Update()
    {
        // While paused, neither the bar animation nor the revive drain advances.
        if (GameManager.JogoPausado)
        {
            return;
        }
        if (vidaAnterior != vidaAtual)
        {
            // The factor is 15 times deltaTime. At 60 fps that is 0.25, so each frame closes about
            // a quarter of the remaining gap.
            vidaAnterior = Mathf.Lerp(vidaAnterior, vidaAtual, 15f * Time.deltaTime);

            if (vidaSlider != null)
            {
                vidaSlider.value = vidaAnterior;
            }

            if (jogadorHUD.gameObject.activeInHierarchy)
            {
                jogadorHUD.AtualizarBarraVida(vidaAnterior, vidaMaxima);
            }
        }

        // During a revive wait the owner loses health every second. Other clients only refresh the
        // critical-health effect.
        if (esperandoReviver)
        {
            if (photonView.IsMine)
            {
                timer += Time.deltaTime;
                if (timer >= 1f)
                {
                    timer = 0;
                    DiminuirVida(vidaPerdidaEsperando * Mathf.Abs(vidas));
                }
            }
            else if (danoEfeito != null)
            {
                danoEfeito.AtualizarVidaCritica();
            }
        }
    }

    /// <summary>
    /// Online, the RPC reaches every client including the sender. The return value comes from local
    /// flags read before the RPC runs, so it reports whether the hit would be accepted.
    /// </summary>
    public bool LevarDano(int dano)
    {
        if (PhotonNetwork.OfflineMode)
        {
            return AplicarDano(dano);
        }
        
        bool aplicarDano = !invencivel && !estaMorto;
        photonView.RPC("AplicarDano", RpcTarget.All, dano);
        return aplicarDano;
    }

    [PunRPC]
    private bool AplicarDano(int dano)
    {
        // An invincible or dead player ignores the hit, and false tells the caller nothing landed.
        if (invencivel || estaMorto)
        {
            return false;
        }

        SoundManager.Instance.PlaySFX(8, 0.8f, 1f, 0.1f);
        danoScreenShake.ShakeOnce();

        ultimateJogador.ResetarKillstreak();

        // Every client plays the sound and shake and resets the killstreak, but only the owner
        // changes health. Others receive the new value through serialization.
        if (!photonView.IsMine)
        {
            return true;
        }

        GameManager.Instance.LevouDano = true;
        danoEfeito.AplicarEfeitoDano();

        vidaAnterior = vidaAtual;
        // Damage is subtracted only while health is positive, with no lower clamp. For example, 10
        // health minus 25 damage gives -15 until MorrerPUN sets it to 0.
        if (vidaAtual > 0)
        {
            vidaAtual -= dano;
        }

        AtualizarUIVida();

        if (vidaAtual <= 0 && !estaMorto)
        {
            Morrer();
        }

        return true;
    }

    public void LevarDanoPorTempo(int danoInicial, int danoPorIteracao, int iteracoes, float tempoTotal, GameObject efeito)
    {
        // The initial hit lands at once, and only the owner applies it. The ticks come from the
        // coroutine.
        if (photonView.IsMine)
        {
            LevarDano(danoInicial);
        }

        if (!efeitoDanoTempo)
        {
            efeitoDanoTempo = true;
            StartCoroutine(EfeitoDanoPorTempo(danoPorIteracao, iteracoes, tempoTotal, efeito));
        }
    }

    private IEnumerator EfeitoDanoPorTempo(int danoPorIteracao, int iteracoes, float tempoTotal, GameObject efeito)
    {
        var efeitoInstancia = Instantiate(efeito, transform.position, efeito.transform.rotation, transform);
        // Spreads the ticks evenly. For example, 3 seconds over 6 iterations gives one tick every
        // 0.5 seconds, six in all.
        var intervalo = tempoTotal / iteracoes;

        while (tempoTotal > 0)
        {
            yield return new WaitForSeconds(intervalo);

            if (photonView.IsMine)
            {
                LevarDano(danoPorIteracao);
            }

            tempoTotal -= intervalo;

        }

        // The effect is removed and the guard cleared only after the last tick.
        Destroy(efeitoInstancia);
        efeitoDanoTempo = false;
    }

    /// <summary>
    /// Used by the revive-wait drain. Unlike AplicarDano, it ignores invencivel and estaMorto and
    /// sends no RPC.
    /// </summary>
    private void DiminuirVida(int dano)
    {
        if (vidaAtual > 0)
        {
            vidaAnterior = vidaAtual;
            vidaAtual -= dano;
            AtualizarUIVida();

            if (danoEfeito != null)
            {
                danoEfeito.AtualizarVidaCritica();
            }
        }

        // Death fires whenever health is at or below zero, even if it was already there before
        // this call.
        if (vidaAtual <= 0)
        {
            Morrer();
        }
    }

    void Morrer()
    {
        if (PhotonNetwork.OfflineMode)
        {
            MorrerPUN();
        }
        else
        {
            // Sent to all clients, so every copy marks the player dead and disables it.
            photonView.RPC("MorrerPUN", RpcTarget.All);
        }
    }

    [PunRPC]
    private void MorrerPUN()
    {
        vidaAtual = 0;
        estaMorto = true;
        AtualizarUIVida();

        SetPersonagemHabilitado(false);
        SoundManager.Instance.PlaySFX(36);

        // Three outcomes, in this order: spend a life and revive after delayReviver; in coop,
        // while another player is alive, wait for a teammate; otherwise report a final death.
        // Because of the !esperandoReviver test, a player whose waiting drain reaches zero takes
        // the final-death branch.
        if (vidas > 0)
        {
            vidas--;
            // In coop, spending a life is not reported to GameManager.
            if (!GameManager.Instance.Coop)
            {
                GameManager.Instance.ComunicarJogadorMorto(false);
            }
            IniciarReviver(true);
        }
        else if (GameManager.Instance.Coop && !esperandoReviver && GameManager.Instance.ExisteJogadorVivo())
        {
            EsperarReviver();
        }
        else
        {
            GameManager.Instance.ComunicarJogadorMorto(true);
        }
    }

    /// <summary>
    /// Refills health locally without an RPC. The owner's value then reaches others through
    /// serialization.
    /// </summary>
    public void VidaMaxima()
    {
        vidaAnterior = vidaAtual;
        vidaAtual = vidaMaxima;
        AtualizarUIVida();
    }

    public void AumentarVida(int acrescimo)
    {
        if (PhotonNetwork.OfflineMode)
        {
            AumentarVidaPUN(acrescimo);
        }
        else
        {
            photonView.RPC("AumentarVidaPUN", RpcTarget.All, acrescimo);
        }
    }

    [PunRPC]
    private void AumentarVidaPUN(int acrescimo)
    {
        vidaAnterior = vidaAtual;
        vidaMaxima += acrescimo;
        vidaAtual = vidaMaxima;

        if (photonView.IsMine)
        {
            vidaSlider.maxValue = vidaMaxima;
            AtualizarUIVida();
        }
        else if (!PhotonNetwork.OfflineMode && !photonView.IsMine)
        {
            jogadorHUD.ExibirBarraVida(true, vidaAtual, vidaMaxima);
        }

        ExibirEfeitoUpgradeVida();
    }

    [PunRPC]
    private void ExibirEfeitoUpgradeVida()
    {
        // AumentarVidaPUN already calls this on every client. When the owner runs it online, it
        // also sends it to Others, so remote clients activate the particles twice.
        if (!PhotonNetwork.OfflineMode && photonView.IsMine)
        {
            photonView.RPC("ExibirEfeitoUpgradeVida", RpcTarget.Others);
        }
        particulasUpgrade.SetActive(true);
    }

    public void RecuperarVida(int quantidade)
    {
        // Only the owner heals, capped at vidaMaxima. For example, 90 plus 25 with a maximum of
        // 100 gives 100.
        if (!photonView.IsMine)
        {
            return;
        }

        vidaAnterior = vidaAtual;
        vidaAtual += quantidade;

        if (vidaAtual > vidaMaxima)
        {
            vidaAtual = vidaMaxima;
        }

        AtualizarUIVida();
    }

    public void AdicionarVida(int chances)
    {
        if (PhotonNetwork.OfflineMode)
        {
            AdicionarVidaPUN(chances);
        }
        else
        {
            photonView.RPC("AdicionarVidaPUN", RpcTarget.All, chances);
        }
    }

    [PunRPC]
    private void AdicionarVidaPUN(int chances)
    {
        // No cap is applied, and a negative count from coop waiting rises by the same amount.
        vidas += chances;
    }

    [PunRPC]
    private void ReviverJogadorPUN()
    {
        // Hands the revive to the ReviveCoop instance's method of the same name.
        reviveCoop.ReviverJogadorPUN();
    }

    public void IniciarReviver(bool delayInicial)
    {
        if (PhotonNetwork.OfflineMode)
        {
            IniciarReviverPUN(delayInicial);
        }
        else
        {
            photonView.RPC("IniciarReviverPUN", RpcTarget.All, delayInicial);
        }
    }

    [PunRPC]
    private void IniciarReviverPUN(bool delayInicial)
    {
        StartCoroutine(Reviver(delayInicial));
    }

    /// <summary>
    /// The flags are set at once, so hits are ignored for the whole sequence. Then come an optional
    /// wait of delayReviver seconds, the revive animation, a revived report one second later, and
    /// two seconds after that a further six seconds of invincibility.
    /// </summary>
    public IEnumerator Reviver(bool delayInicial)
    {
        estaMorto = false;
        invencivel = true;
        jogadorHUD.ExibirBarraVida(!PhotonNetwork.OfflineMode, vidaAtual, vidaMaxima);
        jogadorHUD.ExibirBarras(true);

        // Outside coop the floating HUD is hidden.
        if (!GameManager.Instance.Coop)
        {
            jogadorHUD.gameObject.SetActive(false);
        }

        if (delayInicial)
        {
            yield return new WaitForSeconds(delayReviver);
        }

        animatorPlayer.SetTrigger("reviver");
        animatorPlayer.SetBool("morto", false);
        Instantiate(particulasRevivido, transform.position, particulasRevivido.transform.rotation);
        SoundManager.Instance.PlaySFX(37);

        yield return new WaitForSeconds(1f);

        GameManager.Instance.ComunicarJogadorRevivido();

        yield return new WaitForSeconds(2f);

        FicarInvensivel(6f);

        if (imagemFillSlider != null)
        {
            imagemFillSlider.color = corSliderDefault;
        }

        // After a coop wait, health becomes vidaMaxima / (2 * |vidas|) using integer division,
        // clamped to between 20 and the maximum. With a maximum of 100: vidas -1 gives 50, and
        // vidas -3 gives 16, which is raised to 20.
        if (GameManager.Instance.Coop && vidas < 0)
        {
            vidaAnterior = vidaAtual;
            vidaAtual = Mathf.RoundToInt(vidaMaxima / (2 * Mathf.Abs(vidas)));
            vidaAtual = Mathf.Clamp(vidaAtual, 20, vidaMaxima);
            AtualizarUIVida();
        }
        else
        {
            VidaMaxima();
        }

        SetPersonagemHabilitado(true);
    }

    /// <summary>
    /// Each call schedules its own cancel. With overlapping calls, the earliest scheduled cancel
    /// ends invincibility.
    /// </summary>
    public void FicarInvensivel(float duracao)
    {
        invencivel = true;
        // The prefab's own position is used as an offset from the player.
        GameObject particulas = Instantiate(particulasInvencivel
            , transform.position + particulasInvencivel.transform.position
            , particulasInvencivel.transform.rotation
            , transform);
        Destroy(particulas, duracao);

        Invoke("CancelarInvencibilidade", duracao);
    }

    private void CancelarInvencibilidade()
    {
        invencivel = false;
    }

    /// <summary>
    /// Spends one more life into the negatives. It refills health to full so the bar serves as a
    /// draining countdown, and tints the bar with the revive colour.
    /// </summary>
    private void EsperarReviver()
    {
        reviveCoop.enabled = true;
        vidas--;
        timer = 0;
        vidaAtual = vidaMaxima;
        if (photonView.IsMine)
        {
            imagemFillSlider.color = corSliderRevivendo;
        }

        jogadorHUD.ExibirBarraVida(true, vidaAtual, vidaMaxima, corSliderRevivendo);
        jogadorHUD.ExibirBarraMana(false);
        jogadorHUD.gameObject.SetActive(true);
        esperandoReviver = true;
    }

    public void SetEsperandoReviver(bool esperandoReviver)
    {
        this.esperandoReviver = esperandoReviver;
    }

    /// <summary>
    /// Turning off disables colliders, makes the body kinematic and stops input, inventory,
    /// ultimate and loot pickup, so a downed body neither moves nor gets hit. Turning on restores
    /// them and resets the speed multiplier.
    /// </summary>
    public void SetPersonagemHabilitado(bool habilitar)
    {
        if (habilitar)
        {
            inventarioJogador.HabilitarInventario();
            movimentoJogador.SetMultiplicadorVelocidade(1f);
        }
        else
        {
            // The death trigger fires only when disabling. Re-enabling relies on the "reviver"
            // trigger set in Reviver.
            animatorPlayer.SetTrigger("morrer");
            inventarioJogador.DesabilitarInventario();
        }

        animatorPlayer.SetBool("morto", !habilitar);

        for (int i = 0; i < collidersJogador.Length; i++)
        {
            collidersJogador[i].enabled = habilitar;
        }
        rigidbodyJogador.isKinematic = !habilitar;
        movimentoJogador.enabled = habilitar;

        inventarioJogador.CurrentWeapon?.ToggleCrosshairVisibility(habilitar);
        inventarioJogador.enabled = habilitar;
        ultimateJogador.enabled = habilitar;
        GetComponent<PlayerController>().EnableGameplayInput(habilitar);
        lootIma.ToggleTrigger(habilitar);

        if (toggleBehavioursMorto != null)
        {
            foreach (Behaviour behaviour in toggleBehavioursMorto)
            {
                behaviour.enabled = habilitar;
            }
        }
    }

    public void CancelarReviver()
    {
        // Forwards only while reviveCoop is enabled, which happens from EsperarReviver onward.
        if (reviveCoop.enabled)
        {
            reviveCoop.CancelarReviver();
        }
    }

    private void AtualizarUIVida()
    {
        // Only the owner holds txtInfoVida and danoEfeito, so the other clients skip this.
        if (photonView.IsMine)
        {
            txtInfoVida.text = vidaAtual + sBarra + vidaMaxima;
            danoEfeito.AtualizarVidaCritica();
        }
    }

    public void AtualizarNome(bool forcar = false)
    {
        // Names always show online. Offline they show only with more than one player or when
        // forced, as "P" plus the id, for example "P2".
        if (forcar || !PhotonNetwork.OfflineMode || PlayerManager.Instance.TotalPlayers > 1)
        {
            if (PhotonNetwork.OfflineMode)
            {
                textNome.text = $"P{identificador.IdJogador}";
                textNome.gameObject.SetActive(true);
                jogadorHUD.SetNome(textNome.text);
            }
            else
            {
                // Online, only the owner fills the on-screen label. Every client labels the
                // floating HUD with the owner's nickname.
                if (photonView.IsMine)
                {
                    textNome.text = photonView.Owner.NickName;
                    textNome.gameObject.SetActive(true);
                }
                jogadorHUD.SetNome(photonView.Owner.NickName);
            }

            if (!jogadorHUD.gameObject.activeInHierarchy)
            {
                jogadorHUD.gameObject.SetActive(true);
            }
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The owner writes and the other clients read. The read order and casts must match the
        // send order: an int, then a float.
        if (stream.IsWriting)
        {
            stream.SendNext(this.vidaAtual);
            stream.SendNext(this.vidaAnterior);
        }
        else
        {
            this.vidaAtual = (int)stream.ReceiveNext();
            this.vidaAnterior=(float)stream.ReceiveNext();
        }
    }
}
