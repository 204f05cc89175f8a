/*
 * One button in the skin list. SetSkin stores the skin and its ownership, loads the pattern sprite
 * from Resources/Sprites/Skins and shows a price only for an unowned, non-free skin. Selecting the
 * button through the EventSystem hands the skin to SkinSelection.Instance for preview and scrolls
 * the list to it. RefreshPriceColor tints the price whenever the coin balance is below it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkinSlot : MonoBehaviour, IPointerEnterHandler, ISelectHandler
{
    public Skin Skin { get; private set; }
    public bool Owned { get; private set; }
    public int Character
    {
        get
        {
            return Skin.Character;
        }
    }

    [Header("UI")]
    public RectTransform rectTransform;
    public Image imagePattern;
    public Text textPrice;
    public GameObject priceDisplay;
    public Color colorMoneyLow;
    private Color colorMoneyDefault;

    public void SetSkin(Skin skin, bool owned)
    {
        Skin = skin;
        Owned = owned;

        imagePattern.sprite = Resources.Load<Sprite>("Sprites/Skins/" + skin.Reference);
        // The text's colour before any tinting is kept as the "affordable" colour that
        // RefreshPriceColor switches back to.
        colorMoneyDefault = textPrice.color;

        if (!owned && skin.Price > 0)
        {
            textPrice.text = skin.Price.ToString();
            RefreshPriceColor();
        }
        else
        {
            priceDisplay.SetActive(false);
        }
    }

    public void SetOwned(bool owned)
    {
        Owned = owned;
        priceDisplay.SetActive(!owned);
    }

    public void RefreshPriceColor()
    {
        // A hidden price means the skin is owned or free, so there is nothing to tint.
        if (priceDisplay.activeInHierarchy)
        {
            textPrice.color = MoedaManager.Instance.saldoJogador >= Skin.Price ? colorMoneyDefault : colorMoneyLow;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SoundManager.Instance.PlaySFX(94, 0.4f, 1.3f, 0f);
    }

    public void OnSelect(BaseEventData eventData)
    {
        SkinSelection.Instance.PreviewSkin(Skin, Owned, this);
        SkinSelection.Instance.SnapScrollView(rectTransform);

        SoundManager.Instance.PlaySFX(2, 0.3f, 1.3f, 0f);
    }
}
