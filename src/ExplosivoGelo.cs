/*
 * A freezing explosion that replaces the base effect: every client slows the enemies and players
 * in range by multiplicadorVelocidade for tempoEfeito, while damage is applied only where
 * idJogador is the local player.
 */
using UnityEngine;
using static Utils;

public class ExplosivoGelo : Explosivo
{
    public GameObject efeitoCongelado;

    [Header("Congelar")]
    public float multiplicadorVelocidade = 0.5f;

    public float tempoEfeito = 2f;

    protected override void AplicarEfeito(Collider[] colisores)
    {
        for (int i = 0; i < colisores.Length; i++)
        {
            if (afetarInimigo && colisores[i].CompareTag("Inimigo") && !colisores[i].isTrigger)
            {
                MovimentoInimigo move = colisores[i].GetComponent<MovimentoInimigo>();
                // An enemy without a MovimentoInimigo is not slowed but still takes damage.
                if (move != null) { move.SetMultiplicadorTemporario(multiplicadorVelocidade, tempoEfeito, efeitoCongelado); }
                if (IdentificadorPlayer.IsMine(idJogador))
                {
                    colisores[i].GetComponent<VidaInimigo>().LevarDano(danoExplosao, idJogador);
                }
            }
            else if (afetarPlayer && colisores[i].CompareTag("Player") && !colisores[i].isTrigger)
            {
                // The slow is applied on every client, unlike the damage below it.
                colisores[i].GetComponent<MovimentoJogador>().SetMultiplicadorTemporario(multiplicadorVelocidade, tempoEfeito, efeitoCongelado);
                if (IdentificadorPlayer.IsMine(idJogador))
                {
                    colisores[i].GetComponent<VidaJogador>().LevarDano(danoExplosao);
                }
            }
        }
    }
}
