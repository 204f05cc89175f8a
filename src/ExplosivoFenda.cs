/*
 * Passes its damage, times multiplicadorDanoFenda and rounded, and its owner id to the Fenda on
 * the pooled effect.
 */
using UnityEngine;
using static Utils;

public class ExplosivoFenda : Explosivo
{
    public float multiplicadorDanoFenda = 1f;

    protected override void OnExplosao(GameObject explosao)
    {
        explosao.GetComponent<Fenda>().SetDano(Mathf.RoundToInt(danoExplosao * multiplicadorDanoFenda), idJogador);
    }
}
