/*
 * On start, scales shop prices by reajuste through GameManager, except in offline coop.
 */
using Photon.Pun;
using UnityEngine;

public class RunaPromocao : MonoBehaviour {
    public float reajuste = 0.5f;

    void Start() {
        if (!GameManager.Instance.Coop || !PhotonNetwork.OfflineMode)
        {
            GameManager.Instance.ReajustarPrecos(reajuste);
        }
    }
}
