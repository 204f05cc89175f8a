/*
 * Runs a mage ultimate that rains ice spells around the player. The owning client regenerates mana
 * once per second. When the ultimate fires, that client rolls every spawn position and sends them
 * by RPC (or calls the method directly when offline), so each client spawns spells at the same
 * points. The RPC sets the animator trigger, and IniciarUltimate then spawns one spell per stored
 * position, in order, at a fixed interval.
 */
using Photon.Pun;
using UnityEngine;

public class UltimateMago : Ultimate
{
    [Header("Ultimate Mago")]
    public GameObject magiaGelo;
    public int totalMagias = 20;
    public float intervaloSpawn = 0.4f;
    public float rangeMax = 20f;
    public float alturaMax = 15f;

    [Header("Mana")]
    public int manaPorSegundo = 5;

    private float timerMana;

    Animator anim;
    Vector3[] posicoesMagia;

    protected override void Awake()
    {
        base.Awake();
        anim = GetComponent<Animator>();
    }

    protected override void Start()
    {
        base.Start();
        // Grants a tenth of maximo at spawn, rounded to a whole point.
        AddPontos(Mathf.RoundToInt(maximo/10));
        // Turns alturaMax into a world height offset by the spawn height. For example, spawning at
        // y 2 with 15 gives spell heights between 14 and 17.
        alturaMax += anim.transform.position.y;
    }

    private void Update()
    {
        // Only the owner regenerates and refreshes the UI, so mana is not added once per connected
        // client.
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
            // Resetting to zero rather than subtracting 1 drops any time left over past the
            // second.
            timerMana = 0f;
        }
    }

    public override void UsarUltimate()
    {
        base.UsarUltimate();

        posicoesMagia = new Vector3[totalMagias];
        Vector3 posicaoJogador = vidaJogador.transform.position;
        for (var i=0;i< totalMagias; i++)
        {
            posicoesMagia[i] = new Vector3(
                            Random.Range(posicaoJogador.x - rangeMax, posicaoJogador.x + rangeMax),
                            Random.Range(alturaMax-3, alturaMax),
                            Random.Range(posicaoJogador.z - rangeMax, posicaoJogador.z + rangeMax));
        }

        if (Photon.Pun.PhotonNetwork.OfflineMode)
            UsarUltimatePUN(posicoesMagia);
        else
            photonView.RPC("UsarUltimatePUN", RpcTarget.All, posicoesMagia);
    }

    [PunRPC]
    private void UsarUltimatePUN(Vector3[] posicoesMagia)
    {
        this.posicoesMagia = posicoesMagia;
        SoundManager.Instance.PlaySFX(clipIdUltimate, 0.4f,1f,0);
        // Invincibility lasts for the whole spawn run plus 5 seconds: 20 spells × 0.4 s + 5 = 13
        // s.
        vidaJogador.FicarInvensivel(totalMagias*intervaloSpawn + 5f);
        anim.SetTrigger("ativarUltimate");
        GameManager.Instance.UsouUltimate = true;
    }

    public void IniciarUltimate()
    {
        // Indexes posicoesMagia, so it needs UsarUltimatePUN to have stored the array first.
        StartCoroutine(IniciarNevasca());
    }

    private System.Collections.IEnumerator IniciarNevasca()
    {
        AtivarEfeitos(true);
        for (var i = 0; i < totalMagias; i++)
        {
            SoundManager.Instance.PlaySFXAt(82, posicoesMagia[i], volume: 1f, pitch: 1f, pitchVariacao: 0.15f, distanciaMin: 1, distanciaMax: 2);
            Instantiate(magiaGelo, posicoesMagia[i], magiaGelo.transform.rotation);
            yield return new WaitForSeconds(intervaloSpawn);
        }
        yield return new WaitForSeconds(1);
        AtivarEfeitos(false);
    }
}
