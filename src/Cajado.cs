/*
 * Runs a staff weapon that spends mana from the player's Ultimate to cast projectiles. Pressing
 * attack tries a normal cast at once. Holding it for more than 0.4 seconds starts a charging
 * effect, and holding for tempoEspecialSegurando marks the special as ready. Releasing then tries
 * another cast, which is the special if it was charged. TentarAtacar checks cadence and mana and
 * fires the "atacar" trigger. IniciarAtaque picks Atacar or Especial by the ativarEspecial flag,
 * and both send LancarMagia to every client, or call it directly when offline, to spawn the
 * projectile.
 */
using UnityEngine;
using Photon.Pun;

public class Cajado : ArmaFogo
{
    [Header("Cajado")]
    public GameObject magiaProjetil;

    /// <summary>
    /// Mana that TentarAtacar spends on a normal cast.
    /// </summary>
    public int manaMagia;

    /// <summary>
    /// Mana spent on a special cast, together with its projectile prefab.
    /// </summary>
    public int manaMagiaEspecial;
    public GameObject magiaEspecialProjetil;

    public GameObject efeitoSegurando;
    public GameObject efeitoEspecialPronto;

    [Header("Audio")]
    public float pitchAtaque = 1f;

    public int clipIdSegurando;
    public int clipIdEspecialPronto;
    public int clipIdAtaqueEspecial;

    [Header("Screen Shake")]
    public ScreenShake especialScreenShake;

    /// <summary>
    /// Seconds the attack must be held before a release casts the special.
    /// </summary>
    public float tempoEspecialSegurando = 1.5f;

    GameObject instanciaMagia;

    /// <summary>
    /// Set on a charged release and read by TentarAtacar and IniciarAtaque. Especial clears it, and
    /// so does TentarAtacar when mana runs short.
    /// </summary>
    protected bool ativarEspecial = false;

    float timerSegurando = 0f;
    /// <summary>
    /// These two flags make each feedback stage fire only once per hold. They are cleared on
    /// release and on disable.
    /// </summary>
    bool fbComecouSegurar = false;
    bool fbEspecialPronto = false;

    Ultimate ultimate;

    protected AudioSource somArma;

    protected Vector3 offsetJoytick = new Vector3(0, -0.5f, 0);

    AudioClip clipSegurando;

    protected override void Awake()
    {
        base.Awake();
        somArma = GetComponent<AudioSource>();
    }
    protected override void Start()
    {
        base.Start();
        clipSegurando = SoundManager.Instance.GetSFXClip(clipIdSegurando);
    }
    public override void Init()
    {
        base.Init();
        // The Ultimate is taken from the animator's object, so Init must run after the base has
        // assigned anim.
        ultimate = anim.GetComponent<Ultimate>();
    }

    public override void OnAttack()
    {
        if (!initiated)
            return;
        TentarAtacar();
    }
    public override void OnAttackCanceled()
    {
        if (!initiated)
            return;
        // A release counts only if the hold passed 0.4 seconds. Shorter taps rely on the attempt
        // already made in OnAttack.
        if (fbComecouSegurar)
        {
            SetFBSegurandoEspecial(false);
            if (timerSegurando >= tempoEspecialSegurando)
            {
                SetFBEspecialPronto(false);
                ativarEspecial = true;
                TentarAtacar();
            }
            else
            {
                TentarAtacar();
            }
        }
        timerSegurando = 0f;
        fbComecouSegurar = false;
        fbEspecialPronto = false;
    }
    void Update()
    {
        if (GameManager.JogoPausado || !photonView.IsMine || !initiated)
            return;

        timer += Time.deltaTime;
        Mirar();
        ChecarInput();
    }

    void ChecarInput()
    {
        if (attackPressing) // Segurando a tecla de atacar
        {
            timerSegurando += Time.deltaTime;
            // Only runs on the owner, since Update returns early otherwise. The feedback itself is
            // sent to all clients.
            if (!fbComecouSegurar && timerSegurando > 0.4f)
            {
                fbComecouSegurar = true;
                SetFBSegurandoEspecial(true); // Comecar audio e visual efeito do especial
            }
            if (!fbEspecialPronto && timerSegurando >= tempoEspecialSegurando)
            {
                fbEspecialPronto = true;
                SetFBEspecialPronto(true); // Comecar audio e visual efeito do especial pronto
            }
            if (fbComecouSegurar && !fbEspecialPronto)
            {
                // Aumentar o pitch do som de carregar
                somArma.pitch += 0.2f * Time.deltaTime;
            }
        }
    }

    public override void TentarAtacar()
    {
        // A release attempt also goes through this cadence check, so it fails if tempoAtaque has
        // not passed since the press reset the timer.
        if (timer >= tempoAtaque) // Cadencia
        {
            if (Time.timeScale != 0) // Jogo nao esta pausado
            {
                if (!municaoInfinita)
                {
                    // UsarPontos is only reached for the branch that matches ativarEspecial, so
                    // one cast spends only one kind of mana.
                    if (!ativarEspecial && ultimate.UsarPontos(manaMagia, true)) // Ataque normal
                    {
                        anim.SetTrigger("atacar");
                    }
                    else if(ativarEspecial && ultimate.UsarPontos(manaMagiaEspecial, true)) // Ataque especial
                    {
                        anim.SetTrigger("atacar");
                    }
                    else // Nao tem mana pra atacar
                    {
                        ativarEspecial = false;
                    }
                }
                else
                {
                    anim.SetTrigger("atacar");
                }
                // The cadence timer resets even when there was not enough mana.
                timer = 0;
            }
        }
    }

