/*
 * Consumable that adds quantidade points to the player's Ultimate on every client when used.
 */
using Photon.Pun;
using UnityEngine;

public class ConsumivelMana : Consumivel
{
    [Header("Recuperacao")]
    public int quantidade;
    Ultimate ultimateJogador;
    public override void Init()
    {
        base.Init();
        ultimateJogador = anim.GetComponent<Ultimate>();
    }

    [PunRPC]
    public override void Consumir()
    {
        ultimateJogador.AddPontos(quantidade);
    }
}
