/*
 * Drives a melee weapon that has a four-step combo, a hold-to-charge special and contact damage. A
 * press goes through OnAttack to VerificarCombo, which reads the animator's current state to pick
 * the next combo step. While the button is held, Update calls Atacar each frame to time the hold;
 * charging starts after ultimate.UsarPontos(custoEspecial), and OnAttackCanceled either fires the
 * charge or adds the points back. Animator flags go through AtualizarAnimAtaque and the SetFB
 * methods, which the online owner also sends to the other clients. Especial then detonates the
 * Explosivo for a charged special, or spawns the combo Fenda.
 */
using UnityEngine;
using static Utils;
using EZObjectPools;
using Photon.Pun;

public class Espada : Arma
{
    /// <summary>
    /// Each name is both an animator bool parameter (set in AtualizarAnimAtaque) and a state name
    /// (checked by IsName in VerificarCombo), so the animator must keep both spellings the same.
    /// </summary>
    private readonly string ANIM_ATAQUE1 = "ataque1";
    private readonly string ANIM_ATAQUE2 = "ataque2";
    private readonly string ANIM_ATAQUE3 = "ataque3";
    private readonly string ANIM_ATAQUE4 = "ataque4";
    private bool ataque1;
    private bool ataque2;
    private bool ataque3;
    private bool ataque4;
    /// <summary>
    /// segurandoEspecial means a charge is running and its points are paid; ativarEspecial means a
    /// full charge was released and waits for Especial to detonate.
    /// </summary>
    private bool segurandoEspecial;
    private bool ativarEspecial;

    [Header("Audio")]
    public int[] clipIdSwings;
    public int clipIdEspecialPronto = -1;
    public int clipIdEspecialCarregando;

    [Header("Visual")]
    public GameObject particulasHit;
    public TrailRenderer trailRenderer;

    [Header("Screen Shake")]
    public ScreenShake hitScreenShake;
    public ScreenShake comboScreenShake;

    [Header("Especial Combo")]
    public GameObject especialCombo;
    /// <summary>
    /// The combo Fenda's damage is dano times this, rounded; for example, dano 30 with 1.5 gives
    /// 45.
    /// </summary>
    public float multiplicadorDanoCombo = 1f;

    [Header("Especial Segurando")]
    public float tempoEspecialSegurando = 2f;
    public int custoEspecial = 20;
    public float multiplicadorDanoEspecial = 1f;

    private ParticleSystem particulas;
    private float timerSegurando;
    /// <summary>
    /// Marks that the ready feedback has played for this charge, so it fires once and the sound
    /// pitch stops rising.
    /// </summary>
    private bool feedbackEspecial;
    private Explosivo explosivo;
    private Ultimate ultimate;
    private AudioSource somArma;
    private AudioClip clipEspecialCarregando;
    private MeshRenderer meshRenderer;
    private Material matOriginal;
    public Material matHit;
    private EZObjectPool poolHitParticles;
    /// <summary>
    /// Time.time of the last counted hit, used by OnTriggerEnter to skip hits that come within 0.15
    /// s of it.
    /// </summary>
    private float lastHit;

    protected override void Awake()
    {
        base.Awake();
        somArma = GetComponent<AudioSource>();
        explosivo = GetComponent<Explosivo>();
        particulas = GetComponent<ParticleSystem>();
        meshRenderer = GetComponent<MeshRenderer>();
        // Reading .material gives this renderer its own material instance, which EfeitoHit
        // restores after the flash.
        matOriginal = meshRenderer.material;
        InitPool();
    }

    public override void Init()
    {
        base.Init();
        // The Explosivo applies the charged special's damage; it gets this player's id so its hits
        // are credited to this player.
        explosivo.SetIdJogador(identificador.IdJogador);
        // The Ultimate sits on the animator's object and holds the points that the charged special
        // spends and refunds.
        ultimate = anim.GetComponent<Ultimate>();
        UpdateUsingJoystick(usingJoystick);
    }

    private void InitPool()
    {
        if (PlayerManager.Instance == null) { return; }
        poolHitParticles = EZObjectPool.CreateObjectPool(particulasHit, particulasHit.name, 10, true, true, true);
    }

    protected override void Start()
    {
        base.Start();
        clipEspecialCarregando = SoundManager.Instance.GetSFXClip(clipIdEspecialCarregando);
    }

