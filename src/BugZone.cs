/*
 * When a collider tagged Player enters this trigger, asks the PlayerManager singleton, if one
 * exists, to reposition the players.
 */
using Photon.Pun;
using UnityEngine;

public class BugZone : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            ResetPlayersPositions();
        }
    }

    private void ResetPlayersPositions()
    {
        if (PlayerManager.Instance != null)
        {
            PlayerManager.Instance.ReposicionarJogadores();
        }
    }
 }
