/*
 * Charges and throws a physics object held by the weapon. Pressing attack when no throw is in
 * progress calls TentarAtacar. IniciarAtaque then spawns the object on every client as a kinematic
 * child of the weapon with its collider off, shows the force slider and sets ataqueIniciado. While
 * the button stays down, Update raises tempoPressionado from 1 up to 4 and moves the slider with
 * the crosshair. Releasing the button calls Atacar, which sends the owner's pose and force to
 * Arremessar on every client, where each local copy is detached and pushed.
 */
using Photon.Pun;
using EvreLix.Items;
using UnityEngine;
using UnityEngine.UI;

public class ArmaArremesso : Arma
{
    [Header("Arremesso")]
    [Tooltip("Arma que sera arremessada. Precisa ser do tipo 'Explosivo'")]
    public GameObject armamento;
    private GameObject armamentoInstancia;
    private Rigidbody rigArmamento;
    private Collider colArmamento;
    private Explosivo expArmamento;
    public float forca = 60f;
    public float multiplicador = 4f;
    /// tempo do clique pre-arremesso sendo usado para aumentar a força do lançamento.
    private float tempoPressionado = 1f;
    /// quanto o slider vai se mexer para cima e para baixo
    private Vector3 offsetSlider = new Vector3(0f, -50f);
    /// referência ao componente do objeto que mostra a força do arremesso
    private GameObject forcaUI;
    private Slider forcaSlider;
    private bool ataqueIniciado = false;

    [Header("Audio")]
    public int clipIdAtaque = 21;

    protected override void Awake()
    {
        base.Awake();

        // Damage is read from the prefab's Explosivo, so armamento must carry that component or
        // Awake fails. InstanciarObjeto hands the same value to each spawned copy.
        this.dano = armamento.GetComponent<Explosivo>().danoExplosao;
    }

    public override void Init()
    {
        base.Init();

        if(!photonView.IsMine)
            return;

        int idJogador = this.identificador.IdJogadorRef;
        // Only the owner looks up its own inventory UI, by a tag built from the player id. On
        // other clients forcaUI stays null, so AtivarUI does nothing there.
        forcaUI = GameObject.FindGameObjectWithTag(idJogador + "_Inventario").transform.Find("Armas/SlotArma03/ForcaUI").gameObject;
        forcaSlider = forcaUI.GetComponentInChildren<Slider>();

        AtivarUI(false);
    }

    private void Update()
    {        
        if(GameManager.JogoPausado || !this.photonView.IsMine || !initiated) return;
        
        timer += Time.deltaTime;

        PosicionarCrosshair();

        if(ataqueIniciado)
        {
            if(this.attackPressing)
            {
                // Charge is the held time added to the starting 1 and capped at 4. After 1.5 s
                // held it is 2.5, and anything past 3 s stays at 4.
                tempoPressionado = Mathf.Clamp(tempoPressionado + Time.deltaTime, 1f, 4f);
                forcaSlider.value = tempoPressionado;
                if(usingJoystick)
                    forcaSlider.transform.position = crosshairJoystick.position + offsetSlider;
                else
                    forcaSlider.transform.position = look + offsetSlider;
            }

        }
    }

    public override void OnAttack()
    {
        if(!initiated) return;
        
        if(ataqueIniciado == false)
        {
            base.TentarAtacar();
        }
        
    }

    public override void OnAttackCanceled()
    {
        if(!initiated) return;
        
        if(ataqueIniciado == true)
        {
            this.Atacar();
        }
        
    }

    public override void IniciarAtaque()
    {
        if(PhotonNetwork.OfflineMode)
        {
            this.InstanciarObjeto();
        }
        else
        {
            // Each client instantiates its own local copy rather than a networked object.
            // Arremessar later moves every copy to the owner's pose before release.
            this.photonView.RPC("InstanciarObjeto", RpcTarget.All);
        }
        AtivarUI(true);
        ataqueIniciado = true;
    }

