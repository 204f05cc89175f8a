using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Details panel of the active weapon in the inventory UI: name, icon, and damage, attack rate and
/// ammo capacity, each with its upgrade count. The coop corner layout has no room for it.
/// </summary>
public class DetalhesArma : MonoBehaviour
{
    public Text textoNome;
    public Image iconeArma;
    public Text textoDano;
    public Text textoCadencia;
    public Text textoMunicao;
    [Tooltip("Parte do painel escondida no layout do coop")]
    public GameObject infoDetalhada;

    private Arma arma;

    public void SetArmaDisplay(Arma arma)
    {
        this.arma = arma;
        RefreshDisplay();
    }

    public void RefreshDisplay()
    {
        if (arma == null) return;

        textoNome.text = arma.Nome;
        iconeArma.sprite = arma.icone;
        textoDano.text = arma.dano + Upgrades(arma.upgradesDano);
        // Attacks per second.
        textoCadencia.text = (1f / arma.tempoAtaque).ToString("0.#") + Upgrades(arma.upgradesFireRate);
        textoMunicao.text = (arma.utilizaMunicao && !arma.municaoInfinita ? arma.municaoMaxima.ToString() : "-") + Upgrades(arma.upgradesMunicao);
    }

    public void DesativarInfoCoop()
    {
        infoDetalhada.SetActive(false);
    }

    private static string Upgrades(int total)
    {
        return total > 0 ? " (+" + total + ")" : "";
    }
}
