/*
 * Lets the locally owned player jump when the dash action starts on the ground, then fly upward
 * while the action stays held in the air. FixedUpdate runs a linecast ground check each physics
 * step. That check sets the grounded flag read by both OnDash and Fly, and charges mana once per
 * second while airborne, dealing damage when the charge is refused. Fly waits flyDelay seconds
 * after the jump, applies one upward impulse, then a continuous force. If the component is
 * disabled while airborne, the object is tweened down to the ground below it.
 */
using DG.Tweening;
using UnityEngine;

public class Flying : MonoBehaviour
{
    /// <summary>
    /// Seconds after Jump during which Fly does nothing; with 0.4, holding the action from the jump
    /// gives the first fly impulse 0.4 s later.
    /// </summary>
    public float flyDelay = 0.4f;
    public float jumpForce;
    public float flyInitialForce;
    public float flyForce;
    /// <summary>
    /// Mana charged through Ultimate.UsarPontos for each full second spent off the ground.
    /// </summary>
    public int manaCost = 8;

    public Transform groundChecker;
    Rigidbody playerRB;
    Animator playerAnim;
    Ultimate ultimate;
    VidaJogador playerHealth;
    AudioSource playerAudio;
    LayerMask groundLayer;
    Photon.Pun.PhotonView photonView;

    bool isGrounded = true;
    bool auxGrounded = true;        // So para animacao
    float jumpTime;
    bool usedFlyImpulse;
    float manaTime = 0;             // Controla tempo pro mana da onda voar

    bool dashPressing;

    private void Awake()
    {
        playerRB = GetComponent<Rigidbody>();
        playerAnim = GetComponent<Animator>();
        ultimate = GetComponent<Ultimate>();
        playerHealth = GetComponent<VidaJogador>();
        playerAudio = GetComponent<AudioSource>();
        photonView = GetComponent<Photon.Pun.PhotonView>();
        // The ground check and the landing raycast in OnDisable both hit either of these two
        // layers.
        groundLayer = LayerMask.GetMask("Chao", "Atiravel");
    }
    void Start()
    {
        playerAudio.clip = SoundManager.Instance.GetSFXClip(90);
    }
    public void OnDash(UnityEngine.InputSystem.InputAction.CallbackContext value)
    {
        if (GameManager.JogoPausado) { return; }
        if (!photonView.IsMine) { return; }
        // A jump needs the started phase of the press and the grounded state from the last
        // CheckGrounded, so holding the button never re-triggers it.
        if (value.started && isGrounded) { Jump(); }
        // Only the performed phase leaves this true; the canceled callback on release sets it
        // false, which stops Fly.
        dashPressing = value.performed;
    }
    private void FixedUpdate()
    {
        if (GameManager.JogoPausado) { return; }
        if (!photonView.IsMine) { return; }
        // Grounded state is refreshed before Fly runs, so flying uses this physics step's result.
        CheckGrounded();

        if (dashPressing)
        {
            if (!isGrounded) { Fly(); }
        }
    }
    private void Jump()
    {
        jumpTime = Time.time;
        usedFlyImpulse = false;
        // Clearing the flag here keeps a second started callback before the next physics step from
        // jumping again; auxGrounded is synced so CheckGrounded does not rewrite the animator
        // bool.
        isGrounded = false;
        auxGrounded = isGrounded;
        playerAnim.SetFloat("vooSpeed", 0.1f);
        playerAnim.SetBool("voando", !isGrounded);

        SoundManager.Instance.PlaySFXAt(89, transform.position
                    , .8f, 1, 0.15f, 1, 1);

        playerRB.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
    }
    private void Fly()
    {
        // Delay inicial de voar logo depois do jump
        if (Time.time - jumpTime < flyDelay) { return; }

        // The impulse fires once per jump, because usedFlyImpulse is reset only in Jump.
        if (!usedFlyImpulse)
        {
            usedFlyImpulse = true;
            playerAnim.SetFloat("vooSpeed", 2.2f);
            playerAudio.pitch = Random.Range(0.85f, 1.15f);
            playerAudio.Play();
            playerRB.AddForce(Vector3.up * flyInitialForce, ForceMode.Impulse);
        }
        else
        {
            // ForceMode.Force is applied on every physics step while the action is held, so the
            // climb keeps accelerating by flyForce divided by the rigidbody's mass.
            playerRB.AddForce(Vector3.up * flyForce, ForceMode.Force);
        }
    }
    void CheckGrounded()
    {
        // Linha reta do player (do centro) ate o chao
        if (Physics.Linecast(transform.position, groundChecker.position, groundLayer))
        {
            isGrounded = true;
            // Resetting the timestamp on every grounded step means the first charge comes one full
            // second after leaving the ground.
            manaTime = Time.time;
        }
        else
        {
            isGrounded = false;

            // Example: the player leaves the ground at t=5, so charges of manaCost (8) happen just
            // after t=6, t=7 and so on; each refused charge deals 5 damage instead.
            if (Time.time - manaTime > 1)
            {
                manaTime = Time.time;
                if (!ultimate.UsarPontos(manaCost, true))
                {
                    playerHealth.LevarDano(5);
                }
            }
        }

        // The animator bool is written only when the grounded state changes, not on every step.
        if (auxGrounded != isGrounded)
        {
            auxGrounded = isGrounded;
            playerAnim.SetBool("voando", !isGrounded);
        }
    }

    private void OnDisable()
    {
        RaycastHit hit;
        // The ground is searched for up to 50 units straight down; with no hit, the object stays
        // where it is.
        if (!isGrounded && Physics.Raycast(transform.position, Vector3.down,
            out hit, 50f, groundLayer))
        {
            // Moves the object over 1 second to 0.075 units above the ground point.
            transform.DOMove(hit.point + new Vector3(0, 0.075f), 1);
        }
    }
}