    [PunRPC]
    private void InstanciarObjeto()
    {
        this.armamentoInstancia = Instantiate(this.armamento, this.transform.position, this.transform.rotation);
        this.rigArmamento = this.armamentoInstancia.GetComponent<Rigidbody>();
        this.colArmamento = this.armamentoInstancia.GetComponent<Collider>();
        this.expArmamento = this.armamentoInstancia.GetComponent<Explosivo>();
        this.expArmamento.SetDano(this.dano, identificador.IdJogador);
        // While kinematic and with its collider off, the held object follows the weapon and cannot
        // collide until Arremessar reverses both settings.
        rigArmamento.isKinematic = true;
        colArmamento.enabled = false;
        this.armamentoInstancia.transform.SetParent(this.transform);
        this.armamentoInstancia.transform.rotation = this.armamentoInstancia.transform.parent.rotation;
        this.armamentoInstancia.transform.localRotation = Quaternion.identity;
        this.armamentoInstancia.transform.localPosition = Vector3.zero;
    }

    public override void Atacar ()
    {
        if(this.armamentoInstancia == null) return;

        // Counting up twice and forward once tilts the throw upward. With up (0,1,0) and forward
        // (0,0,1), the normalized direction is about (0, 0.89, 0.45). The force is 60 × 4 ×
        // charge, which gives 240 on a tap and 960 at full charge with the defaults.
        Vector3 direcao = this.anim.transform.up + this.anim.transform.up + this.anim.transform.forward;
        Vector3 forcaArremesso = direcao.normalized * forca * multiplicador * tempoPressionado;
        if(PhotonNetwork.OfflineMode)
        {
            Arremessar(armamentoInstancia.transform.position, armamentoInstancia.transform.rotation, forcaArremesso);
        }
        else
        {
            photonView.RPC("Arremessar", RpcTarget.All, armamentoInstancia.transform.position, armamentoInstancia.transform.rotation, forcaArremesso);
        }
    }

    [PunRPC]
    private void Arremessar(Vector3 posicao, Quaternion rotacao, Vector3 forcaArremesso)
    {
        this.anim.SetTrigger("atirar");
        SoundManager.Instance.PlaySFXAt(clipIdAtaque, transform.position, 1f, 1f, 0.1f, 1f, 1f);
        // Position and rotation come from the owner, so every client's copy starts from the same
        // pose before it is unparented and pushed.
        this.armamentoInstancia.transform.position = posicao;
        this.armamentoInstancia.transform.rotation = rotacao;
        this.armamentoInstancia.transform.SetParent(null);
        this.rigArmamento.isKinematic = false;
        this.colArmamento.enabled = true;
        this.rigArmamento.AddForce(forcaArremesso);
        // Once the reference is cleared, OnDisable no longer destroys this object after it has
        // been thrown.
        this.armamentoInstancia = null;
        if(photonView.IsMine)
        {
            // Only the owner uses the charge, the UI and ataqueIniciado, so only the owner resets
            // them.
            this.tempoPressionado = 1f;
            AtivarUI(false);
            ataqueIniciado = false;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // An object that was spawned but not yet thrown is destroyed, and municaoAtual goes up by
        // one for it.
        if (this.armamentoInstancia != null)
        {
            Destroy(armamentoInstancia);
            this.municaoAtual++;
        }
        this.armamentoInstancia = null;
        this.tempoPressionado = 1f;
        if(!photonView.IsMine)
            return;

        AtivarUI(false);
        ataqueIniciado = false;
    }

    private void AtivarUI(bool ativar)
    {
        if(forcaUI)
        {
            // The UI is hidden by scaling it to zero rather than by deactivating it. The slider is
            // set to zero in both cases.
            Vector3 scale = ativar ? Vector3.one : Vector3.zero;
            forcaSlider.value = 0;
            forcaUI.transform.localScale = scale;
        }
        
    }

    public override void FinalizarAtaque()
    {
    }

    public override void Especial()
    {
    }
}