    private void Update()
    {
        // Only the owning client reads input and runs the hold timer; the other copies follow
        // through RPCs.
        if (GameManager.JogoPausado || !photonView.IsMine || !initiated) { return; }
        timer += Time.deltaTime;
        PosicionarCrosshair();
        Atacar();
    }

    public override void OnAttack()
    {
        if (!initiated) { return; }
        // Each press moves the combo on one step, based on the animation now playing.
        VerificarCombo();
    }

    public override void OnAttackCanceled()
    {
        if (!initiated) { return; }
        // A full charge was released: the points stay spent, and IniciarEspecial runs directly
        // when offline, or by RPC to all clients, this one included.
        if (segurandoEspecial && timerSegurando >= tempoEspecialSegurando)
        {
            segurandoEspecial = false;
            feedbackEspecial = false;
            ativarEspecial = true;
            if (PhotonNetwork.OfflineMode) { IniciarEspecial(); }
            else { photonView.RPC("IniciarEspecial", RpcTarget.All); }
        }
        else if (segurandoEspecial)
        {
            // An early release clears the charge feedback and adds back the points taken in
            // Atacar; with municaoInfinita none were taken.
            SetFBSegurandoEspecial(false);
            segurandoEspecial = false;
            estaAtacando = false;
            if (!municaoInfinita) { ultimate.AddPontos(custoEspecial); }
        }
        // This resets the hold time on every release, so the -2 set after a failed payment only
        // delays charging during that same hold.
        timerSegurando = 0f;
        // Atacar clears ataque1 each frame, so this send turns the first-step flag off on release,
        // while ataque2 to ataque4 keep their last values.
        AtualizarAnimAtaque(ataque1, ataque2, ataque3, ataque4);
    }

    /// <summary>
    /// Serves both as a local call and as the RPC target: the online owner forwards the same values
    /// to the others, then each client sets its own animator, and only the owner sets tempoAtaque.
    /// </summary>
    [PunRPC]
    private void AtualizarAnimAtaque(bool ataque1, bool ataque2, bool ataque3, bool ataque4)
    {
        if (!initiated) { return; }
        if (!PhotonNetwork.OfflineMode && photonView.IsMine)
        {
            photonView.RPC("AtualizarAnimAtaque", RpcTarget.Others, ataque1, ataque2, ataque3, ataque4);
        }

        anim.SetBool(ANIM_ATAQUE1, ataque1);
        anim.SetBool(ANIM_ATAQUE2, ataque2);
        anim.SetBool(ANIM_ATAQUE3, ataque3);
        anim.SetBool(ANIM_ATAQUE4, ataque4);
        if (photonView.IsMine)
        {
            anim.SetFloat("tempoAtaque", tempoAtaque);
        }
    }


    /// <summary>
    /// Opens the damage window that OnTriggerEnter checks, plays a swing sound, and clears the
    /// trail's old points so it does not join the previous swing.
    /// </summary>
    public override void IniciarAtaque()
    {
        estaAtacando = true;
        // With ints, Random.Range excludes the upper bound, so any entry of clipIdSwings can be
        // picked.
        SoundManager.Instance.PlaySFXAt(clipIdSwings[Random.Range(0, clipIdSwings.Length)], transform.position, 1f, 1f, 0.15f, 1f, 2f);
        trailRenderer.enabled = true;
        trailRenderer.Clear();
    }

    /// <summary>
    /// Only the hold-to-charge timer is handled here; the combo itself moves on only per press, in
    /// VerificarCombo.
    /// </summary>
    public override void Atacar()
    {
        ataque1 = false;
        if (attackPressing)
        {
            timerSegurando += Time.deltaTime;
            // At 0.4 s of holding, charging starts if the points can be paid; a shorter tap stays
            // a plain combo attack.
            if (!segurandoEspecial && timerSegurando >= 0.4f)
            {
                if (municaoInfinita || ultimate.UsarPontos(custoEspecial, true))
                {
                    ataque1 = false;
                    ataque2 = false;
                    ataque3 = false;
                    ataque4 = false;
                    segurandoEspecial = true;
                    estaAtacando = true;
                    SetFBSegurandoEspecial(true);
                }
                else
                {
                    // Not enough points: the timer goes back to -2, so the 0.4 s mark comes again
                    // only after 2.4 s more of holding, and the combo animation is turned off.
                    timerSegurando = -2f;
                    AtualizarAnimAtaque(false, false, false, false);
                }
            }
            else if (!feedbackEspecial && segurandoEspecial && timerSegurando >= tempoEspecialSegurando)
            {
                // Reached once per charge, when the hold passes tempoEspecialSegurando; from here
                // a release fires the special.
                feedbackEspecial = true;
                SetFBEspecialPronto(true);
            }

            if (segurandoEspecial && !feedbackEspecial)
            {
                // Pitch rises 0.2 per second from the 0.8 set in SetFBSegurandoEspecial, so over a
                // 1.6 s charge it ends near 1.12; only the owner's pitch changes.
                somArma.pitch += 0.2f * Time.deltaTime;
            }

        }

    }

