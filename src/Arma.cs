/*
 * Abstract weapon component that tracks magazine and reserve ammo, gates attacks behind a cooldown
 * timer, and builds the attack ray from the mouse hit point, the player's facing, or the nearest
 * enemy. Awake seeds the ammo counters from inspector values and, online, reads the inventory slot
 * from the instantiation data. Init then binds the owner's animator, movement, HUD crosshair and
 * ammo UI, and sets initiated. Online, OnEnable polls until the game and round are ready, places
 * the weapon in the owner's inventory, and calls Init. UI and crosshair work is skipped unless the
 * PhotonView is local and Init has run.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public abstract class Arma : MonoBehaviour {
    public int dano = 20;

    public int municaoMaxima = 150;
    public bool utilizaPente = true;
    public bool utilizaMunicao = true;
    public int municaoPente = 30;
    public float tempoAtaque = 0.25f;
    public bool permiteUpgrade = true;
        
    [Header("UI")]
    public Sprite icone;
    public Sprite spriteCrosshair;
    public string NOME_KEY;

    [Header("Parametros")]
    public Transform armaRoot;
    public bool municaoInfinita = false;
    /// <summary>
    /// Keeps the starting maximum so every ammo upgrade adds half of the original value rather than
    /// half of the upgraded one.
    /// </summary>
    private int municaoMaximaInicial;
    /// <summary>
    /// Reserve rounds outside the magazine; only meaningful when utilizaPente is true.
    /// </summary>
    private int municaoRestante;
    public int municaoAtual;
    protected float timer;
    /// <summary>
    /// Stays true for 0.15 s while the empty sound plays, so repeated triggers don't stack the
    /// sound.
    /// </summary>
    private bool tocandoClipSemMunicao;
    private int danoInicial;

    [HideInInspector]
    public bool estaAtacando;
    [HideInInspector]
    public int upgradesDano;
    [HideInInspector]
    public int upgradesMunicao;
    [HideInInspector]
    public int upgradesFireRate;

    protected bool initiated;
    protected IdentificadorPlayer identificador;
    protected Animator anim;
    protected MovimentoJogador movimentoJogador;
    protected Transform transformJogador;
    protected RectTransform crosshairJoystick;
    private Image imgCrosshair;
    protected Camera cam;
    private Ray rayCrosshair;
    private Vector3 playerPos;
    private Vector3 crosshairPos;

    protected Ray ataqueRay;
    private LayerMask mascaraMira;
    protected RaycastHit miraHit;
    private Vector3 armaAteMouse;
    private Ray camRay;

    [Header("Audio")]
    public int clipIdSemMunicao = 41;

    [HideInInspector]
    public Municao municaoUI;

    protected Vector3 look;
    protected bool attackPressing;
    protected bool usingJoystick;

    protected PhotonView photonView;
    private int slotInventario;

    /// <summary>
    /// Localized display name looked up by NOME_KEY.
    /// </summary>
    public string Nome => Idioma.Instance.GetText(NOME_KEY);

    protected virtual void Awake() {
        municaoRestante = municaoMaxima; 
        municaoMaximaInicial = municaoMaxima;
        // Starting the timer at tempoAtaque lets the first attack pass the cooldown check at once.
        timer = tempoAtaque;

        if (utilizaPente) {
            municaoAtual = municaoPente;
        }
        else {
            municaoAtual = municaoMaxima;
        }

        if (photonView == null) {
            photonView = GetComponent<PhotonView>();
        }

        if(PhotonNetwork.OfflineMode == false) {
            // Online, the first instantiation data element must be the inventory slot as an int.
            slotInventario = (int)photonView.InstantiationData[0];
        }
    }

    // Inicializa variaveis dependentes de router dos players. Deve ser chamado com o arma instantiat do player presente na scene.
    public virtual void Init() {
        anim = GetComponentInParent<Animator>();
        identificador = anim.GetComponent<IdentificadorPlayer>();
        movimentoJogador = anim.GetComponent<MovimentoJogador>();
        transformJogador = anim.transform;

        if (photonView == null) {
            photonView = GetComponent<PhotonView>();
        }

        if (photonView.IsMine) {
            int idJogador = identificador.IdJogadorRef;
            // HUD objects are found by names and tags prefixed with the player id, and only for
            // the local owner, so remote copies leave them null.
            municaoUI = GameObject.FindGameObjectWithTag($"{idJogador}_Inventario").GetComponentInChildren<Municao>();
            crosshairJoystick = GameObject.Find("HUDCanvas").transform.Find($"{idJogador}_CrosshairJoystick").GetComponent<RectTransform>();
            imgCrosshair = crosshairJoystick.GetComponent<Image>();
            cam = Camera.main;
            // Limits aiming raycasts and the nearest-enemy search to the Chao and Atiravel layers.
            mascaraMira = LayerMask.GetMask("Chao") | LayerMask.GetMask("Atiravel");
        }

        // Must be set before AtualizarUI and InicializarCrosshair, which return early while
        // initiated is false.
        initiated = true;
        AtualizarUI();
        InicializarCrosshair();
    }

    protected virtual void Start() {
        danoInicial = dano;
    }
        
    private System.Collections.IEnumerator ChecarInit() {
        while (!initiated) {
            if (GameManager.Instance && GameManager.Instance.IsReady && RoundManager.Instance != null && RoundManager.Instance.AllPlayersReadyToSpawn()) {                
                // Actor numbers start at 1, so actor 1 maps to inventory index 0.
                int index = photonView.Owner.ActorNumber - 1;
                if (GameManager.Instance.IsReady && GameManager.Instance.inventarioJogadores[index] != null) {
                    // Ajusta a Instantiation da Arma com a posição atual no Inventário
                    GameManager.Instance.inventarioJogadores[index].PosicionarArma(armaRoot, slotInventario, this);
                    Init();
                }
            }
            // The loop ends once Init has set initiated.
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void UpdateLookData(Vector2 look) {
        this.look = look;
    }

    public void UpdateAttackPressing(bool attackPressing) {
        this.attackPressing = attackPressing;
    }

    public virtual void UpdateUsingJoystick(bool usingJoystick) {
        this.usingJoystick = usingJoystick;
    }

    public virtual void TentarAtacar() {
        // Attacks only when no attack is running, the cooldown has elapsed and the game is not
        // paused (timeScale 0).
        if (!estaAtacando && timer >= tempoAtaque && Time.timeScale != 0f) {
            if (!municaoInfinita) {
                if (utilizaPente) {
                    // An empty magazine reloads within the same trigger press; if the reserve is
                    // also empty, Recarregar plays the empty sound and the attack is cancelled.
                    if (municaoAtual == 0) {
                        if (!Recarregar()) return;
                    }
                }
                else {
                    if(municaoAtual == 0) {
                        if (!tocandoClipSemMunicao) { StartCoroutine(TocarClipSemMunicao()); } // Chama apenas a primeira vez no ultimo tiro
                        return;
                    }
                }
                // The shot consumes one round after any reload; with reserve 45 and a 30 round
                // magazine, an empty magazine becomes 30 (reserve 15) and then 29.
                municaoAtual--;
                AtualizarUI();
            }
            timer = 0;
            IniciarAtaque();
        }
    }

    protected bool Recarregar() {
        // A partial reserve fills the magazine only partly: with reserve 12 and a 30 round
        // magazine, the magazine gets 12 and the reserve drops to 0.
        if (municaoRestante >= municaoPente) {
            municaoRestante -= municaoPente;
            municaoAtual = municaoPente;
            return true;
        }
        else if (municaoRestante > 0) {
            municaoAtual = municaoRestante;
            municaoRestante = 0;
            return true;
        }
        else {
            if (!tocandoClipSemMunicao) { StartCoroutine(TocarClipSemMunicao()); }
            return false;
        }
    }

    public virtual void AtualizarUI() {
        if (!photonView.IsMine || !initiated) { return; }
        if (municaoInfinita) {
            municaoUI.MunicaoInfinita();
        }
        else if (utilizaPente) {
            municaoUI.AtualizarMunicao(municaoAtual, municaoRestante);
        }
        else { municaoUI.AtualizarMunicao(municaoAtual); }
    }

    /// <summary>
    /// Refills both counters; with a magazine this gives a full reserve plus a full magazine.
    /// </summary>
    public virtual void MunicaoMaxima() {
        if (utilizaPente) {
            municaoRestante = municaoMaxima;
            municaoAtual = municaoPente;
        }
        else { municaoAtual = municaoMaxima; }
        AtualizarUI();
    }

    public void UpgradeMunicao() {
        // With an initial 150, each upgrade adds 75 (150, 225, 300) and then refills all ammo.
        municaoMaxima += municaoMaximaInicial / 2;
        MunicaoMaxima();
    }

    public void AjustarDano(int aumento) {
        dano += aumento;
    }

    public virtual void UpgradeDano() {
        // Adds the damage captured in Start: 20 becomes 40, then 60.
        dano = dano + danoInicial;
    }

    public virtual void AjustarTempoAtaque(float tempo) {
        // A change that would take the interval below 0.074 s is ignored entirely, not clamped.
        if (tempoAtaque + tempo >= 0.074f) { tempoAtaque += tempo; }        
    }

    private System.Collections.IEnumerator TocarClipSemMunicao() {
        tocandoClipSemMunicao = true;
        // An id of -1 disables the sound but keeps the 0.15 s guard.
        if (clipIdSemMunicao != -1) {
            SoundManager.Instance.PlaySFXAt(clipIdSemMunicao, transform.position, 1f, 1f, 0.1f, 1f, 3f);
        }
        yield return new WaitForSeconds(0.15f);
        tocandoClipSemMunicao = false;
    }

    public virtual void SetMunicaoInfinita(bool municaoInfinita) {
        this.municaoInfinita = municaoInfinita;
    }

    protected void InicializarCrosshair() {
        // The inactive check keeps the crosshair from showing for a weapon that is not equipped.
        if (!photonView.IsMine || !initiated || !gameObject.activeInHierarchy) { return; }
        imgCrosshair.sprite = spriteCrosshair;
        crosshairJoystick.gameObject.SetActive(true);
    }

    public void ToggleCrosshairVisibility(bool show) {
        if (!photonView.IsMine || !initiated) { return; }
        crosshairJoystick.gameObject.SetActive(show);
    }

    protected void PosicionarCrosshair() {
        if (!photonView.IsMine) return;
        if (usingJoystick) {
            rayCrosshair.origin = transform.position;
            rayCrosshair.direction = anim.transform.forward;
            playerPos = cam.WorldToScreenPoint(rayCrosshair.origin);
            // Projects a point 9 units ahead and caps its screen offset at 2000 / orthographicSize
            // pixels; a size of 10 allows 200 pixels.
            crosshairPos = cam.WorldToScreenPoint(rayCrosshair.GetPoint(9f));
            crosshairJoystick.position = playerPos + Vector3.ClampMagnitude(crosshairPos - playerPos, 2000f * (1f / cam.orthographicSize));
        }
        else { crosshairJoystick.position = look; }
    }

    protected void Mirar() {
        if (!photonView.IsMine) { return; }
        PosicionarCrosshair();
        // For the mouse, the camera ray through the cursor may hit within 150 units; the attack
        // direction then points from the weapon to the hit, otherwise it stays transform.forward.
        if (!usingJoystick) {
            ataqueRay.origin = transform.position;
            ataqueRay.direction = transform.forward;
            camRay = cam.ScreenPointToRay(look);
            if(Physics.Raycast(camRay, out miraHit, 150f, mascaraMira)) {
                armaAteMouse = miraHit.point - transform.position;
                ataqueRay.direction = armaAteMouse;
            }
        }
        else {
            // A joystick without auto-aim releases controlled rotation and aims along the player's
            // facing.
            if (!Opcoes.Instance.AutoAim) {
                ataqueRay.origin = transform.position;
                ataqueRay.direction = anim.transform.forward;
                movimentoJogador.SetRotacaoControlada(false);
                return;
            }

            // Auto-aim turns the player toward the nearest enemy within 15 units, and the attack
            // ray then follows the player's forward.
            Transform inimigoMaisProximo = InimigoManager.Instance.GetInimigoMaisProximo(transform, mascaraMira, 15f);
            if (inimigoMaisProximo != null) {
                movimentoJogador.SetRotacaoControlada(true);
                movimentoJogador.Virar(inimigoMaisProximo.position);
            }
            else { movimentoJogador.SetRotacaoControlada(false); }

            ataqueRay.origin = transform.position;
            ataqueRay.direction = transformJogador.forward;
        }
    }

    // Resets armas no Respawn se o player não puder atacar durante o respawn.
    protected virtual void OnEnable() {
        tocandoClipSemMunicao = false;
        InicializarCrosshair();

        // Offline, this polling is never started.
        if (!PhotonNetwork.OfflineMode & !initiated) {
            StartCoroutine(ChecarInit());
        }
    }

    protected virtual void OnDisable() {
        // Clears the flag so a weapon that is disabled mid-attack is not stuck attacking when
        // re-enabled.
        estaAtacando = false;
    }

    protected virtual void OnDestroy() {
    }

    /// <summary>
    /// Called by TentarAtacar after the cooldown and ammo checks pass.
    /// </summary>
    public abstract void IniciarAtaque();
    public abstract void Atacar();
    public abstract void FinalizarAtaque();
    public abstract void Especial();
    public abstract void OnAttack();
    public abstract void OnAttackCanceled();
}
