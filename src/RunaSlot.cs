/*
 * Drives a rune slot that has two roles. As an inventory entry (slotSelecao false) it shows a rune
 * and its count, and a click equips the rune. As a selection slot (slotSelecao true) a click opens
 * the inventory or unequips by index. Inventory entries get their data from SetRunaData, and
 * selection slots get theirs from SetRuna. Both paths reapply the look for the current character
 * through OnCharacterChanged, which also runs on the static PersonagemAlterado event and on each
 * enable. Clicks are ignored until one end of frame has passed after the slot is enabled.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RunaSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    [Header("Visual")]
    public Button button;
    public RectTransform rectTransform;
    public Text textName;
    public Text textTotal;
    public Image runeIcon;
    public Shadow[] shadows;

    [Header("Cores")]
    public Color colorDefault;
    public Color colorTextDefault;
    public Color colorEmpty;
    public Color colorIncompatible;
    public Color colorTextIncompatible;

    [Space(10)]
    public bool slotSelecao = false;

    RunaData runaData;
    int indexSlot;

    bool canClick = false;
    /// <summary>
    /// Starts as true to match the default colours, so the visuals change only once a rune turns
    /// out to be incompatible.
    /// </summary>
    private bool validState = true; //se é tudo valido ou são runas de outros persoangens

    void Awake()
    {
        // The subscription is added in Awake and removed in OnDestroy, so the slot also receives
        // character changes while it is disabled.
        SelecaoPersonagem.PersonagemAlterado += OnCharacterChanged;
    }

    void Start()
    {
        if (slotSelecao)
        {
            // A selection slot never shows a count. It starts with the empty look only if no rune
            // was assigned before Start ran.
            bool isEmptyData = runaData == null;
            textTotal.gameObject.SetActive(false);
            textName.gameObject.SetActive(!isEmptyData);
            if (isEmptyData) SetEmptyVisual(true);
        }
        button.onClick.AddListener(OnSlotClick);
    }

    public void SetRunaData(RunaData runaData)
    {
        this.runaData = runaData;
        RefreshText();
        runeIcon.sprite = runaData.Runa.GetSprite();
        RefreshTotal(runaData.Quantidade);
        // Reapplies compatibility for the current character, because the new rune may not match
        // the cached validState.
        OnCharacterChanged(InventarioRunas.Instance.Personagem);

        if (gameObject.activeInHierarchy)
        {
            Sequence sequence = DOTween.Sequence();
            // The scale snaps to zero and then grows to 1 over 0.15 s. This pop-in is skipped
            // while the slot is inactive in the hierarchy.
            sequence.Append(transform.DOScale(0f, 0f));
            sequence.Append(transform.DOScale(1f, 0.15f));
            sequence.Play();
        }
    }

    public void RefreshText()
    {
        if (runaData != null)
        {
            textName.text = runaData.Runa.GetNome();
        }
    }

    public void RefreshTotal(int total)
    {
        // For a total of 3 this produces the rich text "<size=16>x </size>3", which is a smaller x
        // in front of the count.
        textTotal.text = string.Format("<size=16>x </size>{0}", total);

        if (gameObject.activeInHierarchy)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(textTotal.transform.DOScale(1.5f, 0.1f));
            sequence.Append(textTotal.transform.DOScale(1f, 0.1f));
            sequence.Play();
        }
    }

    public void SetRuna(Runa runa, int indexSlot)
    {
        // An ID of -1 is handled like null: the slot is cleared to the empty sprite and the empty
        // colour.
        if (runa != null && runa.ID != -1)
        {
            runaData = new RunaData(runa);
            this.indexSlot = indexSlot;

            SetEmptyVisual(false);

            OnCharacterChanged(InventarioRunas.Instance.Personagem);

            textName.text = runa.GetNome();
            runeIcon.sprite = runa.GetSprite();
            textName.gameObject.SetActive(true);
            if (gameObject.activeInHierarchy)
            {
                ScaleEffect(1.1f);
            }
        }
        else
        {
            // Once runaData is null, OnCharacterChanged returns early and the hover handlers send
            // null details.
            runaData = null;
            runeIcon.sprite = InventarioRunas.Instance.spriteRunaVazia;
            textName.gameObject.SetActive(false);
            SetEmptyVisual(true);
            if (gameObject.activeInHierarchy)
            {
                ScaleEffect(0.9f);
            }
        }
    }

    void OnSlotClick()
    {
        // canClick stays false from OnDisable until WaitForClick reaches the end of a frame after
        // the next enable.
        if (!canClick) return;
        if (slotSelecao)
        {
            // When the inventory is open, clicking a filled slot unequips its index and clicking
            // an empty slot does nothing. When the inventory is closed, any click opens it.
            if (InventarioRunas.Instance.Aberto)
            {
                if (runaData != null) InventarioRunas.Instance.Desequipar(indexSlot);
                return;
            }
            InventarioRunas.Instance.AbrirInventario(true);
            return;
        }

        if (runaData != null)
        {
            InventarioRunas.Instance.Equipar(runaData.Runa);
            ScaleEffect(0.9f);
        }
    }

    /// <param name="empty">true -> cor de vazio, false -> cor default</param>
    private void SetEmptyVisual(bool empty)
    {
        var colors = button.colors;
        // A filled slot keeps its compatibility colour. For example, validState false gives
        // colorIncompatible and not colorDefault.
        colors.normalColor = empty ? colorEmpty : (validState ? colorDefault : colorIncompatible);
        button.colors = colors;
    }

    /// <summary>
    /// Muda o visual da runa quando o personagem é trocado na seleção.
    /// </summary>
    /// <param name="character">Personagem selecionado</param>
    private void OnCharacterChanged(int character)
    {
        if (runaData == null) return;
        bool validOnCurrentCharacter = runaData.Runa.Permitido(character);

        // alguma coisa mudou
        if (validOnCurrentCharacter != validState)
        {
            // Only a flip is applied. If a new rune has the same validity as the cached state, the
            // current colours, shadows and alpha stay as they are.
            validState = validOnCurrentCharacter;
            var colors = button.colors;
            colors.normalColor = validOnCurrentCharacter ? colorDefault : colorIncompatible;
            button.colors = colors;
            textName.color = validOnCurrentCharacter ? colorTextDefault : colorTextIncompatible;
            textTotal.color = validOnCurrentCharacter ? colorTextDefault : colorTextIncompatible;
            foreach (Shadow sh in shadows)
            {
                sh.enabled = validOnCurrentCharacter;
            }
            // An incompatible rune fades its icon to half alpha over 0.1 s, and its shadows are
            // switched off with it.
            runeIcon.DOFade(validOnCurrentCharacter ? 1f : 0.5f, 0.1f);

        };
    }

    public void ScaleEffect(float endValue)
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(endValue, 0.1f));
        sequence.Append(transform.DOScale(1f, 0.1f));
        sequence.Play();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // For an empty slot, runaData?.Runa passes null, which is the same value the exit handler
        // uses to clear the details.
        InventarioRunas.Instance.ShowDetails(runaData?.Runa);
        SoundManager.Instance.PlaySFX(94, 0.4f, 1.3f);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        InventarioRunas.Instance.ShowDetails(null);
    }

    public void OnSelect(BaseEventData eventData)
    {
        InventarioRunas.Instance.ShowDetails(runaData?.Runa);
        SoundManager.Instance.PlaySFX(94, 0.4f, 1.3f);
        // Only inventory entries snap the scroll view; selection slots skip it.
        if (!slotSelecao)
        {
            InventarioRunas.Instance.SnapScrollView(rectTransform);
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        InventarioRunas.Instance.ShowDetails(null);
    }

    IEnumerator WaitForClick()
    {
        yield return new WaitForEndOfFrame();
        canClick = true;
    }

    void OnEnable()
    {
        StartCoroutine(WaitForClick());
        // Compatibility is reapplied on every enable, next to the delayed click unlock.
        OnCharacterChanged(InventarioRunas.Instance.Personagem);
    }

    void OnDisable()
    {
        canClick = false;
    }

    void OnDestroy()
    {
        SelecaoPersonagem.PersonagemAlterado -= OnCharacterChanged;
    }
}
