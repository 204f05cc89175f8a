/*
 * Drives round progression: each new round raises the round number, shows it with an animated
 * label and recomputes the enemy and hazard values that other components read through the
 * properties. Offline, Start begins the match at once. Online, each client publishes a ready flag
 * as a player property; once every player has it, the master client starts the match and
 * broadcasts a reliable event, and that event makes every client, itself included, run NextRound.
 * Most values are cubic polynomials of the round number added to an inspector base value, some
 * scaled by GameManager's co-op factor and most of them capped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Photon.Pun;
using ExitGames.Client.Photon;
using Photon.Realtime;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class RoundManager : MonoBehaviourPunCallbacks, IOnEventCallback {
    
    [Header("UI")]
    public Text texto;
    public GameObject msgInicio;

    [Header("Params")]
    public int roundAtual;

    [Header("Valores Base - Round Inicial")][Space][Header("Inimigos")]
    public int numeroInimigos = 5;
    public int vidaInimigo = 50;
    public float velocidadeInimigo = 4.5f;
    public float tempoSpawn = 1f;

    public int danoAdicionalBase = 0;

    [Header("Probabilidades")][Header("Cocô")]
    public float danoCoco = 5;
    public float probCoco = 10;
    public int roundCoco = 1;

    [Header("Guerreira")]
    public float multDelayBase = 0.25f;

    private Inimigo[] inimigos;

    private int totalInimigos;
    public int TotalInimigos {
        get {
            return totalInimigos;
        }
    }
    private int vidaMaximaInimigo;
    public int VidaInimigo {
        get {
            return vidaMaximaInimigo;
        }
    }
    private float velocidadeMaxima;
    public float VelocidadeInimigo {
        get {
            return velocidadeMaxima;
        }
    }

    private int danoCocoAtual;

    private float probCocoAtual;
    public bool Cagar {
        get {
            // Each read is a fresh roll, so two reads can disagree. Until roundCoco is reached
            // probCocoAtual is still 0, so no roll of 1 or more passes.
            if (Random.Range(1, 100) <= probCocoAtual) {
                return true;
            } else {
                return false;
            }
        }
    }

    private float tempoSpawnAtual;
    public float TempoSpawnInimigo {
        get {
            return tempoSpawnAtual;
        }
    }
    
    public int RandomInimigo {
        get {
            // Weighted pick: a value in [0, total] walks down the enemies' weights until it falls
            // inside one. With weights 2, 3 and 5 (total 10), a draw of 4.2 passes the first
            // (leaving 2.2) and lands in the second, giving index 1. A draw that outlasts every
            // weight falls back to 0.
            float rand = Random.value * probTotalInimigos;

            for(int index = 0; index < inimigos.Length; index++) {
                if (rand < inimigos[index].Probabilidade) {
                    return index;
                }
                rand -= inimigos[index].Probabilidade;
            }
            return 0;
        }
    }

    public int DanoCoco {
        get {
            return danoCocoAtual;
        }
    }

    private int danoInimigoAdicional;
    public int DanoInimigoAdicional {
        get {
            return danoInimigoAdicional;
        }
    }

    private int maxInimigosSimultaneos;
    public int MaxInimigosSimultaneos {
        get {
            return maxInimigosSimultaneos;
        }
    }

    private float multDelayAtual;
    public float MultiplicadorDelay {
        get {
            return multDelayAtual;
        }
    }

    private float probTotalInimigos;

    private int limiteInimigos;
    private int tamFonte;

    public const string READY_TO_SPAWN = "playerReadySpawn";
    private readonly byte NextRoundEvent;

    public static RoundManager Instance;

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        this.inimigos = InimigoManager.Instance.inimigos;
        // Decremented once so that the first NextRound increment lands back on the inspector's
        // starting round.
        this.roundAtual--;
        this.tamFonte = this.texto.fontSize;
        // This ceiling on simultaneous enemies (24 offline, 18 online) is applied after the co-op
        // scaling in NextRound.
        this.limiteInimigos = (PhotonNetwork.OfflineMode)? 24 : 18;

        if (PhotonNetwork.OfflineMode) {
            IniciarPartida();
        } else {
            // Online, the match waits here: setting this property raises OnPlayerPropertiesUpdate
            // on every client, and play starts once all players have set it.
            Hashtable playerProperties = new Hashtable() { { READY_TO_SPAWN, true } };
            PhotonNetwork.LocalPlayer.SetCustomProperties(playerProperties);
        }
    }

    private void IniciarPartida() {
        this.msgInicio.SetActive(true);
        this.StartNextRound();
        InimigoManager.Instance.StartSpawn();
    }

    public void StartNextRound() {
        if (PhotonNetwork.OfflineMode) {
            NextRound();
        } else {
            // Only the master raises the event. ReceiverGroup.All delivers it back to the sender
            // too, so every client, master included, advances through OnEvent.
            if(PhotonNetwork.IsMasterClient) {
                RaiseEventOptions options = new RaiseEventOptions { Receivers = ReceiverGroup.All };
                SendOptions sendOptions = new SendOptions { Reliability = true };
                PhotonNetwork.RaiseEvent(NextRoundEvent, null, options, sendOptions);
            }
        }
    }

    private void NextRound() {
        this.roundAtual++;
        
        GameManager.Instance.OnNextRound(this.roundAtual);
        
        this.texto.text = this.roundAtual + "";
        StartCoroutine(AvisarProximoRound());

        float fatorCoop = GameManager.Instance.FatorCoop;

        // Example at round 10 with the defaults: 0.05 + 7.5 + 7 + 5 = 19.55 enemies, multiplied by
        // the co-op factor and then rounded.
        float totalInimigosCalculo = 0.00005f * Mathf.Pow(this.roundAtual, 3) 
                                + 0.075f * Mathf.Pow(this.roundAtual, 2) 
                                + 0.7f * this.roundAtual 
                                + numeroInimigos;

        this.totalInimigos = Mathf.RoundToInt(totalInimigosCalculo * fatorCoop);

        float tempoSpawnCalculo = -0.00005f * Mathf.Pow(this.roundAtual, 3)
                                    - 0.002f * Mathf.Pow(this.roundAtual, 2)
                                    - 0.05f * this.roundAtual
                                    + tempoSpawn;

        // The spawn interval shrinks as rounds rise but never drops below 0.1 seconds. At round 10
        // with base 1 it is 1 − 0.05 − 0.2 − 0.5 = 0.25.
        this.tempoSpawnAtual = Mathf.Max(tempoSpawnCalculo, 0.1f);

        // Rounded twice, before and after the co-op factor, then capped by limiteInimigos. At
        // round 10 the polynomial gives 20 + 2 + 0.3 + 6 = 28.3, so 28, which a factor of 1 leaves
        // at 28 and the cap cuts to 24 offline or 18 online.
        this.maxInimigosSimultaneos = Mathf.RoundToInt(0.02f * Mathf.Pow(this.roundAtual, 3)
                                        + 0.02f * Mathf.Pow(this.roundAtual, 2)
                                        + 0.03f * this.roundAtual + 6);

        this.maxInimigosSimultaneos = Mathf.RoundToInt(this.maxInimigosSimultaneos * fatorCoop);
        this.maxInimigosSimultaneos = Mathf.Min(this.maxInimigosSimultaneos, this.limiteInimigos);

        float vidaInimigoCalculo = 0.0005f * Mathf.Pow(this.roundAtual, 3)
                                    + 0.5f * Mathf.Pow(this.roundAtual, 2)
                                    + 0.8f * this.roundAtual
                                    + vidaInimigo;

        float velocidadeInimigoCalculo = 0.0003f * Mathf.Pow(this.roundAtual, 3)
                                            + 0.008f * Mathf.Pow(this.roundAtual, 2)
                                            + 0.05f * this.roundAtual
                                            + velocidadeInimigo;

        // The bonus is rounded before danoAdicionalBase is added, and the sum is capped at 100
        // further down.
        this.danoInimigoAdicional = Mathf.RoundToInt(0.003f * Mathf.Pow(this.roundAtual, 3)
                                    + 0.01f * Mathf.Pow(this.roundAtual, 2)
                                    + 0.001f * this.roundAtual) + this.danoAdicionalBase;

        // At round 10 with the default base this is 0.02 + 0.04 + 0.05 + 0.25 = 0.36, inside the
        // clamp below.
        this.multDelayAtual = 0.00002f * Mathf.Pow(this.roundAtual, 3)
                                + 0.0004f * Mathf.Pow(this.roundAtual, 2)
                                + 0.005f * this.roundAtual + this.multDelayBase;

        this.vidaMaximaInimigo = Mathf.RoundToInt(vidaInimigoCalculo);
        this.velocidadeMaxima = Mathf.Min(velocidadeInimigoCalculo, 20);

        this.danoInimigoAdicional = Mathf.Min(this.danoInimigoAdicional, 100);
        // The clamp keeps the multiplier between its base and 0.6.
        this.multDelayAtual = Mathf.Clamp(this.multDelayAtual, this.multDelayBase, 0.6f);

        // Counts rounds from roundCoco, so the chance starts at probCoco on that round and grows
        // from there up to 70. Before that round this block never sets the chance.
        if (this.roundAtual >= this.roundCoco) {
            this.probCocoAtual = 0.0005f * Mathf.Pow(this.roundAtual - this.roundCoco, 3)
                                    + 0.04f * Mathf.Pow(this.roundAtual - this.roundCoco, 2)
                                    + 0.8f * (this.roundAtual - this.roundCoco)
                                    + probCoco;

            this.probCocoAtual = Mathf.Min(this.probCocoAtual, 70);
        }

        float danoCocoCalculo = 0.0005f * Mathf.Pow(this.roundAtual, 3)
                                    + 0.01f * Mathf.Pow(this.roundAtual, 2)
                                    + 0.01f * this.roundAtual
                                    + danoCoco;

        this.danoCocoAtual = Mathf.RoundToInt(danoCocoCalculo);
        this.danoCocoAtual = Mathf.Min(this.danoCocoAtual, 100);

        // Reset before summing so the new round's weights replace the old total instead of adding
        // to it.
        this.probTotalInimigos = 0;
        foreach(Inimigo i in inimigos) {
            this.probTotalInimigos += i.CalcularProbabilidade(this.roundAtual);
        }
    }

    /// <summary>
    /// Each phase runs about four seconds, but Lerp clamps its t to 1, so size and color reach
    /// their target after one second and hold for the rest.
    /// </summary>
    private IEnumerator AvisarProximoRound() {
        SoundManager.Instance.PlaySFX(13, 0.4f, 1f, 0);

        Color corDestaque = new Color(0.95f, 0.1f, 0.26f, 1f);
        float delta = 0f;

        // ZOOM IN
        while(delta <= 4f) {
            texto.fontSize = (int) Mathf.Lerp(tamFonte, tamFonte + 20, delta);
            texto.color = Color.Lerp(Color.white, corDestaque, delta);
            delta += Time.deltaTime;
            yield return null;
        }

        // The 200-point bonus is given between the two phases and skipped for rounds up to 1.
        if (this.roundAtual > 1) {
            Score.Instance.AddScoreTodos(200, true);
        }

        // ZOOM OUT
        delta = 0f;
        while(delta <= 4f) {
            texto.fontSize = (int) Mathf.Lerp(tamFonte + 20, tamFonte, delta);
            texto.color = Color.Lerp(corDestaque, Color.white, delta);
            delta += Time.deltaTime;
            yield return null;
        }
    }

    public void ReposicionarTextoRound(Vector3 novaPosicao) {
        RectTransform rt = this.texto.transform.parent.GetComponent<RectTransform>();
        // Keeps x and z and places the label's parent one rect height below the given y.
        rt.position = new Vector3(rt.position.x, novaPosicao.y - rt.rect.height, rt.position.z);
    }

    public override void OnPlayerPropertiesUpdate(Player target, Hashtable changedProps) {
        // Runs on every client for any player's property change; only changes that include the
        // ready key are considered.
        if (changedProps.ContainsKey(READY_TO_SPAWN)) {
            if (AllPlayersReadyToSpawn()) {
                GameManager.Instance.DesabilitarEsperandoPlayersMsg();
                this.msgInicio.SetActive(true);
                // Every client shows the start message, but only the master starts the match. Its
                // StartNextRound event then reaches everyone.
                if (PhotonNetwork.IsMasterClient) {
                    IniciarPartida();
                }
            }
        }
    }

    public bool AllPlayersReadyToSpawn() {
        foreach (Player p in PhotonNetwork.PlayerList) {
            object propertieValue;
            
            // A player without the key, or with it set to false, holds back the start for
            // everyone.
            if (!p.CustomProperties.TryGetValue(READY_TO_SPAWN, out propertieValue) || !(bool) propertieValue) {
                return false;
            }
        }

        return true;
    }

    public void OnEvent(EventData photonEvent) {
        if (photonEvent.Code == NextRoundEvent) {
            NextRound();
        }
    }
}
