/*
 * Base class for single-use items held like weapons. An attack plays a sound and runs Consumir on
 * every client, or locally when offline. When municaoAtual reads 0, the item is removed from the
 * inventory on every client after half a second. Subclasses supply Consumir, which is invoked
 * through an RPC by name.
 */
using Photon.Pun;
using UnityEngine;

public abstract class Consumivel : Arma
{
    Inventario inventario;

    public override void Init()
    {
        base.Init();
        // The inventory is read from the animator's object, so Init must run after the base has
        // set anim.
        inventario = anim.GetComponent<Inventario>();
    }

    void Update()
    {
        if (GameManager.JogoPausado || !photonView.IsMine || !initiated)
            return;

        timer += Time.deltaTime;
        PosicionarCrosshair();
    }
    public override void OnAttack()
    {
        if (!initiated)
            return;
        TentarAtacar();
    }

    public override void OnAttackCanceled()
    {

    }

    public override void IniciarAtaque()
    {
        Atacar();
    }

    public override void Atacar()
    {
        estaAtacando = true;
        SoundManager.Instance.PlaySFXAt(22, transform.position, 1f, 1f, 0.1f, 1f, 3f);
        if (PhotonNetwork.OfflineMode)
            Consumir();
        else
            photonView.RPC("Consumir", RpcTarget.All);
        // estaAtacando stays true until RemoverPUN clears it, which blocks further use during the
        // removal delay.
        if (municaoAtual == 0)
        {
            // Sumir daqui dentro de um tempo
            Invoke("Remover", 0.5f);
        }
        else
        {
            estaAtacando = false;
        }
    }

    public override void MunicaoMaxima()
    {
        
    }
    public override void SetMunicaoInfinita(bool municaoInfinita)
    {
        // Ignores the argument and always forces infinite use off.
        this.municaoInfinita = false;
    }

    void Remover()
    {
        if (PhotonNetwork.OfflineMode)
            RemoverPUN();
        else
            photonView.RPC("RemoverPUN", RpcTarget.All);
    }

    [PunRPC]
    protected void RemoverPUN()
    {
        estaAtacando = false;
        inventario.RemoverArmaAtual();
    }

    public override void Especial()
    {

    }

    public override void FinalizarAtaque()
    {

    }

    public abstract void Consumir();
}
