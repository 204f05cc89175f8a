using EZObjectPools;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

// Classe concreta de um tipo de magia que possui efeitos de gelo que diminuem a velocidade do inimigo
public class MagiaGelo : Magia
{
    [Header("Congelar")]
    public float multiplicadorVelocidade = 0.5f;
    public float tempoEfeito = 2f;

    public GameObject efeitoCongelado;

    protected override void AplicarEfeitoInimigo(Collider other)
    {
        MovimentoInimigo movimentoInimigo = other.GetComponent<MovimentoInimigo>();

        // The slow is applied on every client, while damage is applied only by the owner.
        if (movimentoInimigo != null)
            movimentoInimigo.SetMultiplicadorTemporario(multiplicadorVelocidade, tempoEfeito, efeitoCongelado);

        // Evita dano duplo no multiplayer
        if (IdentificadorPlayer.IsMine(idJogador))
            other.GetComponent<VidaInimigo>().LevarDano(dano, idJogador);

        tocouEmInimigo = true;
    }

}
