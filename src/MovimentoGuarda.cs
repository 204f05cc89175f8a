/*
 * Drives a giant-pigeon guard that, on the master client, walks to the free post nearest the
 * nearest player. It holds that post while facing the player, and chases instead when no post is
 * free or only giant pigeons remain. Posts are shared through InimigoManager's posicionamentos
 * list, and each post's ocupado flag is set when a guard stops at it and cleared when the guard
 * leaves or dies. The guard also keeps InimigoManager's nPombasGigante count up to date, adding
 * itself on enable and removing itself on death. Other clients receive only the running flag and
 * whether the guard is chasing, and set the animation speed from those two values.
 */
using UnityEngine;
using Photon.Pun;

public class MovimentoGuarda : MovimentoInimigo, IPunObservable
{
    [Tooltip("Multiplicador de velocidade quando ele esta se posicionando, diferente ou igual a quando perseguindo jogador")]
    public float velPosicionandoMult = 1f;

    /// <summary>
    /// Update runs these states on the master client; Inativo falls to the default branch, which
    /// restarts positioning if movement is enabled again.
    /// </summary>
    public enum Estados
    {
        SePosicionando,
        EmPosicao,
        Perseguindo,
        Inativo
    }
    
    // Network encapsulated vars
    public Estados estado;
    
    /// <summary>
    /// Index into posicionamentos of the post chosen in Posicionar; -1 means none has been chosen
    /// yet.
    /// </summary>
    private int idPosicionamentoAtual = -1;
    
    /// <summary>
    /// Agent speed read in OnEnable after the base class has applied the wave speed, without
    /// velocidadeMult (which SetVelocidade applies), so every later SetVelocidade call scales from it.
    /// </summary>
    private float velocidadePadrao;
    
    /// <summary>
    /// Scratch fields for the nearest-post search, reset at the start of each Posicionar call.
    /// </summary>
    private Transform posicionamentoMaisPerto;
    private Vector3 auxDistanciaPos;
    private float menorDistanciaPos;
    private float sqrMagnitudePos;

    private Vector3 vecZero = Vector3.zero;

    private bool isRunning = true;
    /// <summary>
    /// Animator bool parameter name used by every SetBool call in this class.
    /// </summary>
    private string KEY_RUNNING = "IsRunning";

    void Update()
    {
        // Only the master client runs the state machine; other clients follow through
        // OnPhotonSerializeView.
        if (GameManager.JogoPausado || !PhotonNetwork.IsMasterClient)
            return;

        if (movimentoHabilitado && nav.enabled)
        {
            AtualizarBlobShadow();

            switch (estado)
            {
                case Estados.SePosicionando:
                    Posicionar();
                    break;

                case Estados.EmPosicao:
                    Guardar();
                    break;

                case Estados.Perseguindo:
                    Perseguir();
                    break;

                default:
                    estado = Estados.SePosicionando;
                    Posicionar();
                    break;
            }
        }

        // A guard at its post is meant to stand still, so it skips the stuck check, which warps
        // enemies that barely moved while far from their destination.
        if (movimentoHabilitado && estado != Estados.EmPosicao)
        {
            ChecarTravadoLugar();
        }
    }

    void Posicionar()
    {
        if (InimigoManager.Instance.ExistePosicionamentoLivre())
        {
            // Distance is measured from the nearest player to each post, not from the guard, so
            // the guard picks the post closest to the player: a free post 3 units from the player
            // beats one 8 units away even if the guard stands next to the second.
            GetJogadorMaisPerto();

            posicionamentoMaisPerto = null;     
            idPosicionamentoAtual = -1;
            menorDistanciaPos = 0;
            sqrMagnitudePos = 0;
            // The scan repeats every frame, so if the chosen post gets taken or the player moves,
            // the destination switches to the new nearest free post.
            for (int i = 0; i < InimigoManager.Instance.posicionamentos.Count; i++)
            {
                if (!InimigoManager.Instance.posicionamentos[i].ocupado)
                {
                    auxDistanciaPos = jogadorMaisPerto.position - InimigoManager.Instance.posicionamentos[i].transform.position;
                    sqrMagnitudePos = auxDistanciaPos.sqrMagnitude;
                    if (posicionamentoMaisPerto == null || sqrMagnitudePos < menorDistanciaPos)
                    {
                        posicionamentoMaisPerto = InimigoManager.Instance.posicionamentos[i].transform; 
                        idPosicionamentoAtual = i;
                        menorDistanciaPos = sqrMagnitudePos;
                    }
                }
            }

            if (posicionamentoMaisPerto != null)
            {
                nav.SetDestination(posicionamentoMaisPerto.position);
            }

            // A stopped agent counts as arrival: the guard claims the post, stops the run
            // animation and drops back to velocidadePadrao without the positioning multiplier.
            if (nav.velocity == vecZero)
            {
                InimigoManager.Instance.posicionamentos[idPosicionamentoAtual].ocupado = true;
                
                isRunning = false;
                anim.SetBool(KEY_RUNNING, isRunning);
                SetVelocidade(velocidadePadrao, false);
                estado = Estados.EmPosicao;
            }
        }
        else
        {
            // With no free post the guard chases at base speed; Perseguir sends it back here once
            // a post frees up.
            SetVelocidade(velocidadePadrao, false);
            estado = Estados.Perseguindo;
        }
    }

