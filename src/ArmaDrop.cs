/*
 * Drops an explosive from the player's position straight down to the ground. IniciarAtaque
 * raycasts downward to find a landing point and sends it, along with the start point, to Dropar on
 * every client. Dropar spawns a local copy, sets its damage and tweens it to the ground.
 */
using Photon.Pun;
using DG.Tweening;
using UnityEngine;
using EvreLix.Player;

public class ArmaDrop : Arma
{
    [Header("Arma Drop")]
    public GameObject drop;
    private LayerMask groundMask;
    
    public int clipDrop = 93;

    protected override void Awake()
    {
        base.Awake();

        this.dano = drop.GetComponent<Explosivo>().danoExplosao;

        groundMask = LayerMask.GetMask("Chao", "Atiravel");
    }

    private void Update()
    {
        if(GameManager.JogoPausado || !this.photonView.IsMine || !initiated) return;
        
        timer += Time.deltaTime;

        Mirar();
    }

    public override void OnAttack()
    {
        if(!initiated) return;
        
        TentarAtacar();
    }

    public override void OnAttackCanceled(){}

    public override void IniciarAtaque()
    {
        estaAtacando = true;

        Vector3 origin = anim.transform.position;

        Vector3 endPosition = anim.transform.position;

        // The ray reaches 50 units and tests the Chao and Atiravel layers. On a miss, endPosition
        // stays equal to origin, so the object is spawned where it already ends.
        if(Physics.Raycast(anim.transform.position, Vector3.down, out var hit, 50f, groundMask))
            endPosition = hit.point;

        if (PhotonNetwork.OfflineMode)
        {
            Dropar(endPosition, origin);
        }
        else
        {
            photonView.RPC("Dropar", RpcTarget.All, endPosition, origin);
        }
    }

    [PunRPC]
    private void Dropar(Vector3 position, Vector3 origin)
    {
        SoundManager.Instance.PlaySFXAt(clipDrop, position, 1f, 1f, 0.15f, 1f, 1f);
        
        GameObject drop = Instantiate(this.drop, origin, this.drop.transform.rotation);
        drop.GetComponent<Explosivo>().SetDano(dano, identificador.IdJogador);
        // The fall is a 0.12 s linear tween rather than physics, so it takes the same time from
        // any height.
        drop.transform.DOMove(position, 0.12f).SetEase(Ease.Linear);

        estaAtacando = false;
        
    }

    public override void Atacar ()
    {
    }

    public override void Especial()
    {
    }

    public override void FinalizarAtaque()
    {
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (initiated)
        {
            // SetAndarMirarJoystick is called only after Init has run.
            this.movimentoJogador.SetAndarMirarJoystick(false);
        }
    }
}
