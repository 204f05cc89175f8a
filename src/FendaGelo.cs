/*
 * A freezing Fenda: every client slows an entering enemy, but only the owner's client applies
 * dano.
 */
using UnityEngine;

public class FendaGelo : Fenda
{
    public GameObject efeitoCongelado;

    [Header("Congelar")]
    public float multiplicadorVelocidade = 0.5f;

    public float tempoEfeito = 2f;

    protected override void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Inimigo"))
        {
            MovimentoInimigo move = other.GetComponent<MovimentoInimigo>();
            // An enemy without a MovimentoInimigo is not slowed but still takes damage.
            if (move != null) { move.SetMultiplicadorTemporario(multiplicadorVelocidade, tempoEfeito, efeitoCongelado); }
            if (IdentificadorPlayer.IsMine(idJogador))
            {
                other.GetComponent<VidaInimigo>().LevarDano(dano, idJogador);
            }
        }
    }
}
