using UnityEngine;
using static Utils;

/// <summary>
/// Burning explosion; it has no owner check of its own: every client shows the burn, and the
/// targets' LevarDanoPorTempo deals the damage only on the owner's client.
/// </summary>
public class ExplosivoFogo : Explosivo
{
    public GameObject efeitoQueimando;

    [Header("Incendiar")]
    public float multDanoInteracao = 1f;

    public int danoPorIteracao = 5;

    public int iteracoes = 6;

    public float tempoTotal = 3f;

    protected override void AplicarEfeito(Collider[] colisores)
    {


        for (int i = 0; i < colisores.Length; i++)
        {
            if (afetarInimigo && colisores[i].CompareTag("Inimigo") && !colisores[i].isTrigger)
            {
                colisores[i].GetComponent<VidaInimigo>().LevarDanoPorTempo(danoExplosao, danoPorIteracao, iteracoes, tempoTotal, efeitoQueimando, idJogador);
            }
            else if (afetarPlayer && colisores[i].CompareTag("Player") && !colisores[i].isTrigger)
            {
                colisores[i].GetComponent<VidaJogador>().LevarDanoPorTempo(danoExplosao, danoPorIteracao, iteracoes, tempoTotal, efeitoQueimando);
            }
        }
    }

    public override void SetDano(int danoExplosao, int idJogador)
    {
        base.SetDano(danoExplosao, idJogador);
        // The per-tick damage follows the hit damage, e.g. 40 with a multiplier of 0.25 gives 10
        // per tick.
        danoPorIteracao = Mathf.RoundToInt(danoExplosao * multDanoInteracao);
    }
}
