/*
 * On start, calls AdicionarVida(1) on the VidaJogador returned by
 * GameManager.GetComponentUltimoJogador.
 */
using UnityEngine;

public class RunaRessurreicao : MonoBehaviour {
    void Start() {
        GameManager.Instance.GetComponentUltimoJogador<VidaJogador>().AdicionarVida(1);
    }
}
