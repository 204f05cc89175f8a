/*
 * Only the owning client handles contacts. On touching an enemy, it applies the enemy effect and
 * then detonates the explosive and disables the sphere. Offline this is a direct call; online it
 * is an RPC to every client. Contacts with anything else do nothing, because this override never
 * calls the base trigger handling.
 */
using EZObjectPools;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

// Classe concreta de um tipo de magia que gera uma esfera Explosiva ao tocar em um inimigo
public class MagiaEsfera : MagiaExplosiva
{

    private PhotonView photonView;

    protected override void Awake()
    {
        base.Awake();

        photonView = GetComponent<PhotonView>();
    }


    protected override void OnTriggerEnter(Collider other)
    {
        // Non-owners return here, so the effect and explosion start once and reach the other
        // clients through the RPC.
        if (!photonView.IsMine) return;

        if (other.CompareTag("Inimigo"))
        {
            AplicarEfeitoInimigo(other);


            if (PhotonNetwork.OfflineMode)
            {
                ExplodirEsfera();
            }
            else
            {
                // RpcTarget.All includes the sender, so the owner explodes through the same RPC
                // path.
                photonView.RPC("ExplodirEsfera", RpcTarget.All);
            }


        }
    }

    protected override void AposOnTriggerEnter(Collider other)
    {
        base.AposOnTriggerEnter(other);
        gameObject.SetActive(false);
    }

    [PunRPC]
    private void ExplodirEsfera()
    {
        explosivo.Explodir();
        gameObject.SetActive(false);
    }
}
