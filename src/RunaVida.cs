/*
 * On start, calls AumentarVida with acrescimoVida on the VidaJogador returned by
 * GetComponentUltimoJogador.
 */
using UnityEngine;

public class RunaVida : MonoBehaviour {
    public int acrescimoVida = 10;

    void Start () {
        GameManager.Instance.GetComponentUltimoJogador<VidaJogador> ().AumentarVida (acrescimoVida);
    }
}
