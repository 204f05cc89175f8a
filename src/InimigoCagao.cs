/*
 * Explosive enemy that blows up on player contact or after a delayed death, and dirties the screen
 * of any player it hurts. When a player touches it on the master, VidaInimigo's Morrer runs, sent
 * to all clients online. When health reaches zero with usarDelay set, a coroutine plays a fuse
 * sound and repeats the damage flash at a quickening pace. The AplicarEfeito override gives other
 * enemies double damage and players normal damage. A player hit that LevarDano accepts sends
 * SujarTela to all clients.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class InimigoCagao : Explosivo {
    [Header("Imagem Suja")]
    public float duracaoImagemSuja = 5;

    private VidaInimigo vidaInimigo;
    private AudioSource somInimigo;
    private FadeImage imagemSuja;
    /// <summary>
    /// Stops the fuse coroutine from starting twice per life; OnEnable resets it.
    /// </summary>
    private bool iniciouExplosao;
    private AudioClip clipExplosaoDelay;
    private int danoBase;
    private Photon.Pun.PhotonView photonView;

    protected override void Awake() {
        base.Awake();
        vidaInimigo = GetComponent<VidaInimigo>();
        // Looked up by tag in Awake, so a scene object tagged VisaoSuja carrying a FadeImage has
        // to exist.
        imagemSuja = GameObject.FindGameObjectWithTag("VisaoSuja").GetComponent<FadeImage>();
        somInimigo = GetComponent<AudioSource>();
        danoBase = danoExplosao;
        photonView = GetComponent<Photon.Pun.PhotonView>();
    }

    private void Start() {
        clipExplosaoDelay = SoundManager.Instance.GetSFXClip(28);
    }

    private void Update() {
        if (GameManager.JogoPausado) return;

        // Checked every frame on every client, since the delayed death only shows as health at or
        // below zero.
        if (vidaInimigo.usarDelay && vidaInimigo.vidaAtual <= 0 && !iniciouExplosao) IniciarExplosao();
    }

    private void OnTriggerEnter(Collider other) {
        if(!Photon.Pun.PhotonNetwork.IsMasterClient) return;

        if (other.CompareTag("Player") && vidaInimigo.vidaAtual > 0) {
            if(Photon.Pun.PhotonNetwork.OfflineMode) vidaInimigo.Morrer(false, Score.NINGUEM);
            else photonView.RPC("Morrer", Photon.Pun.RpcTarget.All, false, Score.NINGUEM);
        }
    }

    protected override void AplicarEfeito(Collider[] colisores) {
        if(!Photon.Pun.PhotonNetwork.IsMasterClient) return;

        foreach (Collider c in colisores) {
            // Other enemies take double damage; Score.TODOS is passed on to LevarDano as it stands.
            if (afetarInimigo && c.CompareTag("Inimigo") && !c.isTrigger) c.GetComponent<VidaInimigo>().LevarDano(danoExplosao * 2, Score.TODOS);
            else if (afetarPlayer && c.CompareTag("Player") && !c.isTrigger)
            {
                // The screen is dirtied only when LevarDano returns true.
                if (c.GetComponent<VidaJogador>().LevarDano(danoExplosao))
                {
                    if(Photon.Pun.PhotonNetwork.OfflineMode) SujarTela();
                    else photonView.RPC("SujarTela", Photon.Pun.RpcTarget.All);
                }
            }
        }
    }

    private void IniciarExplosao() {
        iniciouExplosao = true;
        StartCoroutine(ExplodirComDelay());
    }

    [Photon.Pun.PunRPC]
    private void SujarTela() {
        // Runs on each receiving client: sound, overlay fade and achievement check.
        SoundManager.Instance.PlaySFX(31, 0.9f, 1, 0.1f);
        imagemSuja.ToggleAndFade(duracaoImagemSuja);

        AchievementsManager.Instance.CheckDirty();
    }

    private IEnumerator ExplodirComDelay() {
        somInimigo.clip = clipExplosaoDelay;
        somInimigo.pitch = Random.Range(0.95f, 1.05f);
        somInimigo.Play();
        float tempo = vidaInimigo.delayDestruicao;
        for (int i = 1; tempo >= 0; i++) {
            StartCoroutine(vidaInimigo.EfeitoDano());
            // Waits shrink toward 0.06 s: 0.36, 0.21, 0.16, 0.135, 0.12, 0.11. With
            // delayDestruicao 1, the running total passes 1 s on the sixth wait, so six flashes
            // play.
            float espera = 0.06f + 0.3f / i;
            yield return new WaitForSeconds(espera);
            tempo -= espera;
        }
        somInimigo.Stop();
    }

    private void OnEnable() {
        if (RoundManager.Instance != null) {
            iniciouExplosao = false;
            // Clears the fuse flag and rebuilds explosion damage from its base plus the round
            // bonus for a reused enemy.
            danoExplosao = danoBase + RoundManager.Instance.DanoInimigoAdicional;
        }
    }
}
