/*
 * On the owning client, spawns the poop prefab at this object's position every poopInterval
 * seconds and tweens it down onto the ground below. A polling coroutine holds the timer until
 * GameManager and RoundManager report ready. Offline, Poop is called directly; online it goes by
 * RPC to all clients, the sender included, with position and origin passed along so each client
 * uses the same points.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class PoopOverTime : MonoBehaviour
{
    public GameObject poop;
    public float poopInterval = 10;

    float timer;
    PhotonView photonView;
    LayerMask groundMask;
    bool initiated;

    private void Awake()
    {
        photonView = GetComponent<PhotonView>();
        groundMask = LayerMask.GetMask("Chao", "Atiravel");

        StartCoroutine(CheckInit());
    }
    IEnumerator CheckInit()
    {
        while (!initiated)
        {
            if (GameManager.Instance != null && GameManager.Instance.IsReady
                && RoundManager.Instance != null && RoundManager.Instance.AllPlayersReadyToSpawn())
            {
                initiated = true;
            }
            // Polls every 0.1 s and stops after the first success.
            yield return new WaitForSeconds(0.1f);
        }
    }
    void Update()
    {
        if (!initiated) { return; }

        if (GameManager.JogoPausado || !photonView.IsMine || GameManager.gameOver) { return; }

        // The timer advances only on the owner, and not while paused or after game over.
        timer += Time.deltaTime;

        if (timer >= poopInterval)
        {
            BeginPoop();
        }
    }
    void BeginPoop()
    {
        // The timer restarts from zero, so any overshoot is dropped: with an interval of 10,
        // spawns come at about 10 s, 20 s and so on.
        timer = 0;

        Vector3 origin = transform.position;
        Vector3 position = transform.position;

        RaycastHit hit;
        if(Physics.Raycast(transform.position, Vector3.down, out hit, 50, groundMask))
        {
            // With no ground within 50 units the target stays at the origin, so the prefab does
            // not move.
            position = hit.point;
        }

        if (PhotonNetwork.OfflineMode)
        {
            Poop(position, origin);
        }
        else
        {
            photonView.RPC("Poop", RpcTarget.All, position, origin);
        }
    }
    [PunRPC]
    void Poop(Vector3 position, Vector3 origin)
    {
        GameObject pooppoop = Instantiate(poop, origin, Quaternion.identity);
        // The prefab lands 0.01 units above the target in a 0.15 s linear move.
        pooppoop.transform.DOMove(position + new Vector3(0, .01f), .15f).SetEase(Ease.Linear);
    }
}
