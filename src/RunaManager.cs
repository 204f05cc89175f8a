/*
 * Applies the runes in the saved selection to the characters in play and tracks runes collected
 * during the match. Start loads the selection and inventory from SaveManager and applies the runes
 * for the local character. It then marks the occupied inventory slots and tells GameManager
 * whether any rune with an ID other than -1 is selected. Each apply spawns rune prefabs from
 * Resources and fills that player's rune display. It also writes back to the save a copy of the
 * selection in which each global-effect rune allowed for a current player is replaced by a blank
 * Runa.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class RunaManager : MonoBehaviour {

    public GameObject[] runaDisplays;
    
    private RunaDatabase database;

    private List<RunaData> listaRunasInventario;
    private List<Runa> runasSelecionadas = new List<Runa>();
    private List<Runa> runasColetadas = new List<Runa>();

    private int[] slots = new int[InventarioRunas.numeroSlots];

    public static RunaManager Instance;

    private void Awake() {
        if (Instance == null) {
            Instance = this;
        } else if (Instance != this) {
            GameObject.Destroy(this);
        }

        this.database = GetComponent<RunaDatabase>();
    }

    private void Start() {
        this.runasSelecionadas = SaveManager.Instance.GetRunasSelecionadas();
        this.listaRunasInventario = SaveManager.Instance.GetInventario();

        UsarRunas(GameManager.personagemSelecionado);

        for (int i = 0; i < slots.Length; i++) {
            slots[i] = -1;
        }

        for (int i = 0; i < listaRunasInventario.Count; i++) {
            slots[listaRunasInventario[i].Slot] = 1;
        }

        GameManager.Instance.UsandoRunas = false;

        foreach(Runa r in this.runasSelecionadas) {
            if (r != null) {
                if (r.ID != -1) {
                    GameManager.Instance.UsandoRunas = true;
                    break;
                }
            }
        }
    }

    private void UsarRunas(int idPersonagem) {
        for(int i = 0; i < this.runasSelecionadas.Count; i++) {
            // A rune applies only if it is set and allowed for this character. Non-stacking runes
            // are instantiated only for their first occurrence in the selection, yet their icon is
            // still shown in every slot they fill.
            if (this.runasSelecionadas[i].ID != -1 && this.runasSelecionadas[i].Permitido(idPersonagem)) {
                if (this.runasSelecionadas[i].EfeitoAcumulavel || !JaUsou(this.runasSelecionadas[i], i)) {
                    Instantiate(Resources.Load<GameObject>("Runas/" + this.runasSelecionadas[i].Referencia), transform);

                    ///// ANALYTICS /////
                    Analytics.CustomEvent("RunaUtilizada", new Dictionary<string, object> {
                        {"nome", this.runasSelecionadas[i].Referencia},
                        {"personagem", idPersonagem}
                    });
                }

                // The display row comes from GameManager's last-added player index, and child i
                // matches selection slot i.
                runaDisplays[GameManager.Instance.indexUltimoJogadorAdd].transform.GetChild(i).GetComponent<Image>().sprite = this.runasSelecionadas[i].GetSprite();
            }
        }

        // Edits a copy, leaving this.runasSelecionadas whole for later calls from AddPlayer.
        List<Runa> copia = new List<Runa>(this.runasSelecionadas);

        bool runaUsada = false;
        
        for (int i = 0; i < copia.Count; i++) {
            if (copia[i].ID != -1 && copia[i].Tipo == (int) Runa.TipoRuna.EFEITO_GLOBAL) {
                runaUsada = false;
                
                for (int j = 0; j < GameManager.Instance.idJogadores.Length; j++) {
                    if (GameManager.Instance.idJogadores[j] != null 
                        && copia[i].Permitido(GameManager.Instance.idJogadores[j].idPersonagem)) {
                            runaUsada = true;
                            break;
                    }
                }

                if (runaUsada) {
                    copia[i] = new Runa();
                }
            }
        }


        SaveManager.Instance.SalvarRunasSelecionadas(copia, true);
    }

    private bool JaUsou(Runa runa, int index) {
        // Looks only at earlier slots, so the first occurrence of an ID returns false and every
        // later one returns true.
        for(int i = 0; i < index; i++) {
            if (this.runasSelecionadas[i].ID == runa.ID) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Registra a runa coletada e a adiciona ao inventário
    /// </summary>
    /// <param name="id">Id da runa no database</param>
    public void ColetarRuna(int id) {
        Runa novaRuna = this.database.FindById(id);
        this.runasColetadas.Add(novaRuna);
        AddRuna(novaRuna);
    }

    /// <summary>
    /// A rune already in the inventory only gets its quantity raised. A new rune takes the lowest
    /// free slot, or the last one when every slot is taken (slots may repeat, as the menu's runes
    /// all take slot 1).
    /// </summary>
    private void AddRuna(Runa runa) {
        int index = GetIndex(runa);

        if (index != -1) {
            listaRunasInventario[index].Quantidade++;
        } else {

            int slot = this.slots.Length - 1;
            for (int i = 0; i < this.slots.Length; i++) {
                if (this.slots[i] == -1) {
                    slot = i;
                    break;
                }
            }

            RunaData novaRuna = new RunaData();
            novaRuna.Runa = runa;
            novaRuna.Quantidade = 1;
            novaRuna.Slot = slot;

            listaRunasInventario.Add(novaRuna);
            this.slots[slot] = 1;
        }
    }

    private int GetIndex(Runa runa) {
        // Linear search by rune ID; -1 means the rune is not in the inventory yet.
        for(int i = 0; i < listaRunasInventario.Count; i++) {
            if (runa.ID == listaRunasInventario[i].Runa.ID) {
                 return i;
            }
        }

        return -1;
    }

    public void SalvarInventario() {
        SaveManager.Instance.SalvarInventario(listaRunasInventario, true);
    }

    public List<Runa> GetRunasColetadas() {
        // Returns the live list, so callers also see runes collected later.
        return this.runasColetadas;
    }

    public void AddPlayer(IdentificadorPlayer identificador) {
        UsarRunas(identificador.idPersonagem);
    }
}