    /// <summary>
    /// The animator state on layer 0 sets the next step: ataque1 leads to 2, 2 to 3, 3 to 4, and
    /// any other state, ataque4 included, starts again at 1.
    /// </summary>
    private void VerificarCombo()
    {
        ataque1 = true;
        ataque2 = false;
        ataque3 = false;
        ataque4 = false;
        AnimatorStateInfo animState = anim.GetCurrentAnimatorStateInfo(0);
        if (animState.IsName(ANIM_ATAQUE1))
        {
            ataque1 = false;
            ataque2 = true;
            ataque3 = false;
            ataque4 = false;
        }
        else if (animState.IsName(ANIM_ATAQUE2))
        {
            ataque1 = false;
            ataque2 = false;
            ataque3 = true;
            ataque4 = false;
        }
        else if (animState.IsName(ANIM_ATAQUE3))
        {
            ataque1 = false;
            ataque2 = false;
            ataque3 = false;
            ataque4 = true;
        }
        AtualizarAnimAtaque(ataque1, ataque2, ataque3, ataque4);
    }

    /// <summary>
    /// Closes the damage window that IniciarAtaque opened.
    /// </summary>
    public override void FinalizarAtaque()
    {
        estaAtacando = false;
        trailRenderer.enabled = false;
    }

    /// <summary>
    /// IniciarEspecial set ativarEspecial on every client, so each one detonates; without a
    /// released charge, only the owner launches the combo Fenda.
    /// </summary>
    public override void Especial()
    {
        trailRenderer.enabled = false;
        if (ativarEspecial)
        {
            somArma.loop = false;
            somArma.Stop();
            // Explodir plays its effects on each client; the base Explosivo applies damage only
            // where its idJogador is the local player.
            explosivo.Explodir();
            ativarEspecial = false;
            anim.SetBool("ativarEspecial", false);
            particulas.Stop();
        }
        else if (especialCombo != null && photonView.IsMine)
        {
            // Position and rotation are sent as arguments, so every client spawns the Fenda where
            // the owner's sword was.
            if (PhotonNetwork.OfflineMode) { LancarEspecialCombo(transform.position, anim.transform.rotation); }
            else { photonView.RPC("LancarEspecialCombo", RpcTarget.All, transform.position, anim.transform.rotation); }
        }
    }

