/*
 * On start, calls AtivarIma(true) on the LootIma returned by
 * GameManager.GetComponentUltimoJogador.
 */
using UnityEngine;

public class RunaIma : MonoBehaviour {

    void Start () {
        GameManager.Instance.GetComponentUltimoJogador<LootIma> ().AtivarIma (true);
    }
}
