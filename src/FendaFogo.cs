/*
 * A burning Fenda that sets entering enemies on fire over time instead of a single hit, with the
 * damage per tick taken from dano in SetDano.
 */
using UnityEngine;

public class FendaFogo : Fenda
{
    public GameObject efeitoQueimando;

    [Header("Incendiar")]
    public float multDanoInteracao = 1f;

    public int danoPorIteracao = 5;

    public int iteracoes = 6;

    public float tempoTotal = 3f;

    protected override void OnTriggerEnter(Collider other)
    {
        // There is no owner check here; every client calls LevarDanoPorTempo and passes the owner
        // id.
        if (other.CompareTag("Inimigo"))
        {
            other.GetComponent<VidaInimigo>().LevarDanoPorTempo(dano, danoPorIteracao, iteracoes, tempoTotal, efeitoQueimando, idJogador);
        }
    }

    public override void SetDano(int dano, int idJogador)
    {
        base.SetDano(dano, idJogador);
        // For example, dano 20 with multDanoInteracao 1.5 gives 30 per tick.
        danoPorIteracao = Mathf.RoundToInt(dano * multDanoInteracao);
    }
}
