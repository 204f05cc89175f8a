/*
 * Loot that grants the base score, then passes quantidade to the collector's
 * VidaJogador.RecuperarVida.
 */
using Photon.Pun;
using UnityEngine;

public class PocaoVida : Loot
{
    [Tooltip ("Quantidade de vida recuperada")]
    public int quantidade = 10;

    public override void ColetarLoot (GameObject jogador)
    {
        base.ColetarLoot (jogador);

        jogador.GetComponent<VidaJogador> ().RecuperarVida (quantidade);
    }
}