    public override void IniciarAtaque()
    {
        if (!photonView.IsMine)
            return;

        if (ativarEspecial)
        {
            Especial();
            return;
        }
        Atacar();
    }

    public override void Atacar()
    {
        estaAtacando = true;
        // Scales the animation to the cadence. For example, a tempoAtaque of 0.5 gives an attack
        // speed of 2.
        anim.SetFloat("attackSpeed", 1f / tempoAtaque);

        // With a joystick, the projectile starts half a unit below the weapon.
        Vector3 posicaoAtaque = usingJoystick ? transform.position + offsetJoytick : transform.position;

        if (PhotonNetwork.OfflineMode)
            LancarMagia(false, posicaoAtaque, ataqueRay.direction);
        else
            photonView.RPC("LancarMagia", RpcTarget.All, false, posicaoAtaque, ataqueRay.direction);
        estaAtacando = false;
    }

    public override void Especial()
    {
        estaAtacando = true;
        ativarEspecial = false;

        Vector3 posicaoAtaque = usingJoystick ? transform.position + offsetJoytick : transform.position;

        if (PhotonNetwork.OfflineMode)
            LancarMagia(true, posicaoAtaque, ataqueRay.direction);
        else
            photonView.RPC("LancarMagia", RpcTarget.All, true, posicaoAtaque, ataqueRay.direction);
        estaAtacando = false;
    }

    [PunRPC]
    protected void LancarMagia(bool especial, Vector3 origem, Vector3 direcao)
    {
        // The owner already fired the trigger in TentarAtacar, so only remote copies play the
        // animation here. Screen shake below is also owner-only.
        bool isMine = photonView.IsMine;
        if (!isMine)
        {
            anim.SetTrigger("atacar");
        }

        if (especial)
        {
            SoundManager.Instance.PlaySFXAt(clipIdAtaqueEspecial, origem, clipVolume, pitchAtaque, 0.1f, 1f, 1.5f);
            if(isMine)
                especialScreenShake.ShakeOnce();

            instanciaMagia = Instantiate(magiaEspecialProjetil, origem, Quaternion.LookRotation(direcao));
        }
        else
        {
            SoundManager.Instance.PlaySFXAt(clipIdAtaque, origem, clipVolume, pitchAtaque, 0.1f, 1f, 1f);
            
            if(isMine)
                tiroScreenShake.ShakeOnce();

            instanciaMagia = Instantiate(magiaProjetil, origem, Quaternion.LookRotation(direcao));
        }

        // Every client spawns its own projectile and tags it with this weapon's damage, the
        // player's animator transform and the player id.
        instanciaMagia.GetComponent<Projetil>().SetDano(dano, anim.transform, identificador.IdJogador);
    }

    public override void MunicaoMaxima()
    {
        if (!enabled)
            return;

        // Refills ammo for this weapon as 20 mana points, and only while the component is enabled.
        ultimate.AddPontos(20);
    }

    public override void AtualizarUI()
    {
        if (!photonView.IsMine || !initiated)
            return;
        if (municaoInfinita)
            municaoUI.MunicaoInfinita();
        else
            municaoUI.MunicaoMana();
    }

    void SetFBSegurandoEspecial(bool ativar)
    {
        if (PhotonNetwork.OfflineMode)
            SetFBSegurandoPUN(ativar);
        else
            photonView.RPC("SetFBSegurandoPUN", RpcTarget.All, ativar);
    }

    [PunRPC]
    protected void SetFBSegurandoPUN(bool ativar)
    {
        // Loops the charging clip while the hold lasts and resets the pitch on stop, undoing the
        // rise from ChecarInput.
        somArma.loop = ativar;
        if (ativar)
        {
            somArma.clip = clipSegurando;
            somArma.pitch = 0.8f;
            somArma.Play();
        }
        else
        {
            somArma.Stop();
            somArma.pitch = 1f;
        }
        efeitoSegurando.SetActive(ativar);
    }
    void SetFBEspecialPronto(bool ativar)
    {
        if (PhotonNetwork.OfflineMode)
            SetFBProntoPUN(ativar);
        else
            photonView.RPC("SetFBProntoPUN", RpcTarget.All, ativar);
    }
    [PunRPC]
    protected void SetFBProntoPUN(bool ativar)
    {
        if(ativar)
        {
            SoundManager.Instance.PlaySFXAt(clipIdEspecialPronto, transform.position, 1f, 1f, 0f, 1f, 2f);
            // Once ready, the charging effect is swapped for the ready effect.
            efeitoSegurando.SetActive(false);
        }
        efeitoEspecialPronto.SetActive(ativar);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clears charging feedback on every client so a weapon swapped out mid-hold leaves no
        // looping sound or effect behind.
        SetFBSegurandoEspecial(false);
        SetFBEspecialPronto(false);

        timerSegurando = 0f;
        fbComecouSegurar = false;
        fbEspecialPronto = false;
    }
}
