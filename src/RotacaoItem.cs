/*
 * Spins the Rigidbody about the vertical axis at velocidade degrees per second in FixedUpdate, and
 * holds still while the game is paused.
 */
using UnityEngine;

public class RotacaoItem : MonoBehaviour {
    public float velocidade;

    Rigidbody rigidbodyItem;

    private Quaternion rotacao;

    private void Awake () {
        rigidbodyItem = GetComponent<Rigidbody> ();
    }

    private void FixedUpdate () {
        if (GameManager.JogoPausado)
        {
            return;
        }
        rigidbodyItem.MoveRotation (rigidbodyItem.rotation * Quaternion.Euler (0, velocidade * Time.deltaTime, 0));
    }
}
