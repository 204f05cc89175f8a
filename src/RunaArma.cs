using UnityEngine;

/// <summary>
/// Rune effect that gives the most recently added player a rune weapon when spawned.
/// </summary>
public class RunaArma : MonoBehaviour {
    public GameObject arma;
    public bool ativarArma = true;

    void Start () {
        GameManager.Instance.GetComponentUltimoJogador<Inventario> ().SetNovaArmaRuna (arma, ativarArma);
    }
}
