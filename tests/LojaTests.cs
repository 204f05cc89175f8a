/*
 * Tests for the menu's shops, checked through clicks, the coin balance and the encrypted save.
 * Each test seeds a save with SaveAnterior, loads the menu that reads it, buys or equips, and then
 * checks what shows. Gravado checks what reached save.data. Some tests call ResetWorld and
 * CarregarMenu a second time to check that a purchase or a refund survives a restart. Prices read
 * from other tests' runes (Points 400, Bargain 300, Speed 1200) explain the colours and refusals
 * seen here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The menu's shops: maps, characters, runes, the rune inventory, skins and coins.
public class LojaTests : TesteJogo {
    // A save left by an earlier session, written before the menu loads.
    internal static void SaveAnterior(Action<SaveManager> gravar) {
        // The order matters: everything the callback sets is written to save.data by Salvar before
        // ResetWorld. So the menu loaded afterwards starts from the stored file and not from this
        // object.
        gravar(new GameObject("SaveManager").AddComponent<SaveManager>());
        SaveManager.Instance.Salvar();
        EngineHost.ResetWorld();
    }

    /// <summary>
    /// The balance text, found by its tag. Tests read both its number and its scale; a scale above
    /// 1.1 shortly after a refused spend is how the refusal's pulse is detected.
    /// </summary>
    static Text Saldo() { return GameObject.FindGameObjectWithTag("SaldoJogador").GetComponent<Text>(); }

    /// <summary>
    /// Looks a rune up by ID in the scene's database. IDs match the shop's slot order here, so
    /// Runa(2) is the Magnet Rune in slots[2] and Runa(4) the Bargain Rune in slots[4].
    /// </summary>
    static Runa Runa(int id) {
        return UnityEngine.Object.FindObjectOfType<RunaDatabase>().FindById(id);
    }

    /// <summary>
    /// Map shop with 1500 coins. A locked map shows either its price or a requirement message.
    /// Buying one reveals its name, adds it to the save and lets it be played.
    /// </summary>
    [Fact]
    public void MapaBloqueadoMostraPrecoOuRequisitoECompradoEhSalvoEJogado() {
        SaveAnterior(s => s.SalvarMoedas(1500, false));
        CarregarMenu();
        SelecaoMapa selecao = UnityEngine.Object.FindObjectOfType<SelecaoMapa>();
        Clicar("Jogar");
        Clicar("PersonagemConfirmar");

        // Going back from the starting map lands on the last one, mapas[3], which waits on a
        // requirement. It shows the message and no unlock button; two steps forward reach
        // mapas[1], which has a price.
        Clicar("MapaAnterior");
        Assert.Equal("???", selecao.nomeTexto.text.text);
        Assert.True(selecao.msgDesbloqueio.activeSelf);
        Assert.False(selecao.botaoDesbloquear.gameObject.activeSelf);
        Clicar("MapaProximo");
        Clicar("MapaProximo");
        Assert.Equal("???", selecao.nomeTexto.text.text);
        Assert.True(selecao.mapas[1].precoDisplay.activeSelf);
        Assert.Equal("1000", selecao.mapas[1].precoTexto.text);
        Assert.False(selecao.msgDesbloqueio.activeSelf);

        // The purchase costs 1000, so 1500 - 1000 leaves 500.
        Clicar("MapaDesbloquear");
        Assert.Equal(500, MoedaManager.Instance.saldoJogador);
        Assert.Equal("Beach", selecao.nomeTexto.text.text);
        Assert.True(selecao.botaoConfirmar.gameObject.activeSelf);
        Assert.Contains("Cenario02", Gravado().mapas.Keys);

        Clicar("MapaConfirmar");
        EngineHost.RunSeconds(1);
        Assert.Equal("Cenario02", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Starts with 3500 coins and Cenario02 owned. Buying Cenario03 from mapas[2] leaves 1500,
    /// which shows that it cost 2000.
    /// </summary>
    [Fact]
    public void CompraDeMapaRecusadaSemMoedasERequisitoLiberadoPelaCompra() {
        SaveAnterior(s => { s.SalvarMoedas(3500, false); s.SalvarDesbloqueavelMapa("Cenario02", true, false); });
        CarregarMenu();
        SelecaoMapa selecao = UnityEngine.Object.FindObjectOfType<SelecaoMapa>();
        Clicar("Jogar");
        Clicar("PersonagemConfirmar");
        Clicar("MapaAnterior");

        // Cenario04 waits for Cenario03; buying Cenario03 opens it, but the coins left are too few.
        Assert.False(selecao.mapas[3].PodeDesbloquear());
        Clicar("MapaAnterior");
        Clicar("MapaDesbloquear");
        Assert.True(selecao.mapas[3].PodeDesbloquear());
        Clicar("MapaProximo");
        Assert.True(selecao.botaoDesbloquear.gameObject.activeSelf);
        // The refused purchase is seen as the balance's pulse 0.1 s later. After another 0.5 s the
        // map is still locked, the balance is unchanged and neither the map nor the all-maps
        // achievement was saved.
        Host.Comandos.Clicar("MapaDesbloquear");
        EngineHost.RunSeconds(0.1f);
        Assert.True(Saldo().transform.localScale.x > 1.1f);
        EngineHost.RunSeconds(0.5f);
        Assert.False(selecao.mapas[3].desbloqueado);
        Assert.Equal(1500, MoedaManager.Instance.saldoJogador);
        Assert.DoesNotContain("Cenario04", Gravado().mapas.Keys);
        Assert.DoesNotContain(AchievementsManager.AC_ALL_MAPS, SaveManager.Instance.GetAchievements().Keys);

        // 1500 + 1500 = 3000 is enough for Cenario04. Owning every map then unlocks AC_ALL_MAPS,
        // and that is checked in the file.
        MoedaManager.Instance.AddSaldoJogador(1500);
        Clicar("MapaDesbloquear");
        Assert.True(selecao.mapas[3].desbloqueado);
        Assert.Contains(AchievementsManager.AC_ALL_MAPS, Gravado().achievements.Keys);
    }

    /// <summary>
    /// Picoo and Ron are already owned, so Liz is the only locked character. Buying her costs 1600
    /// - 100 = 1500 and completes the set for AC_ALL_CHARACTERS.
    /// </summary>
    [Fact]
    public void PersonagemCompradoLiberaSuasRunasEEscolhaLocadaGuardaZero() {
        SaveAnterior(s => { s.SalvarMoedas(1600, false); s.SalvarDesbloqueavelPersonagem("Picoo", true, false); s.SalvarDesbloqueavelPersonagem("Ron", true, false); });
        MenuPrincipal menu = CarregarMenu();
        SelecaoPersonagem selecao = menu.selecaoPersonagem;
        LojaRunas loja = UnityEngine.Object.FindObjectOfType<LojaRunas>();
        // Ron is owned, so his price is hidden even before the menu opens.
        Assert.False(selecao.personagens[2].precoDisplay.activeSelf);
        Clicar("Jogar");
        Clicar("PersonagemProximo");

        Assert.Equal(1, selecao.Personagem);
        Assert.Equal("???", selecao.nomeTexto.text.text);
        Assert.False(selecao.selecaoRunasPanel.activeSelf);
        // Browsing onto a locked character keeps the stored choice at the last playable one (0).
        // The rune selection panel stays hidden for her.
        Assert.Equal(0, PlayerPrefs.GetInt("personagemSelecionado", -1));
        // The Weapon Rune belongs to character 1 (its list is {1} in the inventory test), so the
        // shop leaves it out while Liz is locked.
        Assert.DoesNotContain(loja.slotPanel.GetComponentsInChildren<RunaLojaSlot>(true), s => s.textName.text == "Weapon Rune");

        Clicar("PersonagemDesbloquear");
        Assert.Equal(100, MoedaManager.Instance.saldoJogador);
        Assert.Equal("Liz", selecao.nomeTexto.text.text);
        Assert.True(selecao.selecaoRunasPanel.activeSelf);
        Assert.Contains(loja.slotPanel.GetComponentsInChildren<RunaLojaSlot>(true), s => s.textName.text == "Weapon Rune");
        Assert.Contains(AchievementsManager.AC_ALL_CHARACTERS, Gravado().achievements.Keys);
        Clicar("PersonagemAnterior");
        Clicar("PersonagemProximo");
        // Only after she is bought does stepping away and back store 1 as the chosen character.
        Assert.Equal(1, PlayerPrefs.GetInt("personagemSelecionado"));
    }

    /// <summary>
    /// Picoo is unlocked by capture in the Picoo battle rather than bought. Its entry shows "????"
    /// and no unlock button.
    /// </summary>
    [Fact]
    public void PersonagemSecretoNaoMostraCompra() {
        MenuPrincipal menu = CarregarMenu();
        Clicar("Jogar");
        // Going back from the first character lands on index 3.
        Clicar("PersonagemAnterior");
        Assert.Equal(3, menu.selecaoPersonagem.Personagem);
        Assert.False(menu.selecaoPersonagem.botaoDesbloquear.activeSelf);
        Assert.Equal("????", menu.selecaoPersonagem.personagens[3].precoTexto.text);
    }

    /// <summary>
    /// Rune shop with 1100 coins. Prices are white when affordable and red when not (Speed costs
    /// 1200).
    /// </summary>
    [Fact]
    public void LojaListaRunasDoPersonagemCompraEMarcaEsgotada() {
        SaveAnterior(s => s.SalvarMoedas(1100, false));
        CarregarMenu();
        LojaRunas loja = UnityEngine.Object.FindObjectOfType<LojaRunas>();
        Clicar("Loja");
        RunaLojaSlot[] slots = loja.slotPanel.GetComponentsInChildren<RunaLojaSlot>();

        Assert.Equal(new[] { "Rune of Life", "Rune of Speed", "Magnet Rune", "Rune of Points", "Bargain Rune", "Rune of Endless Ammo", "Rune of Rebirth" },
            slots.Select(s => s.textName.text));
        Assert.EndsWith("RunaIma", slots[2].runeIcon.sprite.name);
        Assert.Equal("1000", slots[2].textPrice.text);
        Assert.Equal(Color.white, slots[2].textPrice.color);
        Assert.Equal(Color.red, slots[1].textPrice.color);
        // The name and description panel follows the selected slot; the half second lets it
        // update.
        loja.eventSystem.SetSelectedGameObject(slots[2].gameObject);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("Magnet Rune", loja.textRunaNome.text.text);
        Assert.EndsWith("Fortified: kept after the match.", loja.textRunaDesc.text.text);

        // The fortified Magnet Rune costs 1000, leaving 100. Its slot hides, and the 300-point
        // Bargain Rune turns red.
        slots[2].button.onClick.Invoke();
        Assert.Equal(100, MoedaManager.Instance.saldoJogador);
        Assert.False(slots[2].gameObject.activeSelf);
        Assert.Equal(Color.red, slots[4].textPrice.color);
        Assert.Equal(1, InventarioRunas.Instance.TotalInInventory(Runa(2)));
        // The click with 100 coins does nothing: the balance and the inventory count stay the
        // same.
        slots[4].button.onClick.Invoke();
        Assert.Equal(100, MoedaManager.Instance.saldoJogador);
        Assert.Equal(0, InventarioRunas.Instance.TotalInInventory(Runa(4)));

        // After a restart the Magnet Rune, now owned, loads as sold out and not interactable.
        // Clicking the third slot clone is refused and the coins stay untouched.
        EngineHost.ResetWorld();
        CarregarMenu();
        RunaLojaSlot ima = UnityEngine.Object.FindObjectOfType<LojaRunas>().slotPanel.GetComponentsInChildren<RunaLojaSlot>(true)[2];
        Assert.True(ima.IsSoldOut);
        Assert.False(ima.button.interactable);
        Clicar("Loja");
        Assert.False(Host.Comandos.Clicar("RunaLojaSlot(Clone)#3"));
        Assert.Equal(100, MoedaManager.Instance.saldoJogador);
    }

    /// <summary>
    /// An equipped fortified rune marks its shop slot sold out even though it isn't in the
    /// inventory. The fragile Points rune (400) is bought twice from 800 coins and stays on sale.
    /// </summary>
    [Fact]
    public void RunaFragilAcumulaEEquipadaTambemEsgotaAFortificada() {
        SaveAnterior(s => {
            s.SalvarMoedas(800, false);
            s.SalvarRunasSelecionadas(new List<Runa> { new Runa(1, 1200, 0, true, new[] { -1 }, "RunaVelocidade"), new Runa(), new Runa() }, false);
        });
        CarregarMenu();
        LojaRunas loja = UnityEngine.Object.FindObjectOfType<LojaRunas>();
        Clicar("Loja");
        RunaLojaSlot[] slots = loja.slotPanel.GetComponentsInChildren<RunaLojaSlot>();

        Assert.True(slots[1].IsSoldOut);
        slots[3].button.onClick.Invoke();
        slots[3].button.onClick.Invoke();
        Assert.True(slots[3].gameObject.activeSelf);
        // Both copies stack into one inventory entry with quantity 2.
        Assert.Equal(2, SaveManager.Instance.GetInventario().Single().Quantidade);
        Assert.Equal("<size=16>x </size>2", loja.textInInventory.text);
    }

    /// <summary>
    /// Inventory with two fragile Points runes, a Weapon Rune for character 1 and a Rune of Life.
    /// There are three equip slots.
    /// </summary>
    [Fact]
    public void InventarioEquipaAteTresDesequipaEGuarda() {
        SaveAnterior(s => s.SalvarInventario(new List<RunaData> {
            new RunaData(new Runa(3, 400, 1, false, new[] { -1 }, "RunaPontos"), 2, 1),
            new RunaData(new Runa(5, 2500, 0, true, new[] { 1 }, "RunaArma")),
            new RunaData(new Runa(0, 1500, 0, true, new[] { -1 }, "RunaVida")) }, false));
        MenuPrincipal menu = CarregarMenu();
        InventarioRunas inventario = InventarioRunas.Instance;
        Clicar("Jogar");
        Clicar("SlotSelecao0");
        Assert.True(inventario.Aberto);
        RunaSlot[] slots = inventario.slotPanel.GetComponentsInChildren<RunaSlot>();
        Assert.Equal("<size=16>x </size>2", slots[0].textTotal.text);

        menu.eventSystem.SetSelectedGameObject(slots[1].gameObject);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("Weapon Rune", inventario.textRunaNome.text.text);
        Assert.EndsWith("Fortified: kept after the match.", inventario.textRunaDesc.text.text);
        // Only the avatar of character 1 is lit, matching the Weapon Rune's character list {1}.
        Assert.Equal(new[] { false, true, false, false }, inventario.avatares.Select(a => a.activeSelf));

        // Each click takes the panel's first slot: two clicks equip both Points copies and the
        // third equips the Weapon Rune. That fills all three slots, so no empty slot is left (-1).
        for (int i = 0; i < 3; i++) Clicar("RunaSlot(Clone)");
        Assert.Equal(-1, inventario.GetSlotVazioSelecao());
        // The fourth click, with the slots full, changes nothing, leaving {3, 3, 5}.
        Clicar("RunaSlot(Clone)");
        Assert.Equal(new[] { 3, 3, 5 }, inventario.GetRunasSelecionadas().Select(r => r.ID));
        Assert.Equal("Weapon Rune", inventario.slotsSelecao[2].textName.text);

        Assert.Equal(new[] { "Rune of Life" }, inventario.slotPanel.GetComponentsInChildren<RunaSlot>().Select(s => s.textName.text));

        // Clicking an equipped slot empties it (-1) and puts its rune back in the inventory. The
        // save then holds Life (0) followed by the returned Points rune (3).
        Clicar("SlotSelecao1");
        Assert.Equal(-1, inventario.GetRunasSelecionadas()[1].ID);
        Assert.False(inventario.slotsSelecao[1].textName.gameObject.activeSelf);
        inventario.SalvarInventario();
        Save save = Gravado();
        Assert.Equal(new[] { 3, -1, 5 }, save.runasSelecionadas.Select(r => r.ID));
        Assert.Equal(new[] { 0, 3 }, save.inventario.Select(r => r.Runa.ID));
    }

    // The retired rune, still in the save after its refund, is dropped from the inventory and the equipped slots.
    [Fact]
    public void RunaAposentadaReembolsadaUmaVez() {
        // ID 7 is kept both in the inventory and in an equip slot. The first load refunds its 2000
        // price (100 + 2000 = 2100) and drops it, leaving only the Points rune.
        Runa aposentada = new Runa(7, 2000, 0, false, new[] { -1 }, "RunaPrecificado");
        SaveAnterior(s => {
            s.SalvarMoedas(100, false);
            s.SalvarInventario(new List<RunaData> { new RunaData(aposentada), new RunaData(new Runa(3, 400, 1, false, new[] { -1 }, "RunaPontos")) }, false);
            s.SalvarRunasSelecionadas(new List<Runa> { aposentada, new Runa(), new Runa() }, false);
        });
        CarregarMenu();
        Assert.Equal(2100, MoedaManager.Instance.saldoJogador);
        Assert.Single(InventarioRunas.Instance.slotPanel.GetComponentsInChildren<RunaSlot>(true));

        EngineHost.ResetWorld();
        CarregarMenu();
        // A second load keeps 2100, so the refund isn't repeated, and the first equip slot is
        // empty.
        Assert.Equal(2100, MoedaManager.Instance.saldoJogador);
        Assert.Equal(0, InventarioRunas.Instance.GetSlotVazioSelecao());
        Clicar("Loja");
        // Buying Points from slots[3] stacks with the copy already saved, showing x2 in one slot.
        UnityEngine.Object.FindObjectOfType<LojaRunas>().slotPanel.GetComponentsInChildren<RunaLojaSlot>()[3].button.onClick.Invoke();
        Assert.Equal("<size=16>x </size>2", InventarioRunas.Instance.slotPanel.GetComponentsInChildren<RunaSlot>(true).Single().textTotal.text);
    }

    /// <summary>
    /// Skins with 1200 coins. Jim has skins 0 and 1, and selecting the gold one previews its
    /// texture on his model.
    /// </summary>
    [Fact]
    public void SkinPrevisualizadaTravaInicioCompradaEquipaEGuarda() {
        SaveAnterior(s => s.SalvarMoedas(1200, false));
        MenuPrincipal menu = CarregarMenu();
        SkinSelection skins = SkinSelection.Instance;
        NavigationButton iniciar = menu.selecaoPersonagem.botaoConfirmar.GetComponent<NavigationButton>();
        Clicar("Jogar");
        skins.toggleSkins.isOn = true;
        EngineHost.RunSeconds(0.5f);
        SkinSlot[] slots = skins.slotsPanel.GetComponentsInChildren<SkinSlot>();
        Assert.Equal(new[] { 0, 1 }, slots.Select(s => s.Skin.ID));
        Renderer modelo = menu.selecaoPersonagem.personagens[0].renderers[0];

        menu.eventSystem.SetSelectedGameObject(slots[1].gameObject);
        Assert.EndsWith("Jim_Gold", modelo.material.mainTexture.name);
        Assert.True(skins.buttonBuy.gameObject.activeSelf);
        // While an unowned skin is previewed the start button is disabled. Buying it (1000,
        // leaving 200) enables the button, equips the skin and saves it as owned and equipped.
        Assert.False(iniciar.enabled);
        Clicar("SkinComprar");
        Assert.Equal(200, MoedaManager.Instance.saldoJogador);
        Assert.True(iniciar.enabled);
        Assert.Equal(1, skins.GetEquippedSkinID(0));
        Save save = Gravado();
        Assert.Equal(1, save.skins.Single().ID);
        Assert.Equal(1, save.skinsEquipped.Single().ID);

        // The next character is locked, so it lists no skins and shows the lock icon.
        Clicar("PersonagemProximo");
        Assert.Empty(skins.slotsPanel.GetComponentsInChildren<SkinSlot>());
        Assert.True(skins.iconLocked.gameObject.activeSelf);
        EngineHost.ResetWorld();
        menu = CarregarMenu();
        // After a restart Jim still wears the gold texture, read back from the equipped skins.
        Assert.EndsWith("Jim_Gold", menu.selecaoPersonagem.personagens[0].renderers[0].material.mainTexture.name);
    }

    [Fact]
    public void SkinSemMoedasRecusada() {
        // 999 is one coin short of the 1000 skin. The balance, the equipped skin, the saved skins
        // and the slot's owned flag all stay as they were.
        SaveAnterior(s => s.SalvarMoedas(999, false));
        MenuPrincipal menu = CarregarMenu();
        SkinSelection skins = SkinSelection.Instance;
        Clicar("Jogar");
        skins.toggleSkins.isOn = true;
        EngineHost.RunSeconds(0.5f);
        menu.eventSystem.SetSelectedGameObject(skins.slotsPanel.GetComponentsInChildren<SkinSlot>()[1].gameObject);
        Clicar("SkinComprar");
        Assert.Equal(999, MoedaManager.Instance.saldoJogador);
        Assert.NotEqual(1, skins.GetEquippedSkinID(0));
        Assert.Empty(SaveManager.Instance.GetSkins());
        Assert.False(skins.slotsPanel.GetComponentsInChildren<SkinSlot>()[1].Owned);
    }

    /// <summary>
    /// The shown balance counts toward the real one over time. Three frames after adding 700 it is
    /// part way (301 to 999); after a second it reads 1000.
    /// </summary>
    [Fact]
    public void SaldoContaAteOValorERecusaGastoMaiorQueOSaldo() {
        SaveAnterior(s => s.SalvarMoedas(300, false));
        CarregarMenu();
        Assert.Equal("300", Saldo().text);

        MoedaManager.Instance.AddSaldoJogador(700);
        EngineHost.RunFrames(3);
        int mostrado = int.Parse(Saldo().text);
        Assert.InRange(mostrado, 301, 999);
        EngineHost.RunSeconds(1);
        Assert.Equal("1000", Saldo().text);

        // Spending more than the balance returns false and pulses the text. Spending exactly the
        // balance succeeds and counts down to 0.
        Assert.False(MoedaManager.Instance.GastarSaldoJogador(1001));
        EngineHost.RunSeconds(0.1f);
        Assert.True(Saldo().transform.localScale.x > 1.1f);
        Assert.True(MoedaManager.Instance.GastarSaldoJogador(1000));
        EngineHost.RunSeconds(1);
        Assert.Equal("0", Saldo().text);
    }

    /// <summary>
    /// An in-app purchase unlocks Ron and saves him without touching the 50 coins.
    /// </summary>
    [Fact]
    public void CompraIAPDesbloqueiaEGuardaSemGastarMoedas() {
        SaveAnterior(s => s.SalvarMoedas(50, false));
        MenuPrincipal menu = CarregarMenu();
        Personagem ron = menu.selecaoPersonagem.personagens[2];
        ron.ComprarIAP();
        Assert.True(ron.desbloqueado);
        Assert.False(ron.precoDisplay.activeSelf);
        Assert.Equal(50, MoedaManager.Instance.saldoJogador);
        Assert.True(Gravado().personagens["Ron"]);
    }

    // What save.data holds, deciphered with SaveManager's password.
    Save Gravado() {
        // Reads the file rather than SaveManager's memory, so each assertion on it also shows that
        // the change had been written to disk by then.
        return LitJson.JsonMapper.ToObject<Save>(Assets.USecurity.AES.Decrypt(File.ReadAllText(Path.Combine(dados, "save.data")), "VaiMexerPorque?!22"));
    }
}
