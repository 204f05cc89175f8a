/*
 * Runs the rune shop, with one slot per rune listed. The list starts with the runes the database
 * reports as unlocked and grows as characters are unlocked. A purchase spends coins through
 * MoedaManager and then calls InventarioRunas.AddRuna, which also saves. Personal runes can be
 * owned once, so their slots show as sold out when already owned or equipped, and are hidden after
 * buying. Opening and closing slide the frame and switch input on or off.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Coffee.UIExtensions;
using UnityEngine.Analytics;

public class LojaRunas : MonoBehaviour
{
    [Header("Visual")]
    public MenuPrincipal menuPrincipal;
    public GameObject canvas;
    public RectTransform frame;
    public CanvasGroup canvasGroup;
    public NavigationButton[] buttons;

    [Header("Visual Loja")]
    public Transform slotPanel;
    public RunaLojaSlot lojaSlot;
    public SmartScroll smartScroll;
    public EventSystem eventSystem;

    [Header("Detalhes")]
    public Image imageRuna;
    public Text textInInventory;
    public GameObject iconInventory;
    public TextBeautify textRunaNome;
    public TextBeautify textRunaDesc;
    public GameObject[] avatares;
    public Sprite spriteRunaVazia;

    // Runas loja
    List<RunaLojaSlot> slots = new List<RunaLojaSlot>();
    /// <summary>
    /// Parallel to slots: runas[i] is shown by slots[i], and both lists only grow by appending.
    /// </summary>
    List<Runa> runas;

    /// <summary>
    /// True from the start of the opening slide until that slide completes. FecharLoja reads it
    /// before hiding the canvas.
    /// </summary>
    bool opening;
    RunaDatabase database;

    public static LojaRunas Instance;

    void Awake()
    {
        database = GetComponent<RunaDatabase>();
        Instance = this;
    }

    void Start()
    {   
        runas = database.FindAllDesbloqueado();
        // Starting at index 0 builds a slot for every rune in the list.
        AddSlots(0);

        Idioma.OnIdiomaAlterado += AtualizarIdioma;
    }

    public void AbrirLoja()
    {
        menuPrincipal.PosicionarCamera(2);

        canvas.SetActive(true);

        canvasGroup.interactable = true;

        foreach (NavigationButton b in buttons)
        {
            b.enabled = true;
        }
        
        SelecionarPrimeiroSlot(true);

        opening = true;
        frame.DOAnchorPosX(0, 0.4f).OnComplete(()=>opening = false);
    }

    public void FecharLoja()
    {
        // Interaction and navigation are disabled before the slide, so no input reaches the shop
        // while it leaves.
        canvasGroup.interactable = false;
        foreach (NavigationButton b in buttons)
        {
            b.enabled = false;
        }
        
        // The frame moves out by its own width. The canvas is hidden only if no opening slide is
        // in progress, so a shop reopened during closing stays visible.
        frame.DOAnchorPosX(frame.rect.width, 0.4f).OnComplete(() => 
        {
            if(!opening)
                canvas.SetActive(false);
        });
    }

    private void AddSlots(int fromIndex)
    {
        RunaLojaSlot slot;
        // fromIndex must equal the current slot count, so slots[i] below is the slot just added
        // for runas[i].
        for (int i = fromIndex; i < runas.Count; i++)
        {
            slot = Instantiate(lojaSlot, slotPanel);
            slot.SetRune(runas[i],i);
            slots.Add(slot);

            if(runas[i].Tipo == (int) Runa.TipoRuna.PESSOAL)
            {
                // A personal rune already in the inventory or equipped is marked sold out when its
                // slot is created.
                if(InventarioRunas.Instance.ExisteNoInventario(runas[i]) || InventarioRunas.Instance.ExisteNaSelecao(runas[i]))
                {
                    slots[i].SetAsSoldOut();               
                }
            }
        }
    }

    public bool Comprar(Runa runa, int indexSlot)
    {
        // Nothing is added unless the spend succeeds. Otherwise an error sound plays and false is
        // returned.
        if(MoedaManager.Instance.GastarSaldoJogador(runa.Preco))
        {
            SoundManager.Instance.PlaySFX(1);
            InventarioRunas.Instance.AddRuna(runa.ID);
            if(runa.Tipo == (int) Runa.TipoRuna.PESSOAL)
            {
                // A bought personal rune's slot is hidden, and with a controller, focus moves to a
                // neighbouring slot that is not sold out.
                slots[indexSlot].gameObject.SetActive(false);
                if(InputUI.Instance.IsUsingJoystick)
                    SelecionarProximoSlot(indexSlot);
            }
            // The balance changed, so every slot's price colour is refreshed.
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].RefreshPriceColor();
            }
            RefreshTextInventory(runa);

            Analytics.CustomEvent("RunaComprada", new Dictionary<string, object> {
            { "nome", runa.Referencia },
            { "preco", runa.Preco },
            { "saldoJogador", MoedaManager.Instance.saldoJogador}});
            return true;
        }

        SoundManager.Instance.PlaySFX(5);
        return false;
    }

    public void ShowDetails(Runa runa)
    {
        if(runa != null)
        {
            imageRuna.sprite = runa.GetSprite();
            textRunaNome.WriteString(runa.GetNome());
            textRunaDesc.WriteString(runa.GetDescricao() + "\n" + (runa.Tipo == (int) Runa.TipoRuna.PESSOAL ? Idioma.Instance.GetText("RUNA_FORTIFICADA") : Idioma.Instance.GetText("RUNA_FRAGIL")));

            int permissao = runa.Permissoes[0]; //Runa tem apenas 1 Permissao
            for (int i = 0; i < avatares.Length; i++)
            {
                avatares[i].SetActive(i == permissao ? true : false);
            }

            // The owned count comes from TotalInInventory, which includes equipped copies.
            RefreshTextInventory(runa);
            iconInventory.SetActive(true);

            Sequence seq = DOTween.Sequence();
            seq.Append(imageRuna.transform.DOScale(1.1f, 0.1f))
            .Join(avatares[0].transform.parent.DOScale(1.1f, 0.1f))
            .Append(imageRuna.transform.DOScale(1.0f, 0.1f))
            .Join(avatares[0].transform.parent.DOScale(1.0f, 0.1f))
            .Play();
        }
        else
        {
            imageRuna.sprite = spriteRunaVazia;
            textInInventory.text = "";
            iconInventory.SetActive(false);

            textRunaNome.SetEmpty();
            textRunaDesc.SetEmpty();

            foreach (GameObject g in avatares)
            {
                g.SetActive(false);
            }
        }
    }

    private void RefreshTextInventory(Runa runa)
    {
        // Shows the count after a smaller "x", so 3 owned reads "x 3", then pulses the text to 1.2
        // and back.
        textInInventory.text = string.Format("<size=16>x </size>{0}", InventarioRunas.Instance.TotalInInventory(runa));

        Sequence seq = DOTween.Sequence();
        seq.Append(textInInventory.transform.DOScale(1.2f, 0.1f))
        .Append(textInInventory.transform.DOScale(1.0f, 0.1f))
        .Play();
    }

    public void SelecionarPrimeiroSlot(bool value)
    {
        // Always waits a frame, and value false only skips the selection.
        StartCoroutine(EsperarESelecionar(value));
    }

    IEnumerator EsperarESelecionar(bool value)
    {
        yield return new WaitForEndOfFrame();
        if(value && slots.Count > 0)
            eventSystem.SetSelectedGameObject(slots[0].gameObject);
    }

    private void SelecionarProximoSlot(int indexSlot)
    {
        int index = -1;
        // Looks forward from the bought slot for the first slot not sold out, then backward. For
        // example, from slot 2 of six with slot 3 sold out, slot 4 gets focus. If no slot
        // qualifies, focus is left unchanged.
        for (int i = indexSlot + 1; i < slots.Count; i++)
        {
            if(!slots[i].IsSoldOut)
            {
                index = i;
                break;
            }
        }

        if(index == -1)
        {
            for (int i = indexSlot - 1; i >= 0; i--)
            {
                if(!slots[i].IsSoldOut)
                {
                    index = i;
                    break;
                }
            }
        }

        if(index != -1)
            eventSystem.SetSelectedGameObject(slots[index].gameObject);
    }

    public void DesbloquearRunasPersonagem(int idPersonagem)
    {
        // Character 0 unlocks nothing here.
        if(idPersonagem == 0)
            return;
            
        List<Runa> runas = database.FindByPermissao(idPersonagem);

        // The new runes are appended after the current ones, and only their slots are built, which
        // keeps the two lists paired.
        int indexFrom = this.runas.Count;

        this.runas.AddRange(runas);

        AddSlots(indexFrom);
    }

    void AtualizarIdioma()
    {
        foreach (RunaLojaSlot l in slots)
        {
            l.RefreshText();
        }
    }

    public void SnapScrollView(RectTransform slot)
    {
        smartScroll.SnapScroll(slot);
    }

    void OnDestroy()
    {
        Idioma.OnIdiomaAlterado -= AtualizarIdioma;
    }
}
