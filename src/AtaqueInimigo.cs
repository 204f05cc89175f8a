/*
 * Melee peck attack. While a player is inside this object's trigger, the master client deals
 * damage every tempoDeAtaque seconds and holds the enemy's movement. The trigger callbacks and
 * SetDentroAlcance keep jogadorDentroAlcance and the movement flag in step. Update checks that
 * flag, the timer and whether the enemy is dead. Each hit also sends EfeitoBicada to all clients,
 * or runs it locally offline; it tweens the attack transform toward the player and back and plays
 * a sound. Only one target is tracked, and a newly entering player replaces it.
 */
using Photon.Pun;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Classe de ataque dos inimigos melee, todos os gameobjects que
/// possuem esta classe podem causar dano no personagem do jogador(<see cref="VidaJogador"/>)
/// </summary>
public class AtaqueInimigo : MonoBehaviour
{
    public float tempoDeAtaque = 0.5f;
    public int dano = 10;
    /// <summary>
    /// Local position the attack transform returns to after each peck, which is the parent's
    /// origin.
    /// </summary>
    private Vector3 defaultAtaquePosition = Vector3.zero;

    private GameObject jogador;
    private VidaJogador vidaJogador;
    private bool jogadorDentroAlcance;
    private float tempoDecorrido = 0.0f;

    private VidaInimigo vidaInimigo;
    private MovimentoInimigo movimentoInimigo;
    private SphereCollider colisor;

    private int danoBase;
    private Transform ataqueTransform;

    private PhotonView photonView;

    protected virtual void Awake() {
        vidaInimigo = GetComponent<VidaInimigo>();
        movimentoInimigo = GetComponent<MovimentoInimigo>();
        colisor = GetComponent<SphereCollider>();
        danoBase = dano;
        // Pecks move the same transform that VidaInimigo exposes as shakeTransform.
        ataqueTransform = vidaInimigo.shakeTransform;
        photonView = GetComponent<PhotonView>();
    }


    private void Update() {
        if (GameManager.JogoPausado) return;
        if(!PhotonNetwork.IsMasterClient) return;

        // The timer keeps running while no one is in range, so a late arrival can be hit on the
        // next frame unless OnTriggerEnter presets it.
        tempoDecorrido += Time.deltaTime;

        if (!vidaInimigo.estaMorto && jogadorDentroAlcance && tempoDecorrido >= tempoDeAtaque) {
            Atacar();
        } else if (vidaInimigo.estaMorto) jogadorDentroAlcance = false;
    }

    //Verifica se existe um jogador, se ele não estiver morto causa o dano
    private void Atacar() {
        // Unity's null check also catches a destroyed player component. Clearing the range flag
        // lets the enemy move again.
        if (vidaJogador == null) {
            SetDentroAlcance(false);
            return;
        }

        tempoDecorrido = 0;

        if (!vidaJogador.estaMorto) {
            // The peck target is worked out on the master and sent as a value, so every client
            // animates toward the same point. It lies 0.6 units from the attack transform toward
            // the player.
            Vector3 endAtaqueValue = ataqueTransform.InverseTransformPoint(Vector3.MoveTowards(ataqueTransform.position, jogador.transform.position, 0.6f));

            if(PhotonNetwork.OfflineMode) EfeitoBicada(endAtaqueValue);
            else photonView.RPC("EfeitoBicada", RpcTarget.All, endAtaqueValue);
            
            // Damage is applied only here on the master; the RPC carries just the visual.
            vidaJogador.LevarDano(dano);
        } else SetDentroAlcance(false);

    }

    [PunRPC]
    private void EfeitoBicada(Vector3 endAtaqueValue) {
        // Two 0.12 s moves in sequence, out to the peck point and back, take 0.24 s in total.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(ataqueTransform.DOLocalMove(endAtaqueValue, 0.12f));
        sequence.Append(ataqueTransform.DOLocalMove(defaultAtaquePosition, 0.12f));
        sequence.Play();

        SoundManager.Instance.PlaySFXAt(11, transform.position, 1f, vidaInimigo.pitchPomba, 0.1f, 1, 2);

    }

    //Verifica se há um jogador no Trigger do ataque para atacar
    private void OnTriggerEnter(Collider other) {
        if(!PhotonNetwork.IsMasterClient) return;

        if (other.CompareTag("Player")) {
            jogador = other.gameObject;
            vidaJogador = jogador.GetComponent<VidaJogador>();
            // Entering presets the timer so the first hit comes early. In coop it starts at 60% of
            // the interval: with tempoDeAtaque 0.5, the first peck comes after 0.2 s. Otherwise
            // the timer is preset only when the manager asks, scaled by the round's delay
            // multiplier.
            if (GameManager.Instance.Coop)
            tempoDecorrido = tempoDeAtaque * 0.6f;
            else if (InimigoManager.Instance.ResetarAtaqueOnEnter) tempoDecorrido = tempoDeAtaque * RoundManager.Instance.MultiplicadorDelay;

            SetDentroAlcance(true);
        }
    }

    //Verifica se o jogador saiu do Trigger para parar de atacar
    private void OnTriggerExit(Collider other) {
        if(!PhotonNetwork.IsMasterClient) return;

        // Only the tracked player leaving stops the attack; another player leaving is ignored.
        if (other.gameObject == jogador) SetDentroAlcance(false);
    }

    //Define se o jogador está ou não dentro do alcance do ataque
    private void SetDentroAlcance(bool jogadorDentro) {
        jogadorDentroAlcance = jogadorDentro;

        // Movement is held while a player is in range and resumed only for a living enemy.
        if (jogadorDentroAlcance) movimentoInimigo.movimentoHabilitado = false;
        else if (!vidaInimigo.estaMorto) movimentoInimigo.ToggleMovimento(true, false);
    }

    private void OnEnable() {
        if (RoundManager.Instance != null) {
            dano = danoBase + RoundManager.Instance.DanoInimigoAdicional;
            // Script, collider and range flag are restored so a pooled enemy starts without a
            // leftover target state.
            enabled = true;
            colisor.enabled = true;
            jogadorDentroAlcance = false;
        }
    }
}
