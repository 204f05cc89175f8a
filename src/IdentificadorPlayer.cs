/*
 * Holds a player's id and character id, and answers Photon ownership questions about them.
 * Offline, ids come from the serialized field set through SetIdJogador; online, they come from the
 * owner's actor number.
 */
using Photon.Pun;
using UnityEngine;

public class IdentificadorPlayer : MonoBehaviour
{
    [SerializeField] private int idJogador;
    public int idPersonagem;

    PhotonView photonView;

    private int lastActorNumber;

    public int IdJogador
    {
        get
        {
            if (PhotonNetwork.OfflineMode) { return idJogador; }
            else
            {
                // The last actor number is cached, so the getter still returns it after Owner
                // becomes null.
                if (photonView.Owner != null) { lastActorNumber = photonView.Owner.ActorNumber; }
                return lastActorNumber;
            }
        }
    }
    public int IdJogadorRef
    {
        get
        {
            // Online this always gives 1, whatever the owner.
            if (PhotonNetwork.OfflineMode) { return idJogador; }
            else { return 1; }
        }
    }

    private void Awake()
    {
        photonView = GetComponent<PhotonView>();
    }
    public void SetIdJogador(int id) { idJogador = id; }
    public void SetIdPersonagem(int idPersonagem) { this.idPersonagem = idPersonagem; }
    public void SetIds(int idJogador, int idPersonagem)
    {
        SetIdJogador(idJogador);
        SetIdPersonagem(idPersonagem);
    }

    public static bool IsMine(int idJogador)
    {
        if (PhotonNetwork.OfflineMode) { return true; }

        // Ids meaning everyone or no one count as owned only by the master client.
        if (idJogador == Score.TODOS || idJogador == Score.NINGUEM)
        {
            return PhotonNetwork.IsMasterClient;
        }

        return idJogador == PhotonNetwork.LocalPlayer.ActorNumber;
    }
}
