/*
 * Displays one rune offered in a shop and passes purchases and detail requests to the LojaRunas
 * singleton. SetRune must run before any other member, because every refresh reads the stored
 * rune. It sets the icon, name and price, colours the price against the MoedaManager balance and
 * connects the button to Buy. Pointer hover and keyboard or gamepad selection both show the rune's
 * details, and leaving either one clears them by passing null. SetAsSoldOut disables the button
 * and replaces the price with the sold-out label.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RunaLojaSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    [Header("UI")]
    public Button button;
    public RectTransform rectTransform;
    public Text textName;
    public Text textPrice;
    public Image runeIcon;
    public GameObject goldIcon;
    public Text textSoldOut;

    [Header("Cores")]
    public Color colorPriceDefault;
    public Color colorMoneyLow;

    Runa rune;
    int indexSlot;

    public bool IsSoldOut { get; private set; }

    public void SetRune(Runa rune, int indexSlot)
    {
        this.rune = rune;
        this.indexSlot = indexSlot;
        runeIcon.sprite = rune.GetSprite();
        RefreshText();
        textPrice.text = rune.Preco.ToString();
        RefreshPriceColor();
        button.onClick.AddListener(Buy);
    }

    void Buy()
    {
        LojaRunas.Instance.Comprar(rune, indexSlot);

        // The slot scales to 90% and back over 0.2 s in total as click feedback. Comprar returns
        // no result here, so the animation plays whether or not the purchase happened.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(0.9f, 0.1f));
        sequence.Append(transform.DOScale(1f, 0.1f));
        sequence.Play();
    }

    public void RefreshPriceColor()
    {
        // Equality counts as affordable: with a balance of 100 and a price of 100 the price uses
        // the default colour, while a balance of 99 gives colorMoneyLow.
        if (MoedaManager.Instance.saldoJogador >= rune.Preco)
        {
            textPrice.color = colorPriceDefault;
            return;
        }
        textPrice.color = colorMoneyLow;
    }

    public void RefreshText()
    {
        textName.text = rune.GetNome();
        textSoldOut.text = "Sold Out!";
    }

    public void SetAsSoldOut()
    {
        IsSoldOut = true;
        button.interactable = false;
        textPrice.gameObject.SetActive(false);
        goldIcon.SetActive(false);
        // The name takes the sold-out label's colour and its Shadow is switched off, so the name
        // text object needs a Shadow component.
        textName.color = textSoldOut.color;
        textName.GetComponent<Shadow>().enabled = false;
        textSoldOut.gameObject.SetActive(true);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        LojaRunas.Instance.ShowDetails(rune);
        SoundManager.Instance.PlaySFX(94, 0.4f, 1.3f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        LojaRunas.Instance.ShowDetails(null);
    }

    public void OnSelect(BaseEventData eventData)
    {
        LojaRunas.Instance.ShowDetails(rune);
        SoundManager.Instance.PlaySFX(94, 0.4f, 1.3f);
        // Only selection asks the shop to snap its scroll view to this slot's rect; hover does
        // not.
        LojaRunas.Instance.SnapScrollView(rectTransform);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        LojaRunas.Instance.ShowDetails(null);
    }
}
