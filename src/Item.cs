/*
 * Abstract shop entry paid from the player's coin balance. TentarComprar spends through
 * MoedaManager, plays the matching sound and, on success, calls the subclass's Comprar. Name and
 * description come from Idioma, using idiomaKey with the _NOME and _DESC suffixes. RefreshUI runs
 * on every enable and shows the price, masked when secreto, colored by whether the balance covers
 * it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class Item : MonoBehaviour {
    [Header ("Compra")]
    public int preco;
    public string productId;

    public string Nome {
        get { return Idioma.Instance.GetText (idiomaKey + "_NOME"); }
    }
    public string Descricao {
        get { return Idioma.Instance.GetText (idiomaKey + "_DESC"); }
    }

    [Header ("Detalhes")]
    public string idiomaKey;

    [Header ("Audio")]
    public int clipIdComDinheiro;
    public int clipIdSemDinheiro;

    [Header ("Visual")]
    [Tooltip ("Display que possui um Text como children")]
    public GameObject precoDisplay;
    public Text precoTexto;
    public Color corInsuficiente;
    public Color corSuficiente;

    [Header ("Especial")]
    public bool secreto;

    public bool TentarComprar ()
    {
        if (MoedaManager.Instance.GastarSaldoJogador (preco))
        {
            SoundManager.Instance.PlaySFX (clipIdComDinheiro, 0.8f, 1f, 0f);
            Comprar ();
            return true;
        }
        SoundManager.Instance.PlaySFX (clipIdSemDinheiro, 0.8f, 1f, 0f);
        return false;
    }
    protected abstract void Comprar ();   

    public abstract void ComprarIAP();

    public virtual void RefreshUI ()
    {
        precoTexto.text = secreto ? "????" : preco.ToString ();
        // A balance equal to the price counts as affordable, because only a price above the
        // balance selects corInsuficiente.
        precoTexto.color = preco > MoedaManager.Instance.saldoJogador ? corInsuficiente : corSuficiente;
    }

    protected virtual void OnEnable() {
        RefreshUI ();
    }
}
