/*
 * On start, passes acrescimoVelocidade to MovimentoJogador.PowerUp on the component returned by
 * GetComponentUltimoJogador.
 */
using UnityEngine;

public class RunaVelocidade : MonoBehaviour {

    public int acrescimoVelocidade;

    void Start () {
        GameManager.Instance.GetComponentUltimoJogador<MovimentoJogador> ().PowerUp(acrescimoVelocidade);
    }
}
