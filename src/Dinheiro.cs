/*
 * Loot that grants the base score, then adds moedas coins to MoedaManager's match balance.
 */
using UnityEngine;

public class Dinheiro : Loot {
    [Tooltip("Moedas recebidas ao coletar")]
    public int moedas = 5;

    public override void ColetarLoot(GameObject jogador)
    {
        base.ColetarLoot(jogador);
        MoedaManager.Instance.AddSaldoPartida(moedas);
    }

}
