/*
 * On start, calls MunicaoInfinita on the Inventario returned by
 * GameManager.GetComponentUltimoJogador.
 */
using UnityEngine;

public class RunaMunicaoInfinita : MonoBehaviour {
    void Start () {
        GameManager.Instance.GetComponentUltimoJogador<Inventario> ().MunicaoInfinita ();
    }
}
