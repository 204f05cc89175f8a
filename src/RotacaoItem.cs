using UnityEngine;

/// <summary>
/// Spins an item at a fixed speed through its Rigidbody.
/// </summary>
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
        // Sets an absolute angle of velocidade times the frame time each step rather than adding
        // to the current rotation.
        rigidbodyItem.MoveRotation (Quaternion.Euler (0, velocidade * Time.deltaTime, 0));
    }
}
