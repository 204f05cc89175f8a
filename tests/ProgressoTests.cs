/*
 * Tests that progress written through SaveManager reaches disk encrypted and is read back into the
 * main menu, that the options screen can wipe player prefs and progress, and how saves are
 * serialized, validated and compared. Some tests write a prior save with LojaTests.SaveAnterior
 * and then load the menu, so the game's own startup reads it. Others build a SaveManager by hand
 * and call its methods directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressoTests : TesteJogo {
    /// <summary>
    /// A new Runa is built on each call, so no two tests share an instance. The menu checks below
    /// show Pontos as Rune of Points and Vida as Rune of Life.
    /// </summary>
    static Runa Pontos() { return new Runa(3, 400, 1, false, new[] { -1 }, "RunaPontos"); }
    static Runa Vida() { return new Runa(0, 1500, 0, true, new[] { -1 }, "RunaVida"); }

    [Fact]
    public void ProgressoGravadoCriptografadoVoltaNoMenu() {
        // Only the last call, for the equipped skins, passes true as its second argument; the
        // others pass false. The file read next must still hold the data from every call.
        LojaTests.SaveAnterior(s => {
            s.SalvarMoedas(4321, false);
            s.SalvarDesbloqueavelMapa("Cenario02", true, false);
            s.SalvarDesbloqueavelPersonagem("Liz", true, false);
            s.SalvarInventario(new List<RunaData> { new RunaData(Pontos(), 2, 1) }, false);
            s.SalvarRunasSelecionadas(new List<Runa> { Vida(), new Runa(), new Runa() }, false);
            s.SalvarHighscore(new HighScore(1, 12, 2, 900), false);
            s.SalvarAchievements(new Dictionary<string, bool> { { AchievementsManager.AC_ROUND_10, true } }, false);
            s.SalvarSkins(new List<Skin> { new Skin(3, 1, 1200, "Liz_Shadow", "#9B4DFF") }, false);
            s.SalvarSkinsEquipadas(new List<Skin> { new Skin(3, 1, 1200, "Liz_Shadow", "#9B4DFF") }, true);
        });
        // The raw file must not contain the map name as plain text. Decrypting it with the AES
        // helper and this key must give JSON in which Cenario02 is unlocked.
        string arquivo = File.ReadAllText(Path.Combine(dados, "save.data"));
        Assert.DoesNotContain("Cenario02", arquivo);
        Assert.Contains("\"Cenario02\":true", Assets.USecurity.AES.Decrypt(arquivo, "VaiMexerPorque?!22"));

        // The menu must then restore each kind of data into its UI: the balance label, the second
        // map and second character unlocked, a single inventory slot, the selected rune in the
        // first lore slot, the round, the achievement and the equipped skin's texture.
        MenuPrincipal menu = CarregarMenu();
        Assert.Equal("4321", GameObject.FindGameObjectWithTag("SaldoJogador").GetComponent<Text>().text);
        Assert.True(Object.FindObjectOfType<SelecaoMapa>().mapas[1].desbloqueado);
        Assert.True(menu.selecaoPersonagem.personagens[1].desbloqueado);
        RunaSlot slot = InventarioRunas.Instance.slotPanel.GetComponentsInChildren<RunaSlot>(true).Single();
        // The quantity text starts with a size tag before the count, which is the format the slot
        // produces.
        Assert.Equal(("Rune of Points", "<size=16>x </size>2"), (slot.textName.text, slot.textTotal.text));
        Assert.Equal("Rune of Life", InventarioRunas.Instance.slotsSelecaoLore[0].textName.text);
        Assert.Equal(12, SaveManager.Instance.GetHighScore().Round);
        Assert.True(SaveManager.Instance.GetAchievements()[AchievementsManager.AC_ROUND_10]);
        Assert.EndsWith("Liz_Shadow", menu.selecaoPersonagem.personagens[1].renderers[0].material.mainTexture.name);
    }

    [Fact]
    public void ExcluirProgressoRecomecaOMenuEDeletarPrefsLimpaAsOpcoes() {
        // The save holds 900 coins and the shadow pref is set to 0, which the menu reads back
        // through Opcoes.
        LojaTests.SaveAnterior(s => s.SalvarMoedas(900, false));
        PlayerPrefs.SetInt("opcoesShadow", 0);
        CarregarMenu();
        Assert.Equal(0, Opcoes.Instance.ShadowQuality);
        Clicar("Opcoes");

        // Deleting prefs removes the shadow key at once, and deleting progress removes save.data.
        // After one second, the balance must show 0 and shadow quality must be 2, the value it
        // takes without the key.
        Clicar("DeletarPlayerPrefs");
        Assert.False(PlayerPrefs.HasKey("opcoesShadow"));
        Clicar("ExcluirProgresso");
        Assert.False(File.Exists(Path.Combine(dados, "save.data")));
        EngineHost.RunSeconds(1);
        Assert.Equal("0", GameObject.FindGameObjectWithTag("SaldoJogador").GetComponent<Text>().text);
        Assert.Equal(2, Opcoes.Instance.ShadowQuality);
        Assert.Equal(0, SaveManager.Instance.GetMoedas());
    }

    [Fact]
    public void SaveEmJsonIdaEVoltaEJsonRuimDaSaveVazio() {
        // This SaveManager starts in the fresh data folder with no save.data, so it counts as
        // empty.
        SaveManager s = new GameObject("SaveManager").AddComponent<SaveManager>();
        Assert.True(s.SaveEstaVazio());
        var save = new Save { moedas = 10, highscore = new HighScore(2, 5, 1, 70) };
        save.inventario.Add(new RunaData(Pontos(), 3, 0));
        // A Sprite is set on the rune so the test can check that serializing clears it on the
        // source save itself, not only on the copy.
        save.inventario[0].Runa.Sprite = new Sprite();
        save.personagens["Ron"] = true;

        Save volta = s.JsonToSave(s.SaveToJson(save));
        Assert.Null(save.inventario[0].Runa.Sprite);
        Assert.Equal((10, 5, 3, true), (volta.moedas, volta.highscore.Round, volta.inventario[0].Quantidade, volta.personagens["Ron"]));
        // Null, empty and malformed JSON each give a default Save with zero coins and an empty
        // inventory, instead of an exception.
        foreach (string ruim in new[] { null, "", "{ moedas: ", "[1,2" }) {
            Save vazio = s.JsonToSave(ruim);
            Assert.Equal((0, 0), (vazio.moedas, vazio.inventario.Count));
        }
        // A default HighScore leaves the save empty. A single map entry, even one set to false,
        // makes it not empty.
        s.SalvarHighscore(new HighScore(), false);
        Assert.True(s.SaveEstaVazio());
        s.SalvarDesbloqueavelMapa("Cenario02", false, false);
        Assert.False(s.SaveEstaVazio());
    }

    [Fact]
    public void SaveMaisAtualizadoComparaDesbloqueiosRunasRecordeEMoedasNessaOrdem() {
        SaveManager s = new GameObject("SaveManager").AddComponent<SaveManager>();
        Save a = new Save(), b = new Save();
        // SaveMaisAtualizado returns 0 when the first save wins and 1 when the second does; equal
        // saves give 0. At each step, the save that just lost is made to win on a criterion ranked
        // higher than the last one: coins, then round, then runes, then unlocks.
        Assert.Equal(0, s.SaveMaisAtualizado(a, b));

        b.moedas = 1;
        Assert.Equal(1, s.SaveMaisAtualizado(a, b));
        a.highscore = new HighScore(0, 3, 0, 0);
        Assert.Equal(0, s.SaveMaisAtualizado(a, b));
        b.highscore = new HighScore(0, 4, 0, 0);
        Assert.Equal(1, s.SaveMaisAtualizado(a, b));
        a.runasSelecionadas.Add(Vida());
        a.inventario.Add(new RunaData(Pontos(), 5, 0));
        // Here a has one selected rune and one inventory stack of 5. Next, b gets two inventory
        // entries of one rune each and wins back.
        Assert.Equal(0, s.SaveMaisAtualizado(a, b));
        b.inventario.Add(new RunaData(Vida()));
        b.inventario.Add(new RunaData(Vida()));
        Assert.Equal(1, s.SaveMaisAtualizado(a, b));
        // Here a has one map set true and one character set false. Next, b gets two characters set
        // true and wins.
        a.mapas["Cenario02"] = true;
        a.personagens["Liz"] = false;
        Assert.Equal(0, s.SaveMaisAtualizado(a, b));
        b.personagens["Liz"] = true;
        b.personagens["Ron"] = true;
        Assert.Equal(1, s.SaveMaisAtualizado(a, b));
    }
}
