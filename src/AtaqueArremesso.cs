/*
 * Throws a bomb in an arc at a fixed interval while the MovimentoRanged component is in its
 * attacking state. Only the master client counts time. When the interval passes, it captures the
 * current position, rotation and throw direction and sends them to every client through
 * IniciarAtaque. Offline it calls IniciarAtaque directly. Each client stores those values and
 * fires the attack animation, and Atacar later reads the stored fields to spawn and push the bomb.
 * Damage is rebuilt from its base plus the round's extra enemy damage on every enable.
 */
using Photon.Pun;
using UnityEngine;

public class AtaqueArremesso : MonoBehaviour {
    public GameObject bomba;
    public float tempoAtaque = 0.5f;
    public int dano = 30;
    public float forca = 640;
    public Vector3 offset = new Vector3(-0.5f, 0.4f, -1.4f);
    private MovimentoRanged mov;
    private Animator anim;
    private float tempoDecorrido;

    /// <summary>
    /// Inspector damage captured in Awake, so the round bonus added in OnEnable does not pile up
    /// when a pooled enemy is enabled again.
    /// </summary>
    private int danoBase;
    private PhotonView photonView;
    private Vector3 ataqueOrigem;
    private Quaternion ataqueRotacao;
    private Vector3 ataqueDiagonal;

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
            // The timer only advances while attacking and keeps its leftover value when the state
            // changes, so resuming can fire sooner than tempoAtaque.
            tempoDecorrido += Time.deltaTime;

            //Se é a hora de atacar
            if (tempoDecorrido >= tempoAtaque) {
                tempoDecorrido = 0;

                CalcularDiagonal();
                // Offline there is no room to send RPCs to, so the same call runs locally with the
                // same arguments.
                if (PhotonNetwork.OfflineMode) IniciarAtaque(transform.position, transform.rotation, ataqueDiagonal);
                else photonView.RPC("IniciarAtaque", RpcTarget.All, transform.position, transform.rotation, ataqueDiagonal);
            }
        }
    }

    [PunRPC]
    //Inicia o ataque e reproduz a animação
    private void IniciarAtaque(Vector3 ataqueOrigem, Quaternion ataqueRotacao, Vector3 ataqueDiagonal) {
        this.ataqueOrigem = ataqueOrigem;
        this.ataqueRotacao = ataqueRotacao;
        this.ataqueDiagonal = ataqueDiagonal;

        anim.SetTrigger("Ataque");
    }

    //Cria a bomba e aplica a força dela
    private void Atacar() {
        SoundManager.Instance.PlaySFXAt(46, transform.position, 1f, 1);
        // Spawn point is the sent origin plus the prefab's stored position plus offset. For
        // example, origin (0,0,0), prefab position (0,1,0) and offset (-0.5,0.4,-1.4) give
        // (-0.5,1.4,-1.4).
        GameObject bombaAtual = Instantiate(bomba, (ataqueOrigem + bomba.transform.position) + offset, ataqueRotacao);

        bombaAtual.GetComponent<Explosivo>().SetDano(dano, Score.NINGUEM);

        bombaAtual.GetComponent<Rigidbody>().AddForce(ataqueDiagonal.normalized * forca);
    }

    private void CalcularDiagonal() {
        // Two parts up and one part forward. For an upright enemy facing +Z this is (0,2,1), which
        // Atacar normalizes to about (0,0.894,0.447), an arc roughly 63 degrees above horizontal.
        ataqueDiagonal = transform.up + transform.up + transform.forward;
    }

    private void OnEnable() {
        if (RoundManager.Instance != null) {
            // If RoundManager is absent, the previous dano value is kept.
            dano = danoBase + RoundManager.Instance.DanoInimigoAdicional;
        }
    }
}
