using EZObjectPools;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

// Classe concreta de um tipo de magia que possui efeitos de fogo de danos por tempo que são aplicados no inimigo
public class MagiaFogo : Magia
{
    [Header("Incendiar")]
    public float multDanoInteracao = 1;
    public int danoPorIteracao = 5;
    public int iteracoes = 6;
    public float tempoTotal = 3;

    public GameObject efeitoQueimando;

    protected override void AplicarEfeitoInimigo(Collider other)
    {
        VidaInimigo inimigo = other.GetComponent<VidaInimigo>();

        // No IsMine check here, so every client applies the burn. This assumes the target has
        // VidaInimigo.
        inimigo.LevarDanoPorTempo(dano, danoPorIteracao, iteracoes, tempoTotal, efeitoQueimando, idJogador);

        tocouEmInimigo = true;
    }

    // Seta o dano, dano do projetil e dano por iteração
    public override void SetDano(int dano, Transform autor, int idJogador)
    {
        base.SetDano(dano, autor, idJogador);
        // The per-tick damage overrides the inspector value and follows the weapon's damage.
        // Example: 20 × 1 = 20 per tick, 6 ticks over 3 s.
        danoPorIteracao = Mathf.RoundToInt(dano * multDanoInteracao);
    }

}
