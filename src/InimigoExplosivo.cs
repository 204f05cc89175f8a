/*
 * Enemy that explodes on player contact or after a delayed death. On the master, touching a player
 * calls Morrer, sent to all clients online. A zero-health enemy with usarDelay set starts a fuse
 * coroutine that plays a sound and quickens the damage flash until delayDestruicao runs out. The
 * AplicarEfeito override deals double damage to other enemies and plain damage to players.
 */
using System.Collections;
using UnityEngine;

public class InimigoExplosivo : Explosivo
{
    private VidaInimigo vidaInimigo;
    private AudioSource somInimigo;
    /// <summary>
    /// Ensures the fuse starts only once per life; OnEnable clears it.
    /// </summary>
    private bool iniciouExplosao;
    private AudioClip clipExplosaoDelay;

    private int danoBase;
    private Photon.Pun.PhotonView photonView;

    protected override void Awake()
    {
        base.Awake();
        vidaInimigo = GetComponent<VidaInimigo>();
        somInimigo = GetComponent<AudioSource>();
        danoBase = danoExplosao;
        photonView = GetComponent<Photon.Pun.PhotonView>();
    }

    private void Start()
    {
        clipExplosaoDelay = SoundManager.Instance.GetSFXClip(28);
    }

    private void Update()
    {
        if(GameManager.JogoPausado) return;
        
        // Polled on every client, since no master check guards it.
        if (vidaInimigo.usarDelay && vidaInimigo.vidaAtual <= 0 && !iniciouExplosao)
        {
            IniciarExplosao();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!Photon.Pun.PhotonNetwork.IsMasterClient) return;

        if (other.CompareTag("Player") && vidaInimigo.vidaAtual > 0)
        {
            // Online, the death is sent to all clients so each runs Morrer with the same
            // arguments.
            if(Photon.Pun.PhotonNetwork.OfflineMode) vidaInimigo.Morrer(false, Score.NINGUEM);
            else photonView.RPC("Morrer", Photon.Pun.RpcTarget.All, false, Score.NINGUEM);
        }
    }

    protected override void AplicarEfeito(Collider[] colisores)
    {
        if (!Photon.Pun.PhotonNetwork.IsMasterClient) return;

        foreach (Collider c in colisores)
        {
            // Trigger colliders are skipped so each body is hit through its solid collider;
            // enemies take twice danoExplosao, e.g. 40 for 20.
            if (afetarInimigo && c.CompareTag("Inimigo") && !c.isTrigger) c.GetComponent<VidaInimigo>().LevarDano(danoExplosao * 2, Score.TODOS);
            else if (afetarPlayer && c.CompareTag("Player") && !c.isTrigger) c.GetComponent<VidaJogador>().LevarDano(danoExplosao);
        }
    }

    private void IniciarExplosao()
    {
        iniciouExplosao = true;
        StartCoroutine(ExplodirComDelay());
    }

    private IEnumerator ExplodirComDelay()
    {
        somInimigo.clip = clipExplosaoDelay;
        somInimigo.pitch = Random.Range(0.95f, 1.05f);
        somInimigo.Play();
        float tempo = vidaInimigo.delayDestruicao;
        for (int i = 1; tempo >= 0; i++)
        {
            StartCoroutine(vidaInimigo.EfeitoDano());
            // Each wait is 0.06 plus 0.3 divided by the step, so 0.36, 0.21, 0.16 and so on,
            // approaching 0.06.
            float espera = 0.06f + 0.3f / i;
            yield return new WaitForSeconds(espera);
            tempo -= espera;
        }
        somInimigo.Stop();
    }

    private void OnEnable()
    {
        if (RoundManager.Instance != null)
        {
            iniciouExplosao = false;
            // Explosion damage is rebuilt from its base plus the current round bonus.
            danoExplosao = danoBase + RoundManager.Instance.DanoInimigoAdicional;
        }
    }

}
