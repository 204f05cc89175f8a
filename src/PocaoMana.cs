/*
 * Loot that grants the base score, then adds quantidade points to the collector's Ultimate
 * component.
 */
using Photon.Pun;
using UnityEngine;

public class PocaoMana : Loot
{
    [Tooltip ("Quantidade de mana recuperada")]
    public int quantidade = 10;

    public override void ColetarLoot (GameObject jogador)
    {
        base.ColetarLoot (jogador);

        jogador.GetComponent<Ultimate> ().AddPontos (quantidade);
    }
}
