/*
 * Switches a sphere trigger on or off, directly when offline and on all clients by RPC when
 * online. The ativado field keeps the wanted state, so ToggleTrigger can suspend the trigger and
 * later restore it.
 */
using UnityEngine;
using Photon.Pun;

public class LootIma : MonoBehaviour
{
    public SphereCollider trigger;
    public bool ativado;

    private void Awake()
    {
        AtivarImaPUN(ativado);
    }
    public void AtivarIma(bool ativar)
    {
        if (PhotonNetwork.OfflineMode)
        {
            AtivarImaPUN(ativar);
        }
        else
        {
            GetComponent<PhotonView>().RPC("AtivarImaPUN", RpcTarget.All, ativar);
        }
    }
    [PunRPC]
    private void AtivarImaPUN(bool ativar)
    {
        ativado = ativar;
        trigger.enabled = ativado;
    }
    public void ToggleTrigger(bool ativar)
    {
        // False disables the trigger without touching ativado; true restores whatever ativado
        // holds.
        trigger.enabled = ativar ? ativado : false;
    }
}
