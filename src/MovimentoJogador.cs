/*
 * Moves and turns the locally owned player's rigidbody from input pushed in through the
 * Update…Data methods. On each physics step it advances the dash timer and turns toward the
 * mouse's ground hit or the joystick direction. Then it either moves at velocidade times the
 * current multiplier or ends a running dash. Speed upgrades arrive through the PowerUp RPC, which
 * the owner forwards to other clients. Temporary multipliers run as a coroutine that restores the
 * last lasting multiplier. A blob shadow follows the options through a static event that is
 * subscribed in Start and removed in OnDestroy.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MovimentoJogador : MonoBehaviour
{
    [Header("Params")]
    public float velocidade = 6;
    public bool usaDash = true;

    /// <summary>
    /// Range of the mouse raycast onto the ground used for aiming.
    /// </summary>
    float camRayDistancia = 150;
    /// <summary>
    /// Dash length and dash cooldown, both in seconds, measured on the same timerDash.
    /// </summary>
    float duracaoDash = .1f;
    float cooldownDash = 1;
    float multiplicadorVelocidade = 1;
    /// <summary>
    /// Keeps the lasting multiplier, so a temporary effect can put it back when it ends.
    /// </summary>
    float multiplicadorDefinido = 1;
    /// <summary>
    /// Animator speed, kept at velocidade / 5: a velocidade of 6 gives 1.2.
    /// </summary>
    float speedAnim = 1;

    string sAnimIdle = "idle";
    string sAnimSpeed = "speed";

    [HideInInspector]
    public int upgradesVelocidade = 0;

    [Header("Visual")]
    public GameObject particulasUpgrade;
    public GameObject sombraMobile;

    Vector3 movimento;

    Vector2 look;

    // Mobile
    bool usingJoystick;
    IdentificadorPlayer identificador;
    Rigidbody rigidbodyJogador;
    Animator animatorPlayer;
    Camera cam;
    int mascaraChao;
    bool isDashing;
    float timerDash;
    bool efeitoMultiplicador;
    bool andandoMirandoJoystick;
    Text txtInfoVelocidade;

    bool rotacaoControlada;

    Photon.Pun.PhotonView photonView;

    private void Awake()
    {
        rigidbodyJogador = GetComponent<Rigidbody>();
        mascaraChao = LayerMask.GetMask("Chao");
        animatorPlayer = GetComponent<Animator>();
        if (identificador == null) { identificador = GetComponent<IdentificadorPlayer>(); }
        cam = Camera.main;

        photonView = GetComponent<PhotonView>();
    }
    void SetReferenciasIdentificador()
    {
        int id = identificador.IdJogador;
        if (!PhotonNetwork.OfflineMode && photonView.IsMine)
        {
            id = 1; // Se for online: esse personagem sempre vai ter porte no 1 (garantidamente em pelo menos 1 cena no jogo)
        }

        if (photonView.IsMine)
        {
            // The HUD is found by tag, built from the id, for example "1_PlayerStats".
            Transform playerStats = GameObject.FindGameObjectWithTag(id + "_PlayerStats").transform;

            txtInfoVelocidade = playerStats.Find("Velocidade/VelocidadeText").GetComponent<Text>();
        }
    }
    void Start()
    {
        SetReferenciasIdentificador();

        if (usaDash)
        {
            // The timer starts at the cooldown, so the first dash is available at once.
            timerDash = cooldownDash;
        }
        speedAnim = velocidade / 5f;

        Opcoes.OnOptionsClosed += ToggleBlobShadow;
        ToggleBlobShadow();

        AtualizarUIVelocidade();
    }
    
    public void UpdateMovementData(Vector3 movement)
    {
        movimento = movement;
    }
    
    public void UpdateLookData(Vector2 look)
    {
        this.look = look;
    }
    
    public void UpdateUsingJoystick(bool usingJoystick)
    {
        this.usingJoystick = usingJoystick;
    }

    private void FixedUpdate()
    {
        if (GameManager.JogoPausado) { return; }

        if (!photonView.IsMine) { return; }

        if (usaDash)
        {
            // One timer serves both purposes: a dash resets it to 0, the dash ends once it passes
            // 0.1 s, and the timer is reset again. The next dash is therefore allowed 1 s after
            // the previous one ended. Time.deltaTime inside FixedUpdate is the fixed step.
            timerDash += Time.deltaTime;
        }
        if (usingJoystick)
        {
            VirarJoystick();
        }
        else
        {
            Virar();
        }
        if (!isDashing)
        {
            Movimentar();
        }
        else
        {
            if (timerDash > duracaoDash) // Para o dash
            {
                isDashing = false;
                // Zeroing the velocity ends the dash without carrying momentum into normal
                // movement.
                rigidbodyJogador.velocity = Vector3.zero;
                timerDash = 0;
            }
        }
    }
    public void Dash()
    {
        if (GameManager.JogoPausado) { return; }

        if (timerDash < cooldownDash) { return; }
        isDashing = true;
        timerDash = 0;

        // With no movement input, the dash goes the way the player faces.
        if (movimento.x == 0 && movimento.z == 0)
            movimento = transform.forward;

        SoundManager.Instance.PlaySFXAt(27, transform.position
            , 1, 1, 0.1f, 1, 4);

        movimento = movimento.normalized * 30; // Velocidade de dash
        // The dash sets velocity directly; Movimentar is skipped while dashing, so MovePosition
        // does not override it.
        rigidbodyJogador.velocity = movimento;

        if (!PhotonNetwork.OfflineMode)
        {
            // Other clients only play the dash sound here.
            photonView.RPC("DashPUN", RpcTarget.Others);
        }
    }
    [PunRPC]
    void DashPUN()
    {
        SoundManager.Instance.PlaySFXAt(27, transform.position
            , 1, 1, 0.1f, 1, 4);
    }
    private void Movimentar()
    {
        if (movimento.x == 0 && movimento.z == 0)
        {
            animatorPlayer.SetBool(sAnimIdle, true);
            return;
        }
        animatorPlayer.SetBool(sAnimIdle, false);
        // Moving against the facing direction makes the dot product negative, so the animation
        // plays in reverse, for example at -1.2 with velocidade 6.
        animatorPlayer.SetFloat(sAnimSpeed, Mathf.Sign(Vector3.Dot(transform.forward, movimento)) * speedAnim);
        // Per-step displacement: velocidade 6 with multiplier 1 and a 0.02 s step moves 0.12
        // units.
        movimento = movimento.normalized * velocidade * multiplicadorVelocidade * Time.deltaTime;
        rigidbodyJogador.MovePosition(transform.position + movimento);
    }
    private void Virar()
    {
        RaycastHit hit;
        // The look value is treated as a screen position, and the ray hits only the Chao layer; on
        // a miss the rotation stays as it is.
        if (Physics.Raycast(cam.ScreenPointToRay(look),
            out hit, camRayDistancia, mascaraChao))
        {
            Vector3 playerToMouse = hit.point - transform.position;
            // Flattening the vector keeps the rotation to yaw only.
            playerToMouse.y = 0;

            Quaternion novaRotacao = Quaternion.LookRotation(playerToMouse);
            rigidbodyJogador.MoveRotation(novaRotacao);
        }
    }
    public void Virar(Vector3 posicaoAlvo)
    {
        Vector3 playerToMouse = posicaoAlvo - transform.position;
        playerToMouse.y = 0;

        Quaternion novaRotacao = Quaternion.LookRotation(playerToMouse);
        // A factor of 20 × 0.02 s covers 40% of the remaining angle per call, easing in rather
        // than snapping.
        rigidbodyJogador.MoveRotation(Quaternion.Slerp(rigidbodyJogador.rotation, novaRotacao, 20 * Time.deltaTime));
    }
    private void VirarJoystick()
    {
        if (rotacaoControlada) { return; }

        // In walk-to-aim mode the movement direction replaces the look stick.
        Vector2 vetorOlhar = andandoMirandoJoystick ? new Vector2(movimento.x, movimento.z) : look;

        // A zero vector would give no direction, so the current rotation is kept.
        if (vetorOlhar.sqrMagnitude == 0) { return; }

        // Atan2(x, y) measures yaw from +Z: a stick at (1, 0) gives 90°, facing +X.
        Quaternion novaRotacao = Quaternion.Euler(
            transform.eulerAngles.x, Mathf.Atan2(vetorOlhar.x, vetorOlhar.y) * Mathf.Rad2Deg,
            transform.eulerAngles.z);

        if (!Opcoes.Instance.AutoAim)
        {
            rigidbodyJogador.MoveRotation(novaRotacao);
        }
        else
        {
            rigidbodyJogador.MoveRotation(Quaternion.Slerp(rigidbodyJogador.rotation, novaRotacao, 20 * Time.deltaTime));
        }
    }

    [PunRPC]
    public void PowerUp(float velocidadeAdicional)
    {
        // The owner forwards the call to the others; on receivers IsMine is false, so they do not
        // forward it again.
        if(!PhotonNetwork.OfflineMode && photonView.IsMine)
        {
            photonView.RPC("PowerUp", RpcTarget.Others, velocidadeAdicional);
        }

        // Upgrades add up: 6 + 1 gives 7, speedAnim becomes 1.4, and the UI shows 70.
        velocidade += velocidadeAdicional;
        speedAnim = velocidade / 5f;

        if (photonView.IsMine)
        {
            particulasUpgrade.SetActive(true);
            AtualizarUIVelocidade();
        }
    }

    public void SetMultiplicadorVelocidade(float multiplicador)
    {
        // Both fields are set, so a temporary effect running now still ends on this value.
        multiplicadorVelocidade = multiplicadorDefinido = multiplicador;
    }
    public void SetMultiplicadorTemporario(float multiplicador, float tempo, GameObject efeito)
    {
        // A second request while an effect runs is dropped; effects never stack.
        if (!efeitoMultiplicador)
        {
            StartCoroutine(EfeitoMultiplicadorTemporario(multiplicador, tempo, efeito));
        }
    }
    IEnumerator EfeitoMultiplicadorTemporario(float multiplicador, float tempo, GameObject efeito)
    {
        efeitoMultiplicador = true;
        multiplicadorVelocidade = multiplicador;
        // The animation speeds up or slows down with the temporary multiplier.
        speedAnim = velocidade * multiplicador / 5f;
        GameObject efeitoInstancia = Instantiate(efeito, this.transform.position, efeito.transform.rotation, this.transform);
        yield return new WaitForSeconds(tempo);
        speedAnim = velocidade / 5f;
        // Back to the multiplier SetMultiplicadorVelocidade last set, before or during the effect.
        multiplicadorVelocidade = multiplicadorDefinido;
        Destroy(efeitoInstancia);
        efeitoMultiplicador = false;
    }
    
    public void SetAndarMirarJoystick(bool ativar)
    {
        andandoMirandoJoystick = ativar;
    }

    void AtualizarUIVelocidade()
    {
        if (!photonView.IsMine) { return; }
        // Displayed speed is velocidade times 10.
        txtInfoVelocidade.text = (velocidade * 10).ToString();
    }

    public void SetRotacaoControlada(bool rotacaoControlada) { this.rotacaoControlada = rotacaoControlada; }
    private void ToggleBlobShadow()
    {
        // The mobile shadow object is active only when shadow quality is Blob.
        sombraMobile.SetActive(Opcoes.Instance.ShadowQuality == ShadowsQualityType.Blob);
    }
    private void OnDestroy()
    {
        Opcoes.OnOptionsClosed -= ToggleBlobShadow;
    }
}
