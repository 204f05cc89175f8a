/*
 * Consumable that restores quantidade life through the player's VidaJogador on every client when
 * used.
 */
using Photon.Pun;
using UnityEngine;

public class ConsumivelVida : Consumivel
{
    [Header("Recuperacao")]
    public int quantidade;
    VidaJogador vidaJogador;
    public override void Init()
    {
        base.Init();
        vidaJogador = anim.GetComponent<VidaJogador>();
    }

    [PunRPC]
    public override void Consumir()
    {
        vidaJogador.RecuperarVida(quantidade);
    }
}
