/*
 * Keeps the player's rune collection and the equipped rune positions, both loaded from SaveManager
 * in Start, and mirrors them in UI slots. The inventory list and the slots list are parallel, so
 * entry i of one is shown by slot i of the other, and every add or removal touches both at the
 * same index. Equipping moves one unit from the inventory into the first empty equipped position,
 * and unequipping returns it through AddRuna. Each of the two raises RunaSelecionada under its own
 * condition. Nothing is written to the save except through SalvarInventario, which AddRuna(int)
 * calls itself.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using Coffee.UIExtensions;
using DG.Tweening;
using System.Collections;

public class InventarioRunas : MonoBehaviour
{
    public static int numeroSlots = 36;

    [Header("Visual Inventario")]
    public GameObject runesPanel;
    public GameObject slotPanel;
    public RunaSlot inventarioSlot;
    public Toggle toggleInventario;
    public EventSystem eventSystem;
    public SmartScroll smartScroll;
    
    [Header("Visual Selecao")]
    public UIBeautify selecaoPanel;
    public RunaSlot[] slotsSelecao;
    public RunaSlot[] slotsSelecaoLore;
    public Button botaoLoja;

    [Header("Detalhes")]
    public Image imageRuna;
    public TextBeautify textRunaNome;
    public TextBeautify textRunaDesc;
    public GameObject[] avatares;
    public Sprite spriteRunaVazia;

    [Header("Referencias")]
    public SelecaoPersonagem selecaoPersonagem;

    // Database
    RunaDatabase database;


    // Runas do jogador
    List<RunaData> inventario;
    /// <summary>
    /// Parallel to inventario: slots[i] displays inventario[i], which is why appends and removals
    /// always happen on both lists at the same index.
    /// </summary>
    List<RunaSlot> slots = new List<RunaSlot>();
    /// <summary>
    /// Equipped runes by position. GetSlotVazioSelecao recognises an empty position by ID -1, and
    /// Desequipar refills a freed position with a new Runa.
    /// </summary>
    List<Runa> runasSelecionadas;
    //Action Listener
    public delegate void OnRunaSelecionada();
    /// <summary>
    /// Raised after a rune is equipped, and after one is unequipped only while Lobby.InLooby is
    /// true.
    /// </summary>
    public static event OnRunaSelecionada RunaSelecionada;

    public static InventarioRunas Instance;

    /// <summary>
    /// True while the rune panel is active in the hierarchy, which gates SelecionarPrimeiroSlot.
    /// </summary>
    public bool Aberto
    {
        get
        {
            return runesPanel.activeInHierarchy;
        }
    }

    public int Personagem
    {
        get
        {
            return selecaoPersonagem.Personagem;
        }
    }

    void Awake()
    {
        database = GetComponent<RunaDatabase>();
        // Other scripts, such as the shop, reach this component through this static reference, so
        // it is set in Awake rather than Start.
        Instance = this;
    }

    /// <summary>
    /// Loads the saved inventory and the three equipped slots. A saved rune with ID 7 is refunded
    /// once for 2000 coins instead of being shown. Runes missing from the database are dropped,
    /// from the inventory and from the equipped slots.
    /// </summary>
    void Start()
    {
        inventario = SaveManager.Instance.GetInventario();
        //Criar slots no inventario
        RunaSlot slot;
        int runaRemovida = -1;
        // An entry missing from the database gets no slot and is removed at once, so slots and
        // inventario keep the same indices.
        for (int i = 0; i < inventario.Count; i++)
        {
            //Verifica se o jogador ja esta com a runa "Precificado"
            if(inventario[i].Runa.ID == 7 && !SaveManager.Instance.RuneRefound)
            {
                SaveManager.Instance.SetRuneRefound(true, true);
                MoedaManager.Instance.AddSaldoJogador(2000, true);
                // Only the index is remembered here. The entry is removed after the loop, so the
                // refunded rune never gets a slot.
                runaRemovida = i;
            }
            else if (database.FindById(inventario[i].Runa.ID) != null)
            {
                slot = Instantiate(inventarioSlot, slotPanel.transform);
                slot.SetRunaData(inventario[i]);
                slots.Add(slot);
            }
            else
            {
                // The post-decrement makes the loop revisit index i, which now holds the next
                // entry.
                inventario.RemoveAt(i--);
            }
        }

        if(runaRemovida != -1)
            inventario.RemoveAt(runaRemovida);

        runaRemovida = -1;

        runasSelecionadas = SaveManager.Instance.GetRunasSelecionadas();

        //Jogador novo, precisa ser inicializado a lista de runas
        if(runasSelecionadas.Count == 0)
        {
            // A save with no equipped list gets three placeholder entries, one per equipped
            // position.
            for (int i = 0; i < 3; i++)
            {
                runasSelecionadas.Add(new Runa());
            }
        }

        for (int i = 0; i < runasSelecionadas.Count; i++)
        {
            // This is the same one-time refund as for the inventory. The equipped position is
            // emptied after the loop and its UI slots are left unset.
            if(runasSelecionadas[i].ID == 7 && !SaveManager.Instance.RuneRefound)
            {
                SaveManager.Instance.SetRuneRefound(true, true);
                MoedaManager.Instance.AddSaldoJogador(2000, true);
                runaRemovida = i;
            }
            else if (database.FindById(runasSelecionadas[i].ID) != null)
            {
                // Verificar se runa do jogador existe no database
                slotsSelecao[i].SetRuna(runasSelecionadas[i],i);
                slotsSelecaoLore[i].SetRuna(runasSelecionadas[i],i);
            }    
            else
            {
                // An equipped rune missing from the database is replaced by an empty entry, and
                // its UI slots are not touched.
                runasSelecionadas[i] = new Runa();
            }
        }

        if(runaRemovida != -1)
            runasSelecionadas[runaRemovida] = new Runa();

        // Subscribed here and removed in OnDestroy, so texts refresh only while this object
        // exists.
        Idioma.OnIdiomaAlterado += AtualizarIdioma;
    }

    public void AbrirSelecao(bool abrir)
    {
        if(abrir)
        {
            selecaoPanel.SlideInX(260f);
        }
        else
        {
            selecaoPanel.SlideOutX();
        }
    }

    public void AbrirInventario(bool abrir)
    {
        toggleInventario.isOn = abrir;
    }

    public void AddRuna(int id)
    {
        Runa runa = database.FindById(id);
        // The Runa overload stacks or appends the rune, and the inventory is then saved at once
        // with the default gravar of true.
        AddRuna(runa);
        SalvarInventario();
    }

    public void AddRuna(Runa runa)
    {
        int index = GetIndex(runa);

        // Global-effect runes stack: a further copy only raises Quantidade, for example from 2 to
        // 3, and updates the existing slot's counter. Any other type, or a first copy, gets its
        // own entry and slot.
        if (runa.Tipo == (int) Runa.TipoRuna.EFEITO_GLOBAL && index != -1)
        {
            RunaData runaData = inventario[index];

            int quantidadeTotal = runaData.Quantidade + 1;
            runaData.Quantidade = quantidadeTotal;

            slots[index].RefreshTotal(quantidadeTotal);
            return;
        }

        RunaData novaRunaData = new RunaData(runa);

        // Appending to both lists at their ends keeps slots[i] paired with inventario[i].
        inventario.Add(novaRunaData);

        RunaSlot slot = Instantiate(inventarioSlot, slotPanel.transform);
        slot.SetRunaData(novaRunaData);
        slots.Add(slot);
    }

    public void Equipar(Runa runa)
    {
        // The empty equipped position is looked up first, and when there is none the inventory is
        // left unchanged.
        int indexVazio = GetSlotVazioSelecao();

        //Caso exista algum slot disponivel, equipa a runa
        if (indexVazio != -1)
        {
            // Precondition: the rune is in the inventory, since the index is used directly.
            int index = GetIndex(runa);

            RunaData runaData = inventario[index];
            runaData.Quantidade -= 1;

            //Coloca runa em um slot vazio
            runasSelecionadas[indexVazio] = inventario[index].Runa;

            slotsSelecao[indexVazio].SetRuna(runasSelecionadas[indexVazio],indexVazio);
            slotsSelecaoLore[indexVazio].SetRuna(runasSelecionadas[indexVazio],indexVazio);

            //Retira runa do slot no inventario
            if (inventario[index].Quantidade > 0)
            {
                slots[index].RefreshTotal(inventario[index].Quantidade);
            }
            else 
            {
                // Removing from inventario and slots at the same index, and destroying the slot
                // object, keeps the two lists paired.
                inventario.RemoveAt(index);

                Destroy(slots[index].gameObject);

                slots.RemoveAt(index);

                if(InputUI.Instance.IsUsingJoystick)
                {
                    int numSlots = slots.Count;
                    if(numSlots > 0) 
                    {
                        // With a controller, focus moves to the slot now sitting at the removed
                        // index, or to the last slot when the removed one was last. For example,
                        // removing index 4 from five slots leaves four, so index becomes 3.
                        index = index < numSlots-1 ? index : numSlots-1;
                        eventSystem.SetSelectedGameObject(slots[index].gameObject);
                    }
                    else 
                    {
                        // With no inventory slots left, focus goes to the equipped slot that just
                        // received the rune.
                        eventSystem.SetSelectedGameObject(slotsSelecao[indexVazio].gameObject);
                    }
                }   
            }

            SoundManager.Instance.PlaySFX(3);

            RunaSelecionada?.Invoke();
        }
        else
        {
            // With no empty equipped position, an error sound plays and every equipped slot pulses
            // to scale 1.1 as feedback.
            SoundManager.Instance.PlaySFX(5, 0.8f, 1);

            foreach (RunaSlot r in slotsSelecao)
            {
                r.ScaleEffect(1.1f);
            }
        }
    }

    public void Desequipar(int indexSlot)
    {
        // The rune returns through AddRuna(Runa), which stacks it or adds a slot but does not
        // save. Saving needs SalvarInventario.
        AddRuna(runasSelecionadas[indexSlot]);

        runasSelecionadas[indexSlot] = new Runa();
        slotsSelecao[indexSlot].SetRuna(null,-1);
        slotsSelecaoLore[indexSlot].SetRuna(null,-1);

        SoundManager.Instance.PlaySFX(4);

        if(Lobby.InLooby)
        {
            RunaSelecionada?.Invoke();
        }
    }

    public void ShowDetails(Runa runa)
    {
        if(runa != null)
        {
            imageRuna.sprite = runa.GetSprite();
            textRunaNome.WriteString(runa.GetNome());
            // The description gets a second line saying whether the rune is personal (fortified
            // text) or any other type (fragile text).
            textRunaDesc.WriteString(runa.GetDescricao() + "\n" + (runa.Tipo == (int) Runa.TipoRuna.PESSOAL ? Idioma.Instance.GetText("RUNA_FORTIFICADA") : Idioma.Instance.GetText("RUNA_FRAGIL")));

            int permissao = runa.Permissoes[0]; //Runa tem apenas 1 Permissao
            // Only the avatar whose index equals the rune's first permission is shown.
            for (int i = 0; i < avatares.Length; i++)
            {
                avatares[i].SetActive(i == permissao ? true : false);
            }

            // The image and the avatar group scale up to 1.1 and back to 1.0 together, 0.1 s each
            // way, as a short pulse.
            Sequence seq = DOTween.Sequence();
            seq.Append(imageRuna.transform.DOScale(1.1f, 0.1f))
            .Join(avatares[0].transform.parent.DOScale(1.1f, 0.1f))
            .Append(imageRuna.transform.DOScale(1.0f, 0.1f))
            .Join(avatares[0].transform.parent.DOScale(1.0f, 0.1f))
            .Play();
        }
        else
        {
            // A null rune resets the panel to the empty sprite, with no text and no avatars.
            imageRuna.sprite = spriteRunaVazia;
            textRunaNome.SetEmpty();
            textRunaDesc.SetEmpty();
            foreach (GameObject g in avatares)
            {
                g.SetActive(false);
            }
        }
    }

    public bool ExisteNoInventario(Runa runa)
    {
        foreach (RunaData r in inventario)
        {
            if(r.Runa.ID == runa.ID)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Counts stored copies plus one for each equipped position holding the same ID. For example,
    /// Quantidade 2 with the rune equipped in two positions gives 4.
    /// </summary>
    public int TotalInInventory(Runa runa)
    {
        int quantidadeTotal = 0;

        int index = GetIndex(runa);
        
        if(index != -1)
            quantidadeTotal += inventario[index].Quantidade;

        foreach (Runa r in runasSelecionadas)
        {
            if(r != null && r.ID == runa.ID)
            {
                quantidadeTotal += 1;
            }
        }

        return quantidadeTotal;
    }

    public bool ExisteNaSelecao(Runa runa)
    {
        foreach (Runa r in runasSelecionadas)
        {
            if(r.ID == runa.ID)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the first inventory index with the same ID, or -1 when the rune is absent.
    /// </summary>
    private int GetIndex(Runa runa)
    {
        for (int i = 0; i < inventario.Count; i++)
        {
            if(inventario[i].Runa.ID == runa.ID)
            {
                return i;
            }
        }

        return -1;
    }

    public int GetSlotVazioSelecao()
    {
        for (int i = 0; i < runasSelecionadas.Count; i++)
        {
            if(runasSelecionadas[i].ID == -1)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Returns the live list, so changes made by callers change the equipped state directly.
    /// </summary>
    public List<Runa> GetRunasSelecionadas()
    {
        return runasSelecionadas;
    }

    public void SalvarInventario(bool gravar = true)
    {
        // The equipped list is always passed false, so gravar only reaches the inventory call.
        SaveManager.Instance.SalvarRunasSelecionadas(runasSelecionadas,false);
        SaveManager.Instance.SalvarInventario(inventario,gravar);
    }

    public void SelecionarPrimeiroSlot(bool value)
    {
        if(Aberto && value)
            StartCoroutine(EsperarESelecionar());
    }

    IEnumerator EsperarESelecionar()
    {
        // Waits until the end of the frame before choosing focus. When there are no inventory
        // slots, the first equipped slot gets it.
        yield return new WaitForEndOfFrame();
        if(slots.Count > 0)
            eventSystem.SetSelectedGameObject(slots[0].gameObject);
        else
            eventSystem.SetSelectedGameObject(slotsSelecao[0].gameObject);
    }

    public void SnapScrollView(RectTransform slot)
    {
        smartScroll.SnapScroll(slot);
    }
    
    /// <summary>
    /// Refreshes the texts of the inventory, equipped and lore slots when the language changes.
    /// </summary>
    void AtualizarIdioma()
    {
        foreach (RunaSlot s in slots)
        {
            s.RefreshText();
        }
        foreach (RunaSlot s in slotsSelecao)
        {
            s.RefreshText();
        }
        foreach (RunaSlot s in slotsSelecaoLore)
        {
            s.RefreshText();
        }
    }

    void OnDestroy()
    {
        Idioma.OnIdiomaAlterado -= AtualizarIdioma;
    }
}