    void Guardar()
    {
        // Turns toward the nearest player with a Slerp factor of six times the frame time, so the
        // turn eases in over several frames instead of snapping.
        Quaternion newRot = Quaternion.LookRotation(GetJogadorMaisPerto().position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, newRot, Time.deltaTime * 6);

        // When only giant pigeons remain, the guard releases the post and chases at base speed.
        if (InimigoManager.Instance.RestamSoPombasGigante())
        {
            InimigoManager.Instance.posicionamentos[idPosicionamentoAtual].ocupado = false;

            isRunning = true;
            anim.SetBool(KEY_RUNNING, isRunning);
            SetVelocidade(velocidadePadrao, false);
            estado = Estados.Perseguindo;
        }
        else if (nav.velocity != vecZero)
        {
            // If the agent starts moving again, the guard is no longer at its post, so it frees
            // the post and searches again at positioning speed.
            InimigoManager.Instance.posicionamentos[idPosicionamentoAtual].ocupado = false;
            
            isRunning = true;
            anim.SetBool(KEY_RUNNING, isRunning);
            SetVelocidade(velocidadePadrao * velPosicionandoMult, false);
            estado = Estados.SePosicionando;
        }
    }

    void Perseguir()
    {
        AtualizarDestino();

        // Goes back to positioning only when a post is free and not only giant pigeons remain,
        // mirroring the exit condition in Guardar.
        if (InimigoManager.Instance.ExistePosicionamentoLivre() && !InimigoManager.Instance.RestamSoPombasGigante())
        {
            SetVelocidade(velocidadePadrao * velPosicionandoMult, false);
            estado = Estados.SePosicionando;
        }
    }

    public override void ToggleMovimento(bool ativar, bool inimigoMorto)
    {
        base.ToggleMovimento(ativar, inimigoMorto);

        if (inimigoMorto)
        {
            // A dead guard frees the post it holds so other guards can take it, and no longer
            // counts among the giant pigeons left.
            if (idPosicionamentoAtual != -1 && estado == Estados.EmPosicao)
            {
                InimigoManager.Instance.posicionamentos[idPosicionamentoAtual].ocupado = false;
            }
            // Pairs with the increment in OnEnable.
            InimigoManager.Instance.nPombasGigante--;
            estado = Estados.Inativo;
        }
    }

    protected override void OnEnable()
    {
        // This check has to run before base.OnEnable, because the base clears primeiroEnable; the
        // first offline enable, which the base also ignores, adds nothing to the count.
        if ((PhotonNetwork.OfflineMode && !primeiroEnable) || !PhotonNetwork.OfflineMode)
        {
            // Soma o numero de pombas gigante e da o estado inicial como se estivesse procurando posicionamento
            InimigoManager.Instance.nPombasGigante++;
            estado = Estados.SePosicionando;
        }

        base.OnEnable();
        // During positioning the speed is velocidadePadrao times velPosicionandoMult; for example,
        // a base of 4 with a multiplier of 1.5 gives 6, before velocidadeMult is applied.
        velocidadePadrao = nav.speed / velocidadeMult;
        SetVelocidade(velocidadePadrao * velPosicionandoMult, false);
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Two values are written in this order, and the reading branch must take them in the same
        // order.
        if (stream.IsWriting)
        {
            stream.SendNext(isRunning);
            stream.SendNext(estado == Estados.Perseguindo);
        }
        else
        {
            isRunning = (bool) stream.ReceiveNext();
            bool persegue = (bool) stream.ReceiveNext();

            anim.SetBool(KEY_RUNNING, isRunning);

            // A dead guard keeps the animation speed of 1 that ToggleMovimento set.
            if (vidaInimigo.estaMorto)
                return;

            // Chasing or standing still plays at base speed; running while not chasing means
            // positioning, which uses the multiplied speed.
            if (persegue || !isRunning)
            {
                SetVelocidadeAnim(velocidadePadrao);
            }
            else if (isRunning)
            {
                SetVelocidadeAnim(velocidadePadrao * velPosicionandoMult);

            }
        }
    }
}
