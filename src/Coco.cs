/*
 * Ground hazard that damages a player standing in it at most once per second and removes itself
 * after tempoPermanencia seconds. Its damage is replaced at Start by the round manager's value.
 */
using DG.Tweening;
using UnityEngine;

public class Coco : MonoBehaviour {
    public int dano = 5;
    public float tempoPermanencia = 5;
    private float tempoDano = 1;
    
    private float tempoDecorrido = 0;
    private float timerPermanencia = 0;

    private void Start() {
        dano = RoundManager.Instance.DanoCoco;

        SoundManager.Instance.PlaySFXAt(12, transform.position, 1f, 1, 0.15f, 1, 8);
    }

    private void Update() {
        if (GameManager.JogoPausado) return;

        tempoDecorrido += Time.deltaTime;
        // Lifetime runs on every client, but damage is dealt only on the master.
        timerPermanencia += Time.deltaTime;

        if (timerPermanencia >= tempoPermanencia) Destroy(gameObject);
    }

    private void OnTriggerStay(Collider other) {
        if(!Photon.Pun.PhotonNetwork.IsMasterClient) return;

        // The damage timer also counts before anyone arrives, so the first contact after a second
        // hits at once.
        if (other.CompareTag("Player") && tempoDecorrido >= tempoDano) {
            other.GetComponent<VidaJogador>().LevarDano(dano);
            tempoDecorrido = 0;
        }
    }


}
