/*
 * Provides the NavMeshAgent movement shared by enemies. On the master client, each frame it points
 * the agent at the nearest living player, or at InimigoManager's perseguindo target while
 * perseguindoOutro is set, and warps the enemy to a random spawn if it stays stuck. SetVelocidade
 * turns one base speed into agent speed, acceleration, turn rate and animation speed, all scaled
 * by velocidadeMult. Static game events halt enemies when the player dies and resume them on
 * revival, and OnEnable resets an enemy each time it is re-enabled. Subclasses call the protected
 * helpers from their own Update and extend OnEnable and ToggleMovimento, calling the base.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using Photon.Pun;

public class MovimentoInimigo : MonoBehaviour
{
    /// <summary>
    /// Per-enemy factor applied on top of every speed passed to SetVelocidade.
    /// </summary>
    public float velocidadeMult = 1f;
    public float animSpeedMult = 1f;

    public GameObject blobShadow;
    public bool movimentoHabilitado = true;
    /// <summary>
    /// Cleared only by the first offline OnEnable, which then does nothing else.
    /// </summary>
    protected bool primeiroEnable = true;

    /// <summary>
    /// Last player or target chosen by AtualizarDestino; subclasses aim at it.
    /// </summary>
    protected Transform jogador;
    protected NavMeshAgent nav;
    protected VidaInimigo vidaInimigo;
    protected Animator anim;

    /// <summary>
    /// Where the agent was last sent; the stuck check measures distance to this point.
    /// </summary>
    private Vector3 posicaoDestino = Vector3.zero;

    /// <summary>
    /// Prevents temporary speed effects from stacking.
    /// </summary>
    private bool efeitoMultiplicador;
    private GameObject efeitoInstancia;
    private GameObject inimigoHUD;

    // Usado para buscar jogador mais perto em coop
    protected Transform jogadorMaisPerto;
    private float menorDistanciaJogador;
    private Vector3 auxDistanciaJogador;
    private float sqrMagnitudeJogador;

    // Destravar inimigos em mal posicao
    private Vector3 ultimaPosicao;
    /// <summary>
    /// Seconds since the last stuck check.
    /// </summary>
    private float timerUltimaPos;

    // Usado para ativar/desativar blob shadow campo de visao individualmente no optionsMenu
    private bool usingBlobShadow;

    protected PhotonView photonView;

    /// <summary>
    /// Components are cached here so that OnEnable, which runs right after Awake, already has them.
    /// </summary>
    void Awake()
    {
        nav = GetComponent<NavMeshAgent>();
        vidaInimigo = GetComponent<VidaInimigo>();
        anim = GetComponent<Animator>();
        photonView = GetComponent<PhotonView>();
    }

    protected virtual void Start()
    {
        // These are static events, so OnDestroy removes the handlers again to keep a destroyed
        // enemy from being called.
        GameManager.OnJogadorMortoEvento += OnJogadorMorto; 
        GameManager.OnJogadorRevivido += OnJogadorRevivido; 

        Opcoes.OnOptionsClosed += ToggleBlobShadow;
    }

    void Update() 
    {
        // Only the master client steers agents.
        if (GameManager.JogoPausado || !PhotonNetwork.IsMasterClient)
            return;

        if (movimentoHabilitado && nav.enabled)
        {
            AtualizarDestino();
            AtualizarBlobShadow();
        }

        if (movimentoHabilitado)
        {
            ChecarTravadoLugar();
        }
    }

    protected void AtualizarDestino()
    {
        // While perseguindoOutro is set, every enemy is sent to one shared target instead of to
        // players.
        if (!InimigoManager.Instance.perseguindoOutro)
        {
            GetJogadorMaisPerto();
            // In coop with every player dead there is no nearest player, so the last destination
            // is kept.
            if (jogadorMaisPerto != null)
            {
                jogador = jogadorMaisPerto;
                posicaoDestino = jogador.position;
                if (nav.enabled)
                {
                    nav.SetDestination(posicaoDestino);
                }
            }
        }
        else
        {
            if (nav.enabled)
            {
                posicaoDestino = InimigoManager.Instance.perseguindo.position;
                nav.SetDestination(posicaoDestino);
            }
        }
    }

    protected void ChecarTravadoLugar()
    {
        timerUltimaPos += Time.deltaTime;

        // Runs once every 8 seconds. An enemy that moved 1 unit since the last check (squared 1,
        // at most 1.5) while 5 units from its destination (squared 25, at least 10) counts as
        // stuck and is warped; one that moved 2 units (squared 4) is not.
        if (timerUltimaPos >= 8f)
        {
            Vector3 distanciaUltPos = transform.position - ultimaPosicao;
            float sqrMagUltPos = distanciaUltPos.sqrMagnitude;

            Vector3 distanciaUltPosDest = transform.position - posicaoDestino;
            float sqrMagUltPosDest = distanciaUltPosDest.sqrMagnitude;

            // An agent left disabled while movement is enabled gets switched back on here.
            if (movimentoHabilitado && !nav.enabled)
            {
                nav.enabled = true;
            }

            if (sqrMagUltPos <= 1.5f && sqrMagUltPosDest >= 10f)
            {
                Transform spawn = InimigoManager.Instance.GetRandomSpawn();
                nav.Warp(spawn.position);
                transform.rotation = spawn.rotation;
            }

            // The timer resets whether or not the enemy warped, so the next check compares against
            // this position.
            timerUltimaPos = 0f;
            ultimaPosicao = transform.position;
        }
    }

    protected Transform GetJogadorMaisPerto()
    {
        // Single player always targets the first entry of jogadores.
        if (!GameManager.Instance.Coop)
        {
            jogadorMaisPerto = InimigoManager.Instance.jogadores[0];
            return jogadorMaisPerto;
        }

        jogadorMaisPerto = null;
        // Squared distances skip the square root and keep the same ordering.
        menorDistanciaJogador = 0;
        sqrMagnitudeJogador = 0;
        foreach (var player in GameManager.Instance.vidaJogadores)
        {
            if (player != null && !player.estaMorto)
            {
                auxDistanciaJogador = transform.position - player.transform.position;
                sqrMagnitudeJogador = auxDistanciaJogador.sqrMagnitude;
                // The first living player sets the starting minimum; on a tie the earlier player
                // is kept.
                if (jogadorMaisPerto == null || sqrMagnitudeJogador < menorDistanciaJogador)
                {
                    jogadorMaisPerto = player.transform;
                    menorDistanciaJogador = sqrMagnitudeJogador;
                }
            }
        }

        return jogadorMaisPerto;
    }

    // Inimigo esta em OffMeshLink, desliga blob shadow para nao ficar feio
    protected void AtualizarBlobShadow()
    {
        if (nav.isOnOffMeshLink)
        {
            blobShadow.SetActive(false);
        }
        else
        {
            blobShadow.SetActive(usingBlobShadow);
        }
    }

    /// <summary>
    /// v is the base speed before velocidadeMult; acceleration and turn rate grow with the cube of
    /// v and are capped at 20 and 360 before scaling. With v = 4 and both multipliers at 1,
    /// acceleration is 7.12, turn rate 120.08 and animation speed 1; at v = 8 acceleration would be
    /// 21.08, so it is capped to 20.
    /// </summary>
    public void SetVelocidade(float v, bool inicial=false)
    {
        if (inicial && PhotonNetwork.OfflineMode)
        {
            // The int overloads of Random.Range exclude the upper bound, so 21 of 100 draws add v
            // divided by 14 to 19; for example, v = 4 divided by 16 adds 0.25.
            v += Random.Range(0, 100) <= 20 ? v / Random.Range(14, 20) : 0; // Chance de acao ser mais rapida
        }

        nav.speed = v*velocidadeMult;
        
        float accel = 0.03f*Mathf.Pow(v, 3) + 0.01f*Mathf.Pow(v, 2) + 0.01f*v + 5;
        nav.acceleration = (accel < 20) ? accel * velocidadeMult : 20 * velocidadeMult;

        float angSpeed = 0.3f*Mathf.Pow(v, 3) + 0.05f*Mathf.Pow(v, 2) + 0.02f*v + 100;
        nav.angularSpeed = (angSpeed < 360) ? angSpeed * velocidadeMult : 360 * velocidadeMult;

        // The animation plays at normal rate when v times velocidadeMult is 4, then scales by
        // animSpeedMult.
        anim.speed = (v*velocidadeMult/4) * animSpeedMult;
    }

    public void SetVelocidadeAnim(float v)
    {
        anim.speed = (v*velocidadeMult/4) * animSpeedMult;
    }

    public void SetMultiplicadorTemporario(float multiplicador, float tempo, GameObject efeito)
    {
        // While an effect is running, further calls are dropped, not queued.
        if (!efeitoMultiplicador)
        {
            StartCoroutine(EfeitoMultiplicadorTemporario(multiplicador, tempo, efeito));
        }
    }

    private IEnumerator EfeitoMultiplicadorTemporario(float multiplicador, float tempo, GameObject efeito)
    {
        efeitoMultiplicador = true;
        float velocidadeAnt = nav.speed;

        // Example: speed 4 with multiplier 2 gives speed 8, acceleration +1.6 and turn rate +20.
        nav.speed = velocidadeAnt*multiplicador;
        nav.acceleration += (velocidadeAnt*multiplicador)/5;
        nav.angularSpeed += (velocidadeAnt*multiplicador)/0.4f;
        // Animation speed is set to the multiplier itself, not derived from the new speed.
        anim.speed = multiplicador;

        // Parented to the enemy so the effect moves with it.
        efeitoInstancia = Instantiate(efeito, transform.position, efeito.transform.rotation, transform);

        yield return new WaitForSeconds(tempo);
        // SetVelocidade recomputes acceleration and turn rate from speed, which also undoes the
        // additions made above; it takes the speed before velocidadeMult.
        SetVelocidade(velocidadeAnt / velocidadeMult);

        Destroy(efeitoInstancia);
        efeitoMultiplicador = false;
    }

    private void OnJogadorMorto()
    {
        // Inactive enemies ignore the event.
        if (!gameObject.activeSelf)
        {
            return;
        }

        movimentoHabilitado = false;
        // The agent stops and the animation goes back to idle at normal rate while the victory
        // line is shown.
        nav.enabled = false;

        anim.speed = 1f;
        anim.SetBool("IsRunning", false);

        ExibirFala(true);
        
        blobShadow.SetActive(usingBlobShadow);
    }

    private void OnJogadorRevivido()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        anim.speed = velocidadeMult;
        anim.SetBool("IsRunning", true);
        // Agents run only on the master client, but every client re-enables movement.
        if (PhotonNetwork.IsMasterClient)
        {
            nav.enabled = true;
        }
        movimentoHabilitado = true;
        ExibirFala(false);
    }

    private void ExibirFala(bool falaVitoria)
    {
        // A HUD object is used only if this enemy has a HUD and the pool has a free object;
        // otherwise no speech is shown.
        if (vidaInimigo.usaHUD && InimigoManager.Instance.PoolInimigoHUD.TryGetNextObject(transform.position, Quaternion.identity, out inimigoHUD))
        {
            if (falaVitoria)
            {
                // The victory speech gets no transform to follow, while the revival speech follows
                // this enemy.
                inimigoHUD.GetComponent<InimigoHUD>().SetFalaVitoria(null, vidaInimigo.inimigoHUDOffset);
            }
            else
            {
                inimigoHUD.GetComponent<InimigoHUD>().SetFalaRevivido(this.transform, vidaInimigo.inimigoHUDOffset);
            }
        }
    }


    virtual public void ToggleMovimento(bool ativar, bool inimigoMorto)
    {
        if (ativar)
        {
            // Agents are enabled only on the master client, but disabling applies on every client.
            if (PhotonNetwork.IsMasterClient)
                nav.enabled = true;

            movimentoHabilitado = true;
        }
        else
        {
            movimentoHabilitado = false;
            nav.enabled = false;
        }

        if (inimigoMorto)
        {
            blobShadow.SetActive(false);
            // A dead enemy plays its animation at normal rate whatever its speed was.
            anim.speed = 1f;
        }
    }

    virtual protected void OnEnable()
    {
        // The first offline enable does nothing; the reset below applies on later enables.
        if (PhotonNetwork.OfflineMode && primeiroEnable) 
        {
            // Primeiro enable (aparecer no mapa), nao fazer nada
            primeiroEnable = false;
            return;
        }

        ToggleBlobShadow();
        blobShadow.SetActive(usingBlobShadow);

        // Without a RoundManager, no speed is set and the agent is not enabled.
        if (RoundManager.Instance != null)
        {
            if (PhotonNetwork.OfflineMode)
            {
                SetVelocidade(RoundManager.Instance.VelocidadeInimigo, true);
                nav.enabled = true;
            }
            else
            {
                // Online, the speed is the first instantiation data item, so all clients start
                // from the same value; the random bonus in SetVelocidade applies only offline.
                SetVelocidade((float) photonView.InstantiationData[0], true);
                nav.enabled = PhotonNetwork.IsMasterClient;
                // Lets this client take over steering if it becomes master.
                InimigoManager.OnMasterChanged += OnMasterChanged;
            }

            
            anim.SetBool("IsRunning", true);
            
            movimentoHabilitado = true;

            // The stuck check measures from the position at enable.
            ultimaPosicao = transform.position;

            if (efeitoInstancia != null)
            {
                Destroy(efeitoInstancia);   // Garante que efeito velocidade sera deletado se inimigo morrer com o efeito ativo    
            }
            // The flag is cleared here as well, because a coroutine that would clear it stops when
            // the object is disabled.
            efeitoMultiplicador = false;
        }
    }

    private void ToggleBlobShadow()
    {
        // Runs on enable and whenever the options menu closes.
        usingBlobShadow = (Opcoes.Instance.ShadowQuality == ShadowsQualityType.Blob) ? true : false;
    }

    private void OnDestroy()
    {
        GameManager.OnJogadorMortoEvento -= OnJogadorMorto;
        GameManager.OnJogadorRevivido -= OnJogadorRevivido; 

        Opcoes.OnOptionsClosed -= ToggleBlobShadow;

        if (!PhotonNetwork.OfflineMode)
        {
            InimigoManager.OnMasterChanged -= OnMasterChanged;
        }
    }

    private void OnMasterChanged()
    {
        // A new master re-enables agents for live enemies whose movement is on, since non-master
        // clients kept them off.
        if (!vidaInimigo.estaMorto && movimentoHabilitado)
        {
            nav.enabled = true;
        }
    }
}
