/*
 * Loot pickup that grants the base score, then refills the collector's ammunition through
 * Inventario.
 */
using UnityEngine;

public class CaixaMunicao : Loot {

    public override void ColetarLoot(GameObject jogador)
    {
        base.ColetarLoot(jogador);
        jogador.GetComponent<Inventario>().MunicaoMaxima();
    }
}
