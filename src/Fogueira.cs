/*
 * Campfire that damages any player in its trigger at most once every tempoDano seconds, on the
 * master client only. When a hit kills the player, it runs an achievement check.
 */
using UnityEngine;

public class Fogueira : MonoBehaviour {
    public int dano = 5;
    public float tempoDano = 1;
    /// <summary>
    /// A single timestamp is shared by all players, so one player's hit delays the next hit on
    /// another.
    /// </summary>
    private float tempoUltimoDano = 0;

    private void OnTriggerStay(Collider other) {
        if(!Photon.Pun.PhotonNetwork.IsMasterClient) return;

        if (other.CompareTag("Player")) {
            if (Time.time - tempoUltimoDano >= tempoDano) {
                if(Photon.Pun.PhotonNetwork.OfflineMode) 
                    
                {   // Vai causar dano no player (ja que o jogador e o cliente) então acha a vida do jogador para causar dano
                    VidaJogador vidaJogador = other.GetComponent<VidaJogador>();

                    // Offline the health update is local, so estaMorto already reflects this hit.
                    if(vidaJogador.LevarDano(dano) && vidaJogador.estaMorto)
                    {
                        AchievementsManager.Instance.CheckCampfire();
                    }
                }
                else
                {
                    VidaJogador vidaJogador = other.GetComponent<VidaJogador>();

                    // Online, a hit counts as lethal when vidaAtual minus dano is zero or less;
                    // for example, vidaAtual 5 and dano 5 count.
                    if(vidaJogador.LevarDano(dano) && (vidaJogador.vidaAtual - dano) <= 0)
                    {
                        AchievementsManager.Instance.CheckCampfire();
                    }
                }

                tempoUltimoDano = Time.time;
            }
        }
    }
}
