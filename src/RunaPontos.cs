/*
 * On start, sets Score's multiplier to fator, except in offline coop.
 */
using Photon.Pun;
using UnityEngine;

public class RunaPontos : MonoBehaviour {
    public int fator = 2;

    void Start () {
        if (!GameManager.Instance.Coop || !PhotonNetwork.OfflineMode)
        {
            Score.Instance.SetMultiplicador (fator, true);
        }
    }
}
