/*
 * Fires a projectile at a fixed interval while the required MovimentoRanged component is in its
 * attacking state. Only the master client counts time. It sends its position and rotation through
 * IniciarAtaque to all clients, or calls it directly offline, and each client stores them and sets
 * the attack animation trigger. Atacar then spawns the projectile from the stored values with the
 * current damage, so IniciarAtaque must have run first. Damage is rebuilt from its base plus the
 * round bonus on every enable.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(MovimentoRanged))]
public class AtaqueRanged : MonoBehaviour {
    [Tooltip("Projetil/Magia que possui a classe 'Projetil'")]
    public GameObject projetil;
    public float tempoAtaque = 0.5f;
    public int dano = 30;
    
    [Header("Audio")]
    public int clipIdAtaque = 35;
    private string sAtaqueTrigger = "Ataque";

    private MovimentoRanged mov;
    private Animator anim;
    private float tempoDecorrido;
    private int danoBase;

    private PhotonView photonView;
    private Vector3 ataqueOrigem;
    private Quaternion ataqueRotacao;

    private void Awake() {
        mov = GetComponent<MovimentoRanged>();
        anim = GetComponent<Animator>();
        danoBase = dano;
        photonView = GetComponent<PhotonView>();
    }

    private void Update() {
        if (GameManager.JogoPausado) return;
        if (!PhotonNetwork.IsMasterClient) return;

        if (mov.movimentoHabilitado && mov.estado == MovimentoRanged.Estados.Atacando) {
            // Time only counts in the attacking state, and the leftover is kept across state
            // changes.
            tempoDecorrido += Time.deltaTime;

            //Se é a hora de atacar
            if (tempoDecorrido >= tempoAtaque) {
                tempoDecorrido = 0;

                if (PhotonNetwork.OfflineMode) IniciarAtaque(transform.position, transform.rotation);
                else photonView.RPC("IniciarAtaque", RpcTarget.All, transform.position, transform.rotation);
            }
        }
    }

    [PunRPC]
    //Inicia o ataque e reproduz a animação
    private void IniciarAtaque(Vector3 ataqueOrigem, Quaternion ataqueRotacao) {
        this.ataqueOrigem = ataqueOrigem;
        this.ataqueRotacao = ataqueRotacao;

        anim.SetTrigger(sAtaqueTrigger);
    }

    //Cria o projetil com o dano
    private void Atacar() {
        SoundManager.Instance.PlaySFXAt(clipIdAtaque, transform.position, 1f, 1, 0.1f, 1, 3);
        // The prefab's stored position is added in world axes as a muzzle offset; it is not
        // rotated with ataqueRotacao.
        Projetil p = Instantiate(projetil, ataqueOrigem + projetil.transform.position,
                   ataqueRotacao).GetComponent<Projetil>();
        // Passes this enemy's transform to the projectile together with dano and Score.NINGUEM.
        p.SetDano(dano, transform, Score.NINGUEM);
    }

    private void OnEnable() {
        if (RoundManager.Instance != null)
        {
            // Base plus the round bonus each time, so the bonus never stacks on itself.
            dano = danoBase + RoundManager.Instance.DanoInimigoAdicional;
        }
    }
}
