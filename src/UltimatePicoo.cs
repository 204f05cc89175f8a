/*
 * Turns the player into a repeated explosion as an ultimate, while the owning client regenerates
 * mana once per second. The RPC carries no data because every blast goes through this object's
 * Explosivo. Each client runs the coroutine that calls Explodir once per interval.
 */
using Photon.Pun;
using UnityEngine;

public class UltimatePicoo : Ultimate
{
    [Header("Mana")]
    public int manaPorSegundo = 5;
    [Header("Ultimate Picoo")]
    public int totalExplosoes = 20;
    public float intervaloExplosao = 0.4f;

    private float timerMana;
    private Explosivo explosivo;

    protected override void Awake()
    {
        base.Awake();
        explosivo = GetComponent<Explosivo>();
    }

    protected override void Start()
    {
        base.Start();
        AddPontos(Mathf.RoundToInt(maximo / 10));
        // Tags the explosion damage with this player's id and keeps the configured damage amount.
        explosivo.SetDano(explosivo.danoExplosao, GetComponent<IdentificadorPlayer>().IdJogador);
    }

    private void Update()
    {
        if (GameManager.JogoPausado || !photonView.IsMine)
            return;
        RecuperarMana();
        AtualizarUI();
    }

    private void RecuperarMana()
    {
        timerMana += Time.deltaTime;
        if (timerMana >= 1f)
        {
            AddPontos(manaPorSegundo);
            timerMana = 0f;
        }
    }

    public override void UsarUltimate()
    {
        base.UsarUltimate();
        if (Photon.Pun.PhotonNetwork.OfflineMode)
            UsarUltimatePUN();
        else
            photonView.RPC("UsarUltimatePUN", RpcTarget.All);
    }

    [PunRPC]
    private void UsarUltimatePUN()
    {
        SoundManager.Instance.PlaySFX(clipIdUltimate, 0.4f, 1f, 0); 
        // Invincibility lasts 20 blasts × 0.4 s + 4 = 12 s.
        vidaJogador.FicarInvensivel(intervaloExplosao*totalExplosoes + 4f);
        StartCoroutine(IniciarExplosoes());
        GameManager.Instance.UsouUltimate = true;
    }

    private System.Collections.IEnumerator IniciarExplosoes()
    {
        AtivarEfeitos(true);
        for (var i = 0; i < totalExplosoes; i++)
        {
            explosivo.Explodir();
            // The wait follows each blast, so the effects switch off one interval after the last
            // one.
            yield return new WaitForSeconds(intervaloExplosao);
        }
        AtivarEfeitos(false);
    }
}
