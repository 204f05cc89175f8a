/*
 * Drives the skin picker menu. Start builds one SkinSlot per database skin, records which slot is
 * equipped for each character and paints the preview character models with the equipped skins.
 * Selecting a slot calls PreviewSkin, which paints the model and, for an owned skin, equips it at
 * once. Buy spends coins and saves both the owned and equipped lists. playerSkins and
 * equippedSkins are working lists taken from SaveManager, and equippedSlots is indexed by
 * character ID. When SelecaoPersonagem reports a character change, only that character's slots
 * stay visible and the equipped or first visible slot is selected again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class SkinSelection : MonoBehaviour
{
    public bool Opened => skinPanel.activeInHierarchy;

    /// <summary>
    /// characters is indexed by Skin.Character in ApplyTexture and sizes equippedSlots, so every
    /// skin's Character must be a valid index into it.
    /// </summary>
    [Header("References")]
    public GameObject[] characters;
    public GameObject[] startButtons;

    [Header("UI")]
    public GameObject skinPanel;
    public GameObject slotsPanel;
    public SkinSlot skinSlotTemplate;
    public Toggle toggleSkins;
    public SmartScroll smartScroll;
    public Button buttonBuy;
    public UIBeautify iconLocked;

    private EventSystem eventSystem;
    private UIBeautify buttonBuyUI;

    private List<SkinSlot> slots;
    private List<Skin> playerSkins;
    private List<Skin> equippedSkins;
    private SkinSlot[] equippedSlots;

    private SkinSlot selectedSlot;

    private NavigationButton[] navigationsStart;

    private ICharacterSelection characterSelection;

    public static SkinSelection Instance;

    public delegate void OnSkinEquipped();
    public static event OnSkinEquipped SkinEquipped;

    private void Awake()
    {
        // Set unconditionally, so the last SkinSelection to wake is the one SkinSlot.OnSelect
        // talks to.
        Instance = this;
        characterSelection = GetComponent<ICharacterSelection>();

        eventSystem = EventSystem.current;
        buttonBuy.onClick.AddListener(Buy);
        buttonBuyUI = buttonBuy.GetComponent<UIBeautify>();

        slots = new List<SkinSlot>();
        equippedSlots = new SkinSlot[characters.Length];

        List<NavigationButton> temp = new List<NavigationButton>();
        foreach (GameObject go in startButtons)
        {
            // Every NavigationButton on each start button is collected so EnableStartButton can
            // switch them all together.
            temp.AddRange(go.GetComponents<NavigationButton>());
        }
        navigationsStart = temp.ToArray();
    }

    private void Start()
    {
        playerSkins = SaveManager.Instance.GetSkins();
        equippedSkins = SaveManager.Instance.GetEquippedSkins();

        List<Skin> skins = SkinDatabase.Instance.FindAll();

        for (int i = 0; i < skins.Count; i++)
        {
            // Setting the template for all available skins
            SkinSlot slot = Instantiate(skinSlotTemplate, slotsPanel.transform);
            // Ownership is decided once here; after a purchase Buy updates the slot with SetOwned.
            slot.SetSkin(skins[i], Owned(skins[i]));
            slots.Add(slot);

            foreach (Skin equippedSkin in equippedSkins)
            {
                if (skins[i].ID == equippedSkin.ID)
                {
                    // Remembers the slot of each character's equipped skin so SelectFirstSlot can
                    // reselect it when the panel opens.
                    equippedSlots[equippedSkin.Character] = slot;
                }
            }
        }

        foreach (Skin equippedSkin in equippedSkins)
        {
            if (equippedSkin != null)
            {
                ApplyTexture(equippedSkin);
            }
        }

        // Removed again in OnDestroy so the static event keeps no reference to a destroyed menu.
        SelecaoPersonagem.PersonagemAlterado += OnCharacterChanged;
    }

    public void Buy()
    {
        if (selectedSlot == null)
        {
            return;  // No slot to buy
        }

        // The skin is granted only when GastarSaldoJogador returns true; otherwise an error sound
        // plays and nothing changes.
        if (MoedaManager.Instance.GastarSaldoJogador(selectedSlot.Skin.Price))
        {
            // Add this relation of skin and owner
            playerSkins.Add(new Skin(selectedSlot.Skin));
            // Equip the skin
            EquipSkin(selectedSlot.Skin);
            // Set here, since reselecting a slot that is still selected runs no OnSelect.
            equippedSlots[selectedSlot.Character] = selectedSlot;

            // Update the values in the save data
            SaveManager.Instance.SalvarSkins(playerSkins, false);
            SaveManager.Instance.SalvarSkinsEquipadas(equippedSkins, true);

            SkinEquipped?.Invoke();

            SoundManager.Instance.PlaySFX(24, 0.8f, 1f, 0f);
            // Changing this slot to owned
            selectedSlot.SetOwned(true);
            buttonBuyUI.PopOut();
            // Reselecting the slot runs OnSelect again, now with owned true, unless it is still
            // selected.
            eventSystem.SetSelectedGameObject(selectedSlot.gameObject);

            foreach (SkinSlot slot in slots)
            {
                slot.RefreshPriceColor();
            }

            // The just-bought skin is owned and equipped, so starting is allowed again.
            EnableStartButton(true);
        }
        else
        {
            SoundManager.Instance.PlaySFX(5, 0.8f, 1f, 0f);
        }
    }

    public void PreviewSkin(Skin skin, bool owned, SkinSlot slot)
    {
        ApplyTexture(skin);
        selectedSlot = slot;

        if (owned)
        {
            buttonBuyUI.PopOut();
            // Owned skins are equipped as soon as they are previewed, with no separate confirm
            // step, and saving is left to Buy or SaveSkins.
            EquipSkin(skin);

            // Here the slot is stored under the character currently shown in the selector, while
            // Buy stores it under the skin's own Character.
            int character = characterSelection.Personagem;
            equippedSlots[character] = slot;

            SkinEquipped?.Invoke();
        }
        else
        {
            buttonBuyUI.PopIn(1f);
        }

        // Previewing an unowned skin disables the start buttons' navigation until an owned skin is
        // selected, a purchase succeeds or the panel closes.
        EnableStartButton(owned);
    }

    /// <summary>
    /// Replaces every entry for the skin's character, or appends one when none exists. A list that
    /// starts with one entry per character keeps that shape.
    /// </summary>
    private void EquipSkin(Skin skin)
    {
        bool alreadyEquipped = false;

        for (int i = 0; i < equippedSkins.Count; i++)
        {
            if (equippedSkins[i].Character == skin.Character)
            {
                equippedSkins[i] = skin;
                alreadyEquipped = true;
            }
        }

        if (!alreadyEquipped)
        {
            equippedSkins.Add(skin);
        }
    }

    private void ApplyTexture(Skin skin)
    {
        // The model painted is the preview object at the skin's character index, not necessarily
        // the character currently shown.
        SkinnedMeshRenderer[] renderers = characters[skin.Character].GetComponentsInChildren<SkinnedMeshRenderer>();
        skin.ApplyTexture(renderers);
    }

    public bool Owned(Skin skin)
    {
        // Free skins count as owned without appearing in playerSkins.
        if (skin.Price == 0)
        {
            return true;
        }

        foreach (Skin item in playerSkins)
        {
            if (item.ID == skin.ID)
            {
                return true;
            }
        }

        return false;
    }

    public void SaveSkins(bool writeFile)
    {
        SaveManager.Instance.SalvarSkins(playerSkins, false);
        SaveManager.Instance.SalvarSkinsEquipadas(equippedSkins, writeFile);
    }

    public int GetEquippedSkinID(int character)
    {
        foreach (Skin equippedSkin in equippedSkins)
        {
            if (equippedSkin.Character == character)
            {
                return equippedSkin.ID;
            }
        }

        // -1 means the character has no equipped skin, matching the "no skin" value
        // SkinDatabase.FindById rejects.
        return -1;
    }

    public void OpenSkinSelection(bool value)
    {
        if (value)
        {
            foreach (SkinSlot slot in slots)
            {
                slot.RefreshPriceColor();
            }

            // Prices are recoloured first because the balance may have changed since the panel was
            // last open.
            StartCoroutine(SelectFirstSlot());
        }
        else
        {
            EnableStartButton(true);
        }
    }

    private IEnumerator SelectFirstSlot()
    {
        // Waiting to the end of the frame lets activation changes made by the caller in the same
        // frame take effect before activeInHierarchy is checked.
        yield return new WaitForEndOfFrame();

        SkinSlot equippedSlot = equippedSlots[characterSelection.Personagem];

        if (equippedSlot != null && equippedSlot.gameObject.activeInHierarchy)
        {
            eventSystem.SetSelectedGameObject(equippedSlot.gameObject);
        }
        else
        {
            // With no visible equipped slot, the first visible slot in database order is selected,
            // which also previews it through OnSelect.
            foreach (SkinSlot slot in slots)
            {
                if (slot.gameObject.activeInHierarchy)
                {
                    eventSystem.SetSelectedGameObject(slot.gameObject);
                    break;
                }
            }
        }
    }

    public void SnapScrollView(RectTransform transform)
    {
        smartScroll.SnapScroll(transform);
    }

    public void OnCharacterChanged(int character)
    {
        var characterDesbloqueado = characterSelection.PersonagemAtualDesbloqueado;

        foreach (var skin in slots)
        {
            // A locked character shows no slots at all, so nothing can be previewed or bought for
            // it.
            skin.gameObject.SetActive(skin.Character == character && characterDesbloqueado);
            skin.RefreshPriceColor();
        }

        if (characterDesbloqueado)
        {
            iconLocked.PopOut();
        }
        else
        {
            iconLocked.PopIn(1f);
            // The buy button is also hidden, since no slot of a locked character can be selected.
            buttonBuyUI.PopOut();
        }

        StartCoroutine(SelectFirstSlot());
    }

    private void EnableStartButton(bool value)
    {
        foreach (NavigationButton nav in navigationsStart)
        {
            nav.enabled = value;
        }
    }

    void OnDestroy()
    {
        SelecaoPersonagem.PersonagemAlterado -= OnCharacterChanged;
    }
}
