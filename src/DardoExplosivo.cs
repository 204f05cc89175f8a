/*
 * Runs a dart that explodes delayExplosao seconds after it starts. Online, the owner id comes from
 * the first instantiation data entry, and only the owner's copy counts down and sends the
 * explosion to all clients. Offline, isMine stays true and Explodir runs locally.
 */
using Photon.Pun;
using UnityEngine;

public class DardoExplosivo : Explosivo
{
    public float delayExplosao = 3f;


    float timer = 0;
    bool jaExplodiu = false;

    bool isMine = true;
    Photon.Pun.PhotonView photonView;

    private void Start()
    {
        if(!PhotonNetwork.OfflineMode)
        {
            photonView = GetComponent<PhotonView>();
            int idDono = (int)(photonView.InstantiationData[0]);
            idJogador = idDono;
            isMine = IdentificadorPlayer.IsMine(idDono);
        }
    }

    void Update()
    {
        if (GameManager.JogoPausado || !isMine)
            return;

        timer += Time.deltaTime;
        if (timer >= delayExplosao && !jaExplodiu)
        {
            jaExplodiu = true;
            if (PhotonNetwork.OfflineMode)
                Explodir();
            else
                photonView.RPC("Explodir", RpcTarget.All);
        }
    }
}
