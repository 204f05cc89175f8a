/*
 * Fires a spawned projectile. IniciarAtaque sets the animation speed, triggers "atacar", sets
 * estaAtacando and tells the other clients to do the same using the aim direction. Atacar plays
 * the shot sound, spawns a local projectile along ataqueRay and gives it damage. FinalizarAtaque
 * clears estaAtacando.
 */
using Photon.Pun;
using UnityEngine;

/* Classe das armas de projetil
 */

public class ArmaProjetil : ArmaFogo
{
    [Header("Projetil")]
    public GameObject projetil;

    public float velocidadeAnimacao = 1f;

    private GameObject projetilInstancia;

    public override void IniciarAtaque()
    {
        anim.SetFloat("tempoAtaque", velocidadeAnimacao);
        anim.SetTrigger("atacar");
        estaAtacando = true;


        if(!PhotonNetwork.OfflineMode)
        {
            // This override does not call the ArmaFogo version, so it neither sets the "atirar"
            // trigger nor calls Atacar here.
            this.photonView.RPC("IniciarAtaquePUN", RpcTarget.Others, velocidadeAnimacao, ataqueRay.direction);
        }
        
    }

    [PunRPC]
    private void IniciarAtaquePUN(float velocidadeAnimacao, Vector3 ataqueDirection)
    {
        // Copying the owner's aim direction means that Atacar on this client spawns the projectile
        // facing the same way.
        ataqueRay.direction = ataqueDirection;
        anim.SetFloat("tempoAtaque", velocidadeAnimacao);
        anim.SetTrigger("atacar");
        estaAtacando = true;
    }

    public override void Atacar()
    {
        //Se for o dono do personagem, da um screen shake
        if(photonView.IsMine)
        {
            this.tiroScreenShake.ShakeOnce();
        }
        

        //Toca o sfx de disparo da caixa
        SoundManager.Instance.PlaySFXAt(clipIdAtaque, this.transform.position, clipVolume, 1, 0.1f, 1f, 1.5f);

        projetilInstancia =  Instantiate(projetil, this.transform.position, Quaternion.LookRotation(ataqueRay.direction));
        projetilInstancia.GetComponent<Projetil>().SetDano(this.dano, this.anim.transform, identificador.IdJogador);
    }

    public override void FinalizarAtaque()
    {
        estaAtacando = false;
    }

    public override void AjustarTempoAtaque(float tempo)
    {
        // tempoAtaque drops by a quarter of tempo while velocidadeAnimacao rises by all of it. For
        // example, tempo 0.4 lowers tempoAtaque by 0.1 and raises velocidadeAnimacao from 1 to
        // 1.4.
        tempoAtaque -= tempo/4; 
        velocidadeAnimacao += tempo;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if(InimigoManager.Instance != null)
        {
            InimigoManager.Instance.ResetarAtaqueOnEnter = false;
        }
    }
}
