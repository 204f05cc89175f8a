/*
 * Gives the warrior character an ultimate in which she spins and throws a volley of daggers. After
 * the base analytics event, UsarUltimatePUN runs on every client, directly offline or by RPC
 * otherwise. It grants invulnerability and starts a coroutine that disables movement and
 * inventory, spins the rigidbody each frame while girando is set, and throws totalAdagas daggers,
 * one every delayArremesso. Afterwards the coroutine restores everything.
 */
using UnityEngine;
using System.Collections;
using Photon.Pun.UtilityScripts;
using Photon.Pun;

public class UltimateGuerreira : Ultimate
{
    [Header("Ultimate")]
    public GameObject adaga;
    public int totalAdagas = 20;
    public float delayArremesso = 0.1f;
    public Vector3 offsetInstancia = new Vector3(0, 1.4f, 0.5f);

    /// <summary>
    /// Scaled by deltaTime and 4 in Update, this gives 1440 degrees per second, four full turns per
    /// second.
    /// </summary>
    private Vector3 rotacao = new Vector3(0, 360f, 0);
    private Inventario inventario;
    private MovimentoJogador movimento;
    private Animator anim;
    private Rigidbody rb;

    private bool girando = false;

    protected override void Awake()
    {
        base.Awake();
        inventario = GetComponent<Inventario>();
        movimento = GetComponent<MovimentoJogador>();
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (GameManager.JogoPausado)
        {
            return;
        }

        if (photonView.IsMine)
        {
            AtualizarUI();
        }

        if (girando)
        {
            Quaternion rot = Quaternion.Euler(rotacao * Time.deltaTime * 4f);
            rb.MoveRotation(rb.rotation * rot);
        }
    }

    public override void UsarUltimate()
    {
        base.UsarUltimate();

        if (PhotonNetwork.OfflineMode)
        {
            UsarUltimatePUN();
        }
        else
        {
            photonView.RPC(nameof(UsarUltimatePUN), RpcTarget.All);
        }
    }

    [PunRPC]
    private void UsarUltimatePUN()
    {
        SoundManager.Instance.PlaySFX(clipIdUltimate, 0.4f, 1f, 0f);
        // Invulnerability covers the whole volley plus 4 s; with the defaults that is 20 × 0.1 + 4
        // = 6 s.
        vidaJogador.FicarInvensivel((delayArremesso * totalAdagas) + 4f);
        StartCoroutine(AtivarUltimate());
        GameManager.Instance.UsouUltimate = true;
    }

    private IEnumerator AtivarUltimate()
    {
        AtivarEfeitos(true);

        movimento.enabled = false;
        inventario.DesabilitarInventario();
        anim.SetBool("usandoUltimate", true);

        if (!photonView.IsMine)
        {
            // Remote copies stop SmoothSyncMovement for the duration and turn it back on after the
            // last dagger, so the spin runs locally on each client.
            GetComponent<SmoothSyncMovement>().enabled = false;
        }

        girando = true;
        int restante = totalAdagas;

        while (restante > 0)
        {
            // The offset turns with the player, so each dagger appears 1.4 up and 0.5 ahead of the
            // current facing while she spins.
            Instantiate(adaga, transform.position + transform.rotation * offsetInstancia, Quaternion.LookRotation(transform.forward));
            SoundManager.Instance.PlaySFXAt(54, transform.position, 1f, 1f, 0.1f, 1f, 1f);

            restante--;
            yield return new WaitForSeconds(delayArremesso);
        }

        girando = false;

        if (!photonView.IsMine)
        {
            GetComponent<SmoothSyncMovement>().enabled = true;
        }

        anim.SetBool("usandoUltimate", false);
        inventario.HabilitarInventario();

        movimento.enabled = true;
        // The speed multiplier is reset to 1 when movement is turned back on.
        movimento.SetMultiplicadorVelocidade(1f);
        AtivarEfeitos(false);
    }
}
