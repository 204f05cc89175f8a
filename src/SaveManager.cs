/*
 * Keeps the player's progress in one Save object that lives across scenes and persists it as
 * AES-encrypted JSON in the persistent data folder. The first instance to wake loads the file and
 * survives scene loads; later ones destroy their game object. Each setter replaces a part of the
 * Save and writes the file only when its gravar flag is true, so callers can batch changes and
 * write once. The class also converts saves to and from JSON and ranks two saves by progress to
 * choose between them.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Assets.USecurity;
using LitJson;

public class SaveManager : MonoBehaviour {

    private string path;
    private const string password = "VaiMexerPorque?!22";

    public static SaveManager Instance;
    
    private Save save;

    private void Awake() {
        // A copy arriving in a later scene destroys itself before touching Instance, so the first
        // manager and its loaded data stay in use.
        if (Instance != null) {
            GameObject.Destroy(this.gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        this.path = Application.persistentDataPath + "/save.data";
        Carregar();
    }

    /// <summary>
    /// Salva o inventário de runas (Runas que não estão sendo usadas no round atual).
    /// </summary>
    /// <param name="runaData">Lista de runas</param>
    /// <param name="gravar">Se salvará no arquivo</param>
    public void SalvarInventario(List<RunaData> runaData, bool gravar) {
        // Stores the caller's list itself, then clears each rune's sprite so no sprite goes into
        // the JSON; the caller's RunaData objects lose their sprites too.
        this.save.inventario = runaData;

        foreach (RunaData data in this.save.inventario) {
            data.Runa.Sprite = null;
        }

        if (gravar) {
            Salvar();
        }
    }

    public List<RunaData> GetInventario() {
        return this.save.inventario;
    }

    /// <summary>
    /// Salva as runas utilizadas no round atual.
    /// </summary>
    /// <param name="runas">Lista de runas</param>
    /// <param name="gravar">Se salvará no arquivo</param>
    public void SalvarRunasSelecionadas(List<Runa> runas, bool gravar) {
        // Rebuilds the list from new Runa objects, so later edits to the caller's runes don't
        // reach the save and sprites are not carried over.
        this.save.runasSelecionadas = new List<Runa>();

        for (int i = 0; i < runas.Count; i++) {
            this.save.runasSelecionadas.Add(new Runa(runas[i].ID, runas[i].Preco, runas[i].Tipo, runas[i].EfeitoAcumulavel, runas[i].Permissoes, runas[i].Referencia));
            this.save.runasSelecionadas[i].Sprite = null;
        }

        if (gravar) {
            Salvar();
        }
    }

    public List<Runa> GetRunasSelecionadas() {
        return this.save.runasSelecionadas;
    }

    public void SalvarMoedas(int moedas, bool gravar) {
        this.save.moedas = moedas;

        if (gravar) {
            Salvar();
        }
    }

    public int GetMoedas() {
        return this.save.moedas;
    }

    public void SalvarDesbloqueavelMapa(string key, bool desbloqueado, bool gravar) {
        // Adds or overwrites. A key stored as false still counts in MapasDesbloqueados, which
        // counts keys rather than true values.
        if (this.save.mapas.ContainsKey(key)) {
            this.save.mapas[key] = desbloqueado;
        } else {
            this.save.mapas.Add(key, desbloqueado);
        }

        if (gravar) {
            Salvar();
        }
    }

    public bool GetDesbloqueavelMapa(string key) {
        // Unknown keys read as locked.
        return this.save.mapas.ContainsKey(key) ? this.save.mapas[key] : false;
    }

    public void SalvarDesbloqueavelPersonagem(string key, bool desbloqueado, bool gravar) {
        if (this.save.personagens.ContainsKey(key)) {
            this.save.personagens[key] = desbloqueado;
        } else {
            this.save.personagens.Add(key, desbloqueado);
        }

        if (gravar) {
            Salvar();
        }
    }

    public bool GetDesbloqueavelPersonagem(string key) {
        return this.save.personagens.ContainsKey(key) ? this.save.personagens[key] : false;
    }

    public void SalvarHighscore(HighScore novoHighscore, bool gravar) {
        this.save.highscore = novoHighscore;

        if (gravar) {
            Salvar();
        }
    }

    public HighScore GetHighScore() {
        return this.save.highscore;
    }

    public Dictionary<string, bool> GetAchievements() {
        return this.save.achievements;
    }

    public void SalvarAchievements(Dictionary<string, bool> achievemets, bool gravar) {
        this.save.achievements = achievemets;
        
        if (gravar) {
            Salvar();
        }
    }

    public void SetRuneRefound(bool value, bool gravar) {
        this.save.runeRefound = value;

        if (gravar) {
            Salvar();
        }
    }

    public List<Skin> GetSkins() {
        return this.save.skins;
    }

    public void SalvarSkins(List<Skin> skins, bool gravar) {
        this.save.skins = skins;

        if (gravar) {
            Salvar();
        }
    }

    public List<Skin> GetEquippedSkins() {
        return this.save.skinsEquipped;
    }

    public void SalvarSkinsEquipadas(List<Skin> skinsEquipped, bool gravar) {
        this.save.skinsEquipped = skinsEquipped;

        if (gravar) {
            Salvar();
        }
    }

    /// <summary>
    /// Counts every stored key, locked or not.
    /// </summary>
    public int PersonagensDesbloqueados {
        get {
            return this.save.personagens.Count;
        }
    }

    public int MapasDesbloqueados {
        get {
            return this.save.mapas.Count;
        }
    }

    public bool RuneRefound {
        get {
            return this.save.runeRefound;
        }
    }

    public void Salvar() {
        string json = SaveToJson(this.save);

        // string.Copy hands Gravar a separate string instance with the same text.
        Gravar(string.Copy(json));
    }

    public void Carregar() {
        // Starts from an empty Save, which stays in place when no file exists. Unlike JsonToSave,
        // this does not catch parse errors.
        this.save = new Save();

        string json = Ler();        
        if (json != null) {
            this.save = JsonMapper.ToObject<Save>(json);
        }
    }

    public void ExcluirProgresso() {
        Deletar();
        // The file is removed and memory reset first, so an open main menu redraws from the now
        // empty save.
        this.save = new Save();

        MenuPrincipal menu = FindObjectOfType<MenuPrincipal>();
        if (menu != null) {
            menu.Refresh();
        }
    }

    public string SaveToJson(Save novoSave) {
        // Clears sprites on the given save's own runes, changing the caller's objects, so no
        // sprite data is written to the JSON.
        foreach (RunaData data in novoSave.inventario) {
            if (data.Runa != null)
                data.Runa.Sprite = null;
        }

        foreach (Runa runa in novoSave.runasSelecionadas) {
            if (runa != null)
                runa.Sprite = null;
        }

        return JsonMapper.ToJson(novoSave);
    }

    public Save JsonToSave(string json) {
        // Null or empty input, and input that LitJson rejects with a JsonException, yield a fresh
        // empty Save instead of an exception.
        Save save = new Save();

        try {
            if (!string.IsNullOrEmpty(json)) {
                save = JsonMapper.ToObject<Save>(json);
            }
        } catch(JsonException e) {
            Debug.Log("Error on parsing json from cloud: " + e.Message);
        }

        return save;
    }

    /// <summary>
    /// Returns 0 when save1 should win and 1 when save2 should, through a tie-break chain. The
    /// chain checks unlocked maps and characters (true values only), then personal runes across
    /// inventory and selection, then highscore round, then coins; save1 wins a full tie. Example:
    /// both saves unlock 3 things and hold 2 personal runes, save1 reached round 12 and save2 round
    /// 9, so the result is 0.
    /// </summary>
    public int SaveMaisAtualizado(Save save1, Save save2) {
        int vencedor = 0;

        int counter1 = 0, counter2 = 0;
        int counterRunas1 = 0, counterRunas2 = 0;

        foreach(KeyValuePair<string, bool> pair in save1.mapas) {
            if(pair.Value) counter1++;
        }

        foreach(KeyValuePair<string, bool> pair in save1.personagens) {
            if(pair.Value) counter1++;
        }

        foreach(KeyValuePair<string, bool> pair in save2.mapas) {
            if(pair.Value) counter2++;
        }

        foreach(KeyValuePair<string, bool> pair in save2.personagens) {
            if(pair.Value) counter2++;
        }

        //// 1. COMPARAR PELOS PERSONAGENS E MAPAS DESBLOQUEADOS
        if (counter1 > counter2) {
            vencedor = 0;
        } else if (counter2 > counter1) {
            vencedor = 1;
        } else {
            //// 2. COMPARAR PELO INVENTARIO DE RUNAS - QUANTIDADE DE RUNAS
            foreach (RunaData data in save1.inventario) {
                if (data.Runa != null) {
                    if (data.Runa.ID != -1 && data.Runa.Tipo == (int) Runa.TipoRuna.PESSOAL) {
                        counterRunas1++;
                    }
                }
            }

            foreach(Runa runa in save1.runasSelecionadas) {
                if(runa != null) {
                    if(runa.ID != -1 && runa.Tipo == (int) Runa.TipoRuna.PESSOAL) {
                        counterRunas1++;
                    }
                }
            }

            foreach (RunaData data in save2.inventario) {
                if (data.Runa != null) {
                    if (data.Runa.ID != -1 && data.Runa.Tipo == (int) Runa.TipoRuna.PESSOAL) {
                        counterRunas2++;
                    }
                }
            }

            foreach(Runa runa in save2.runasSelecionadas) {
                if(runa != null) {
                    if(runa.ID != -1 && runa.Tipo == (int) Runa.TipoRuna.PESSOAL) {
                        counterRunas2++;
                    }
                }
            }

            if (counterRunas1 > counterRunas2) {
                vencedor = 0;
            } else if (counterRunas2 > counterRunas1) {
                vencedor = 1;
            } else {
                //// 3. COMPARAR PELO HIGHSCORE
                
                if(save1.highscore == null && save2.highscore != null) {
                    vencedor = 1;
                } else if(save2.highscore == null && save1.highscore != null) {
                    vencedor = 0;
                } else if (save1.highscore != null && save2.highscore != null && save1.highscore.Round > save2.highscore.Round) {
                    vencedor = 0;
                } else if (save1.highscore != null && save2.highscore != null && save2.highscore.Round > save1.highscore.Round) {
                    vencedor = 1;
                } else {
                    //// 4. COMPARAR PELO NUMERO DE MOEDAS
                    if (save1.moedas > save2.moedas) {
                        vencedor = 0;
                    } else if (save2.moedas > save1.moedas) {
                        vencedor = 1;
                    } else {
                        vencedor = 0;
                    }
                }
            }
        }

        return vencedor;
    }

    public bool SaveEstaVazio() {
        if (this.save == null) {
            return true;
        }

        // Counts as empty with no runes, coins, maps or characters; highscore, achievements and
        // skins are not checked.
        return this.save.inventario.Count == 0 
            && this.save.moedas == 0 
            && this.save.runasSelecionadas.Count == 0 
            && this.save.mapas.Count == 0 
            && this.save.personagens.Count == 0;
    }

    private void Gravar(string conteudo) {
        FileStream arquivo = null;
        
        try {
            // Encrypts the whole JSON before writing, and FileMode.Create truncates any existing
            // file.
            conteudo = AES.Encrypt(conteudo, password);

            arquivo = new FileStream(this.path, FileMode.Create);
            // Disposing the writer also closes the stream. The finally block covers the case where
            // the writer was never created.
            using (StreamWriter writer = new StreamWriter(arquivo, Encoding.UTF8)) {
                writer.Write(conteudo);
            }
        } catch {
            throw;
        } finally {
            if (arquivo != null) {
                arquivo.Dispose();
            }
        }
    }

    private string Ler() {
        string conteudo = null;

        if (File.Exists(this.path)) {
            try {
                conteudo = File.ReadAllText(this.path, Encoding.UTF8);
            } catch {
                throw;
            }
        }

        // Returns null when no file exists, which Carregar treats as a fresh start.
        if (conteudo != null) {
            conteudo = AES.Decrypt(conteudo, password);
        }

        return conteudo;
    }

    private void Deletar() {
        if (File.Exists(this.path)) {
            File.Delete(this.path);
        }
    }
}

#region Classes

[Serializable]
public class RunaData {

    public Runa Runa { get; set; }

    public int Quantidade { get; set; }

    public int Slot { get; set; }

    public RunaData(Runa runa, int quantidade, int slot) {
        this.Runa = runa;
        this.Quantidade = quantidade;
        this.Slot = slot;
    }

    /// <summary>
    /// Starts the rune with quantity 1 in slot 1.
    /// </summary>
    public RunaData(Runa runa) {
        this.Runa = runa;
        this.Quantidade = 1;
        this.Slot = 1;
    }

    /// <summary>
    /// Leaves the rune null and quantity and slot at 0; AddRuna fills them in afterwards.
    /// </summary>
    public RunaData() {

    }
}

[Serializable]
public class Save {

    public List<RunaData> inventario;
    public List<Runa> runasSelecionadas;
    public int moedas;
    public Dictionary<string, bool> mapas;
    public Dictionary<string, bool> personagens;
    public HighScore highscore;
    public Dictionary<string, bool> achievements;
    public bool runeRefound;
    public List<Skin> skins;
    public List<Skin> skinsEquipped;


    public override string ToString() {
        return (
            ""
            + "Moedas: " + moedas
            + "\nMapas: " + mapas.Count
            + "\nPersonagens: " + personagens.Count
        );
    }

    /// <summary>
    /// Every collection starts empty rather than null, so the counting loops and setters above can
    /// run on a fresh save; highscore alone stays null.
    /// </summary>
    public Save() {
        this.inventario = new List<RunaData>();
        this.runasSelecionadas = new List<Runa>();

        this.mapas = new Dictionary<string, bool>();
        this.personagens = new Dictionary<string, bool>();
        this.achievements = new Dictionary<string, bool>();

        this.runeRefound = false;

        this.skins = new List<Skin>();
        this.skinsEquipped = new List<Skin>();
    }
}
#endregion