    [PunRPC]
    private void LancarEspecialCombo(Vector3 posicao, Quaternion rotacao)
    {
        // Each client makes its own copy; Fenda applies damage only on the client that matches
        // idJogador.
        GameObject especial = Instantiate(especialCombo, posicao, rotacao);
        especial.GetComponent<Fenda>().SetDano(Mathf.RoundToInt(dano * multiplicadorDanoCombo), identificador.IdJogador);
        comboScreenShake.ShakeOnce();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the owner detects melee hits, so each hit's damage is applied once.
        if (!photonView.IsMine) { return; }
        // Hits count only during a swing and not while charging; a hit within 0.15 s of the last
        // is skipped, so of two enemies touched 0.1 s apart, only the first takes damage.
        if (estaAtacando && !segurandoEspecial && other.CompareTag("Inimigo") && Time.time - lastHit > 0.15f)
        {
            lastHit = Time.time;
            SoundManager.Instance.PlaySFXAt(60, transform.position, 1f, 1f, 0.15f, 1f, 1f);
            hitScreenShake.ShakeOnce();

            StartCoroutine(EfeitoHit());
            other.GetComponent<VidaInimigo>().LevarDano(dano, identificador.IdJogador);
            poolHitParticles.TryGetNextObject(trailRenderer.transform.position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Charge feedback, forwarded by the owner like AtualizarAnimAtaque; on, it clears the combo
    /// bools and loops the charge sound at pitch 0.8, and off only stops the sound.
    /// </summary>
    [PunRPC]
    private void SetFBSegurandoEspecial(bool ativar)
    {
        if (!PhotonNetwork.OfflineMode && photonView.IsMine)
        {
            photonView.RPC("SetFBSegurandoEspecial", RpcTarget.Others, ativar);
        }
        if (ativar)
        {
            anim.SetBool(ANIM_ATAQUE1, false);
            anim.SetBool(ANIM_ATAQUE2, false);
            anim.SetBool(ANIM_ATAQUE3, false);
            anim.SetBool(ANIM_ATAQUE4, false);
            trailRenderer.enabled = false;
            somArma.clip = clipEspecialCarregando;
            somArma.pitch = 0.8f;
            somArma.loop = true;
            somArma.Play();
        }
        else
        {
            somArma.loop = false;
            somArma.Stop();
        }
        anim.SetBool("segurandoEspecial", ativar);
    }

    [PunRPC]
    private void SetFBEspecialPronto(bool ativar)
    {
        if (!PhotonNetwork.OfflineMode && photonView.IsMine)
        {
            photonView.RPC("SetFBEspecialPronto", RpcTarget.Others, ativar);
        }
        if (ativar)
        {
            particulas.Play();
            SoundManager.Instance.PlaySFXAt(clipIdEspecialPronto, transform.position, 1f, 1f, 0f, 1f, 2.5f);
        }
    }

    /// <summary>
    /// Runs on every client, so each has ativarEspecial set when Especial is called, and the
    /// animator leaves the charging state.
    /// </summary>
    [PunRPC]
    private void IniciarEspecial()
    {
        ativarEspecial = true;
        anim.SetBool("ativarEspecial", true);
        anim.SetBool("segurandoEspecial", false);
    }

    /// <summary>
    /// For this weapon the owner's ammo UI always shows the infinite state.
    /// </summary>
    public override void AtualizarUI()
    {
        if (!photonView.IsMine || !initiated) { return; }
        municaoUI.MunicaoInfinita();
    }

    /// <summary>
    /// Recomputes the charged special's explosion damage from dano once the base upgrade has run,
    /// as dano times multiplicadorDanoEspecial, rounded.
    /// </summary>
    public override void UpgradeDano()
    {
        base.UpgradeDano();
        explosivo.SetDano(Mathf.RoundToInt(dano * multiplicadorDanoEspecial), identificador.IdJogador);
    }

    /// <summary>
    /// Shows matHit for 0.05 s, then puts back the instance saved in Awake.
    /// </summary>
    private System.Collections.IEnumerator EfeitoHit()
    {
        meshRenderer.material = matHit;
        yield return new WaitForSeconds(0.05f);
        meshRenderer.material = matOriginal;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (InimigoManager.Instance != null) { InimigoManager.Instance.ResetarAtaqueOnEnter = true; }
        UpdateUsingJoystick(usingJoystick);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Disabling in the middle of a charge adds its points back and clears all combo and
        // special state.
        ResetarVariaveis();
        if (initiated) { movimentoJogador.SetAndarMirarJoystick(false); }
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void UpdateUsingJoystick(bool usingJoystick)
    {
        base.UpdateUsingJoystick(usingJoystick);
        // Aim-with-movement follows the joystick only once initiated; OnDisable turns it off.
        if (initiated) { movimentoJogador.SetAndarMirarJoystick(usingJoystick); }
    }

    private void ResetarVariaveis()
    {
        estaAtacando = false;
        // The refund must come before segurandoEspecial is cleared, or it would never happen.
        if (segurandoEspecial && !municaoInfinita) { ultimate.AddPontos(custoEspecial); }
        segurandoEspecial = false;
        ativarEspecial = false;
        feedbackEspecial = false;
        timerSegurando = 0f;
        ataque1 = false;
        ataque2 = false;
        ataque3 = false;
        ataque4 = false;
        // The fields are reset even before Init, but the animator is updated only once initiated.
        if (!initiated) { return; }
        anim.SetBool(ANIM_ATAQUE1, ataque1);
        anim.SetBool(ANIM_ATAQUE2, ataque2);
        anim.SetBool(ANIM_ATAQUE3, ataque3);
        anim.SetBool(ANIM_ATAQUE4, ataque4);
        anim.SetBool("segurandoEspecial", segurandoEspecial);
        anim.SetBool("ativarEspecial", ativarEspecial);
        anim.SetFloat("tempoAtaque", tempoAtaque);
    }
}
