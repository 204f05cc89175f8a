/*
 * Runs a ranged enemy that, on the master client, chases the player until its agent stops at
 * distanciaParada, then turns to aim, and chases again once the agent moves. While
 * InimigoManager's perseguindoOutro is set, it lowers its stopping distance to 1.3 and follows
 * that target instead. Only the running flag goes to other clients, which set the Animator from
 * it.
 */
using UnityEngine;
using Photon.Pun;

public class MovimentoRanged : MovimentoInimigo, IPunObservable
{
    public enum Estados
    {
        Perseguindo,
        Atacando,
        Distraido,
        Inativo
    }

    // Network encapsuled vars
    public Estados estado;

    public float distanciaParada = 10; 
    public float velocidadeMira = 2;

    private Vector3 vecZero = Vector3.zero;

    private bool isRunning;

    void Update()
    {
        if (GameManager.JogoPausado || !PhotonNetwork.IsMasterClient)
            return;

        if (movimentoHabilitado && nav.enabled)
        {
            AtualizarDestino();
            AtualizarBlobShadow();

            switch (estado)
            {
                case Estados.Perseguindo:
                    Perseguir();
                    break;

                case Estados.Atacando:
                    Mirar();
                    break;

                case Estados.Distraido:
                    Distrair();
                    break;

                default:
                    estado = Estados.Perseguindo;
                    Perseguir();
                    break;
            }        
        }

        if (movimentoHabilitado)
        {
            ChecarTravadoLugar();
        }
    }

    /// <summary>
    /// When the agent stops at distanciaParada its velocity reads as zero, which switches the enemy
    /// to aiming.
    /// </summary>
    void Perseguir()
    {
        if (InimigoManager.Instance.perseguindoOutro)
        {
            nav.stoppingDistance = 1.3f;
            estado = Estados.Distraido;
        }
        else if (nav.velocity == vecZero)
        {
            isRunning = false;
            anim.SetBool("IsRunning", isRunning);
            estado = Estados.Atacando;
        }
    }

    void Mirar()
    {
        // jogador was set by AtualizarDestino earlier in the same Update.
        Quaternion newRot = Quaternion.LookRotation(jogador.position - transform.position);
        // velocidadeMira scales the Slerp factor; at 2 and 60 frames per second, each frame covers
        // about a thirtieth of the remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, newRot, Time.deltaTime * velocidadeMira);

        if (InimigoManager.Instance.perseguindoOutro)
        {
            isRunning = true;
            anim.SetBool("IsRunning", isRunning);
            nav.stoppingDistance = 1.3f;
            estado = Estados.Distraido;
        }
        else if (nav.velocity != vecZero)
        {
            isRunning = true;
            anim.SetBool("IsRunning", isRunning);
            estado = Estados.Perseguindo;
        }
    }

    private void Distrair()
    {
        if (!InimigoManager.Instance.perseguindoOutro)
        {
            // Restoring the stopping range makes the enemy stop at a distance again.
            nav.stoppingDistance = distanciaParada;
            estado = Estados.Perseguindo;
        }
    }

    public override void ToggleMovimento(bool ativar, bool inimigoMorto)
    {
        base.ToggleMovimento(ativar, inimigoMorto);

        if (inimigoMorto)
        {
            estado = Estados.Inativo;
        }
    }

    protected override void OnEnable()
    {
        // Set before base.OnEnable so every enable starts in the chasing state at range, even when
        // the base returns early on the first offline enable.
        nav.stoppingDistance = distanciaParada;
        estado = Estados.Perseguindo;
        base.OnEnable();
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            // Only isRunning is sent; estado stays on the master client.
            stream.SendNext(isRunning);

        }
        else
        {
            isRunning = (bool) stream.ReceiveNext();
            anim.SetBool("IsRunning", isRunning);
        }

    }

}
