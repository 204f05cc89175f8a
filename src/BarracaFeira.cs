/*
 * Sells one stat upgrade per stall, chosen by the upgrade field. When a local player enters the
 * trigger, the stall caches the component that upgrade changes and checks whether the held weapon
 * accepts it. If it does, the stall recomputes the price from how many of that upgrade the player
 * already owns. TentarComprar re-checks, spends score, raises the price and applies the upgrade
 * through Comprar. In offline mode, a weapon swap by the first player re-runs the check, so the
 * price and canvas follow the held weapon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Photon.Pun;
using DG.Tweening;

public class BarracaFeira : ItemPartida
{
    public enum PowerUp { DanoArma,VelocidadeJogador,TempoDisparo,Municao, VidaMaxima}
    public PowerUp upgrade;
    public GameObject canvasIncompativel;
    /// <summary>
    /// Result of the last Compativel call, which TentarComprar reads, so it must be refreshed
    /// before each purchase; it starts true so upgrades with no weapon rule can be bought.
    /// </summary>
    private bool compativel = true;
    private Inventario inventarioJogador;
    private MovimentoJogador movimentoJogador;
    private VidaJogador vidaJogador;

    protected override void Awake()
    {
        base.Awake();
        // The incompatibility canvas starts at zero scale through a zero-duration tween and stays
        // hidden until Compativel shows it.
        this.canvasIncompativel.transform.DOScale(0, 0);
    }

    protected override void Start()
    {   
        base.Start();
        if (PhotonNetwork.OfflineMode)
        {
            // Subscribed only offline and only to the first player's inventory; OnDestroy removes
            // the same handler under the same condition.
            GameManager.Instance.jogadores[0].GetComponent<Inventario>().OnArmaTrocada += OnArmaTrocada; 
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Colliders for which IsMine is false return early, so they are neither tracked in
            // jogadoresDentro nor shown a canvas.
            if (!IsMine(other))
            {
                return;
            }
            this.jogadorDentro = true;
            this.jogador = other.gameObject;
            // Components must be cached before Compativel, which reads inventarioJogador or the
            // other cached component.
            SetReferenciaComponent();
            if(Compativel()){
                VerificarPreco();
            }
            this.jogadoresDentro.Add(other.transform);
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            if (!this.IsMine(other))
            {
                return;
            }
            this.jogadoresDentro.Remove(other.transform);
            // The cached player and both canvases are cleared only once the last tracked player
            // has left.
            if (this.jogadoresDentro.Count == 0)
            {
                this.jogadorDentro = false;
                this.jogador = null;
                ShowCanvas(false);
                ShowCanvas(false, canvasIncompativel);
            }
        }
    }

    public override void TentarComprar(int indexJogador) //Funcao de referencia pro botao de compra 
    {   
        if(this.jogadorDentro == false) {
            return;
        }
        // The buyer is taken from the button's player index, not from the trigger, so components
        // are cached again for that player.
        this.jogador = GameManager.Instance.jogadores[indexJogador];
        SetReferenciaComponent();
        // In co-op the check and price are redone for this buyer, who may own a different number
        // of upgrades; otherwise the values from entering or from a weapon swap stand.
        if(GameManager.Instance.Coop && Compativel()){
            VerificarPreco();
        }
        
        // Score.Gastar receives a 1-based player number, so index 0 becomes player 1. The price
        // rises only after a successful spend, and Compativel runs after Comprar because the
        // upgrade may push the weapon out of range, for example its attack time.
        if(this.compativel == true && Score.Instance.Gastar(this.preco, indexJogador+1)) {
            AumentarPreco();
            AtualizarPrecoUI();
            SoundManager.Instance.PlaySFXAt(this.clipIdComDinheiro, this.transform.position, this.clipVolume, 1, 0, 1, 4f);
            Comprar();
            Compativel();
        }
        else {
            SoundManager.Instance.PlaySFXAt(this.clipIdSemDinheiro, this.transform.position, this.clipVolume, 1, 0, 1, 4f);
        }
    }
    public override void Comprar() {
        switch(this.upgrade){
            case PowerUp.DanoArma:
                this.inventarioJogador.UpgradeDanoArmaAtual();
            break;
            case PowerUp.VelocidadeJogador:
                this.movimentoJogador.PowerUp(1);
                movimentoJogador.upgradesVelocidade++;
            break;
            case PowerUp.TempoDisparo:
                // The type match is exact: Espada and ArmaProjetil get 0.2 added to attack time,
                // while every other weapon, including subclasses of those two, gets 0.025 taken
                // off.
                if(inventarioJogador.GetArmaAtual().GetType() == typeof(Espada) ||
                    inventarioJogador.GetArmaAtual().GetType() == typeof(ArmaProjetil))
                {
                    this.inventarioJogador.AjustarTempoAtaqueArmaAtual(0.2f);
                }
                else
                {
                    this.inventarioJogador.AjustarTempoAtaqueArmaAtual(-0.025f);
                }
            break;
            case PowerUp.Municao:
                this.inventarioJogador.UpgradeMunicaoArmaAtual();
            break;
            case PowerUp.VidaMaxima:
                // The counter feeds VerificarPreco, so the next life upgrade is priced one step
                // higher.
                this.vidaJogador.AumentarVida(50);
                this.vidaJogador.upgradesVida++;
            break;
            default:
                Debug.Log("Seleção inválida");
            break;
        }

        string eventName = "UpgradeComprado";
        var eventData = new Dictionary<string, object>
        {
            { "nome", upgrade.ToString() },
			{"round",RoundManager.Instance.roundAtual},
            {"mapa", GameManager.Instance.nomeMapa}
        };
        Analytics.CustomEvent(eventName, eventData);
    }
    private bool Compativel() {
        // Reset to true first, so VelocidadeJogador and VidaMaxima, which have no case here, are
        // always compatible.
        this.compativel = true;
        switch(this.upgrade){
            case PowerUp.DanoArma:
                this.compativel = this.inventarioJogador.GetArmaAtual().permiteUpgrade;
            break;
            case PowerUp.Municao:
                this.compativel = 
                !this.inventarioJogador.GetArmaAtual().municaoInfinita && 
                this.inventarioJogador.GetArmaAtual().permiteUpgrade && 
                this.inventarioJogador.GetArmaAtual().utilizaMunicao;
            break;
            case PowerUp.TempoDisparo:
                // Attack time must lie in [0.1, 1.6). For example, 1.55 qualifies, but after a
                // +0.2 purchase it becomes 1.75 and the stall turns incompatible.
                this.compativel = this.inventarioJogador.GetArmaAtual().permiteUpgrade 
                && this.inventarioJogador.GetArmaAtual().tempoAtaque >= 0.1f && this.inventarioJogador.GetArmaAtual().tempoAtaque<1.6f;
            break;
        }
        // Exactly one of the two canvases is shown: the buy canvas or the incompatibility one.
        ShowCanvas(compativel);
        ShowCanvas(!compativel, canvasIncompativel);
        return compativel;
    }
    private void VerificarPreco() {
        // The ordinal of the next purchase, which is the owned count plus one.
        int upgradeNumero = 1;
        switch(this.upgrade){
                case PowerUp.DanoArma:
                    upgradeNumero = this.inventarioJogador.GetArmaAtual().upgradesDano + 1;
                break;
                case PowerUp.Municao:
                    upgradeNumero = this.inventarioJogador.GetArmaAtual().upgradesMunicao + 1;
                break;
                case PowerUp.TempoDisparo:
                    upgradeNumero = this.inventarioJogador.GetArmaAtual().upgradesFireRate + 1;
                break;
                case PowerUp.VelocidadeJogador:
                    upgradeNumero = movimentoJogador.upgradesVelocidade + 1;
                break;
                case PowerUp.VidaMaxima:
                    upgradeNumero = vidaJogador.upgradesVida + 1;
                break;
        }
        // The price grows linearly with the purchase ordinal. For example, precoInicial 100, two
        // damage upgrades owned (ordinal 3) and reajuste 1.2 give RoundToInt(360) = 360.
        preco = Mathf.RoundToInt(precoInicial * upgradeNumero * GameManager.Instance.reajuste);
        AtualizarPrecoUI();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // The null check covers a first player that was destroyed before this stall.
        if (PhotonNetwork.OfflineMode && GameManager.Instance.jogadores[0] != null)
        {
            GameManager.Instance.jogadores[0].GetComponent<Inventario>().OnArmaTrocada -= OnArmaTrocada;
        }
    }

    private void OnArmaTrocada() {
        // Runs only while someone is inside, and the price is refreshed only when the new weapon
        // is compatible.
        if(this.jogadorDentro && Compativel()) {
            VerificarPreco();
        }
    }

    private void SetReferenciaComponent() {
        // Only the component this upgrade needs is fetched; the other two fields keep whatever
        // they held before.
        if(this.upgrade == PowerUp.VidaMaxima) {
            this.vidaJogador = jogador.GetComponent<VidaJogador>();
        } else if(this.upgrade == PowerUp.VelocidadeJogador) {
            this.movimentoJogador = jogador.GetComponent<MovimentoJogador>();
        }
        else {
            this.inventarioJogador = jogador.GetComponentInChildren<Inventario>();
        }
    }
}
