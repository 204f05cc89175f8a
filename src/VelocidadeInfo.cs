/*
 * Writes the assigned player's velocidade times ten into the sibling Text every physics step, once
 * SetMovimentoJogador has supplied the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class VelocidadeInfo : MonoBehaviour
{
    private MovimentoJogador movimentoJogador;
    private Text velocidadeTexto;

    private void Awake()
    {
        velocidadeTexto = GetComponent<Text>();
    }

    private void FixedUpdate()
    {
        // Until a player is assigned, the text is left as it is.
        if(movimentoJogador != null)
        {
            velocidadeTexto.text = "" + (movimentoJogador.velocidade * 10);
        }
    }

    public void SetMovimentoJogador(MovimentoJogador movimentoJogador)
    {
        this.movimentoJogador = movimentoJogador;
    }
}
