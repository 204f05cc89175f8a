// The match's extras (issue 6): the stands bought with points, the ultimates, the achievements of a match, the hazards and
// ambience of the map, the Picoo battle and SendMap.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EZCameraShake;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ExtrasTests : TestePartida {
    // The player walks onto the thing of that name (a stand, a zone) and stays there.
    void IrPara(string nome) {
        jogador.transform.position = GameObject.Find(nome).transform.position;
        EngineHost.RunFrames(3);
    }

    static Text Pontos() { return GameObject.Find("Pontos1").GetComponent<Text>(); }

    // Standing at a stand opens its name and price; buying spends the points: the weapon goes to the inventory and the
    // price goes up; the barrier opens its region (spawn points and posts join InimigoManager), lights its path and
    // shakes the camera; the fair's upgrade raises the weapon's damage.
    [Fact]
    public void ComprarArmaBarreiraEUpgradeGastaPontos() {
        CarregarMapa(0);
        Score.Instance.AddScore(3000, 1);
        IrPara("BancaPipocaArma");
        Assert.Equal(("Popcorn", "200 pts"), (Texto("BancaPipocaArma/Canvas/Nome"), Texto("BancaPipocaArma/Canvas/Preco")));
        Acao("Buy");
        Assert.Equal("ARMAMENTO_PIPOCA", jogador.GetComponent<Inventario>().CurrentWeapon.NOME_KEY);
        Assert.Equal("400 pts", Texto("BancaPipocaArma/Canvas/Preco"));

        IrPara("BloqueioNorte");
        Assert.Equal(("Clear the path", "1000 pts"), (Texto("BloqueioNorte/Canvas/Nome"), Texto("BloqueioNorte/Canvas/Preco")));
        Acao("Buy");
        Assert.NotEmpty(CameraShaker.Instance.ShakeInstances);
        Assert.True(GameObject.Find("CaminhoBloqueioNorte"));
        Assert.Contains(GameObject.Find("RegiaoBloqueioNorte/Posicionamentos/Posto").GetComponent<Posicionamento>(), InimigoManager.Instance.posicionamentos);
        var spawns = (List<Transform>)typeof(InimigoManager).GetField("listaSpawn", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(InimigoManager.Instance);
        Assert.Contains(GameObject.Find("RegiaoBloqueioNorte/Spawn1").transform, spawns);
        EngineHost.RunSeconds(3.1f);
        Assert.False(GameObject.Find("BloqueioNorte"));

        Acao("SwitchFirstWeapon");
        IrPara("Barraca0");
        Acao("Buy");
        Assert.Equal(40, jogador.GetComponent<Inventario>().CurrentWeapon.dano);
        Assert.Equal("1000 pts", Texto("Barraca0/Canvas/Preco"));
        EngineHost.RunSeconds(1);
        Assert.Equal((3000 - 200 - 1000 - 500).ToString(), Pontos().text);
    }

    // Too few points: no purchase, and the points flash red. An upgrade the weapon can't take (ammo for Liz's sword) shows
    // the incompatible message instead of the price and doesn't sell. Only the chosen character's exclusive stand is there.
    [Fact]
    public void PoucosPontosPiscamVermelhoEUpgradeIncompativelNaoVende() {
        CarregarMapa(1);
        Assert.True(GameObject.Find("BancaBestaComum"));
        Assert.False(GameObject.Find("BancaEspingarda"));
        Score.Instance.AddScore(900, 1);
        EngineHost.RunSeconds(1);
        IrPara("BancaBesta");
        Acao("Buy");
        EngineHost.RunSeconds(0.15f);
        Assert.True(Pontos().color.g < 0.5f);
        Assert.Equal("ARMAMENTO_ESPADA", jogador.GetComponent<Inventario>().CurrentWeapon.NOME_KEY);

        IrPara("Barraca3");
        Assert.True(GameObject.Find("Barraca3/Incompativel"));
        Assert.False(GameObject.Find("Barraca3/Canvas"));
        Acao("Buy");
        EngineHost.RunSeconds(1);
        Assert.Equal("900", Pontos().text);
    }

    // The bargain rune halves the stands' prices as the match starts, and the rises that follow; the fair's price grows
    // with the upgrades bought (the speed: base price times the next upgrade's number).
    [Fact]
    public void RunaDePromocaoReajustaOsPrecosEAFeiraCobraPorUpgrade() {
        LojaTests.SaveAnterior(s => s.SalvarRunasSelecionadas(new List<Runa> {
            new Runa(4, 300, 1, false, new[] { -1 }, "RunaPromocao") }, false));
        CarregarMapa(0);
        Score.Instance.AddScore(3000, 1);
        IrPara("BancaPipocaArma");
        Assert.Equal("100 pts", Texto("BancaPipocaArma/Canvas/Preco"));
        Acao("Buy");
        Assert.Equal("200 pts", Texto("BancaPipocaArma/Canvas/Preco"));
        IrPara("Barraca1");
        Assert.Equal("250 pts", Texto("Barraca1/Canvas/Preco"));
        Acao("Buy");
        Acao("Buy");
        Assert.Equal("750 pts", Texto("Barraca1/Canvas/Preco"));
        Assert.Equal(2, jogador.GetComponent<MovimentoJogador>().upgradesVelocidade);
        EngineHost.RunSeconds(1);
        Assert.Equal((3000 - 100 - 250 - 500).ToString(), Pontos().text);
    }

    // ---------------------------------------------------------------- ultimates

    // A kill's points fill the bar; full, the ready message shows; the ultimate then does its character's own (Jim's bomb
    // arcs, Liz's spin and daggers, Ron's blizzard, Picoo's explosions), invulnerable while it lasts, and the bar empties.
    [Theory]
    [InlineData(0, "BombaUltimate(Clone)")]
    [InlineData(1, "Adaga(Clone)")]
    [InlineData(2, "MagiaGeloUltimate(Clone)")]
    [InlineData(3, "Explosao(Clone)")]
    public void UltimateCheioFazOSeuInvencivelEEsvaziaABarra(int personagem, string efeito) {
        CarregarMapa(personagem);
        var ultimate = jogador.GetComponent<Ultimate>();
        int antes = ultimate.progresso;
        Inimigo("Pomba", new Vector3(0, 0, 4)).LevarDano(999, 1);
        Assert.Equal(antes + 20, ultimate.progresso);
        ultimate.AddPontos(1000);
        EngineHost.RunFrame();
        Assert.Equal("Ultimate ready!", GameObject.Find("MsgUltimate").GetComponent<Text>().text);

        Acao("Ultimate");
        EngineHost.RunSeconds(1);
        Assert.True(GameObject.Find(efeito));
        Assert.False(jogador.GetComponent<VidaJogador>().LevarDano(10));
        Assert.False(GameObject.Find("MsgUltimate"));
        Assert.InRange(ultimate.progresso, 0, 50);
    }

    // Ron's blizzard falls within its range around him and hurts the enemies there.
    [Fact]
    public void NevascaDeRonCaiEmVoltaDeleEFereOsInimigos() {
        CarregarMapa(2);
        var ultimate = jogador.GetComponent<UltimateMago>();
        ultimate.rangeMax = 3;
        VidaInimigo pomba = Inimigo("Pomba", new Vector3(0, 0, 4));
        ultimate.AddPontos(1000);
        Acao("Ultimate");
        EngineHost.RunSeconds(2);
        Assert.True(pomba.vidaAtual < 51);
    }

    // Pressed short of full, it is refused with the message and nothing spent; every 30th kill raises the kills' multiplier;
    // a full bar takes no more.
    [Fact]
    public void UltimateIncompletoRecusaA30aMorteMultiplicaEBarraCheiaNaoSobe() {
        CarregarMapa(0);
        var ultimate = jogador.GetComponent<Ultimate>();
        for (int i = 0; i < 29; i++) ultimate.InimigoMorto(5);
        Acao("Ultimate");
        Text recusa = GameObject.FindGameObjectWithTag("1_PlayerStats").transform.Find("UltimateSlider/Mensagem").GetComponent<Text>();
        Assert.Equal((true, "Ultimate not charged yet!"), (recusa.gameObject.activeSelf, recusa.text));
        Assert.Equal(29 * 5, ultimate.progresso);
        ultimate.InimigoMorto(5);
        Assert.Equal(29 * 5 + 10, ultimate.progresso);
        ultimate.AddPontos(1000);
        ultimate.InimigoMorto(5);
        EngineHost.RunFrame();
        Assert.Equal("300 / 300", GameObject.Find("ManaInfo").GetComponent<Text>().text);
    }

    // ---------------------------------------------------------------- achievements

    static bool Conquista(string chave) {
        return SaveManager.Instance.GetAchievements().ContainsKey(chave) && Steamworks.SteamStandIn.AchievementStored(chave);
    }

    // Reaching round 2, every path opened, round 10 unhurt, round 15 with no runes, no ultimate and no path opened (on
    // another match): each achievement is kept in the save and stored on Steam.
    [Fact]
    public void ConquistasDaPartidaFicamNoSaveENoSteam() {
        CarregarMapa(2);
        RoundManager.Instance.StartNextRound();
        Assert.True(Conquista(AchievementsManager.AC_ROUND_1));
        Score.Instance.AddScore(5000, 1);
        foreach (string b in new[] { "BloqueioNorte", "BloqueioLeste" }) {
            IrPara(b);
            Assert.False(Conquista(AchievementsManager.AC_PATHS + 0));
            Acao("Buy");
        }
        Assert.True(Conquista(AchievementsManager.AC_PATHS + 0));
        for (int i = 2; i < 10; i++) RoundManager.Instance.StartNextRound();
        Assert.True(Conquista(AchievementsManager.AC_ROUND_10) && Conquista(AchievementsManager.AC_NO_DAMAGE));

        EngineHost.LoadScene("Cenario01");
        EngineHost.RunFrame();
        for (int i = 1; i < 15; i++) RoundManager.Instance.StartNextRound();
        foreach (string c in new[] { AchievementsManager.AC_ROUND_MAP + 0, AchievementsManager.AC_ROUND_CHAR + 2, AchievementsManager.AC_NO_RUNES, AchievementsManager.AC_LEGEND })
            Assert.True(Conquista(c), c);
        string save = Assets.USecurity.AES.Decrypt(File.ReadAllText(Path.Combine(dados, "save.data")), "VaiMexerPorque?!22");
        Assert.True(LitJson.JsonMapper.ToObject<Save>(save).achievements.ContainsKey(AchievementsManager.AC_LEGEND));
    }

    // A hit taken loses the unhurt one; the ultimate used or a rune worn loses the legend, and the rune the no-runes one;
    // an achievement reached again in a later match is not unlocked twice.
    [Fact]
    public void DanoUltimateERunasImpedemSuasConquistasEAsJaLiberadasNaoRepetem() {
        LojaTests.SaveAnterior(s => s.SalvarRunasSelecionadas(new List<Runa> {
            new Runa(3, 400, 1, false, new[] { -1 }, "RunaPontos") }, false));
        CarregarMapa(0);
        jogador.GetComponent<VidaJogador>().LevarDano(10);
        jogador.GetComponent<Ultimate>().AddPontos(1000);
        Acao("Ultimate");
        for (int i = 1; i < 15; i++) RoundManager.Instance.StartNextRound();
        Assert.True(Conquista(AchievementsManager.AC_ROUND_10));
        foreach (string c in new[] { AchievementsManager.AC_NO_DAMAGE, AchievementsManager.AC_LEGEND, AchievementsManager.AC_NO_RUNES })
            Assert.False(SaveManager.Instance.GetAchievements().ContainsKey(c), c);

        EngineHost.LoadScene("Cenario01");
        EngineHost.RunFrame();
        RoundManager.Instance.StartNextRound();
        Assert.Equal(2, RoundManager.Instance.roundAtual);
    }

    // ---------------------------------------------------------------- hazards and ambience

    static float Sujeira() { return GameObject.FindGameObjectWithTag("VisaoSuja").GetComponent<Image>().color.a; }

    // The fire hurts who stands in it each second; the bug zone puts the players back at their spawn; the death zone kills
    // the enemy in it; the audio zone switches its source on; the wall fades (and lets through) while the player is by
    // it; the pigeon talks; the pigeon on the post poops on who stands below, dirtying the screen; the stands' items spin.
    [Fact]
    public void FogoBugZoneZonaDeMorteAudioParedePombaECocoDoPoste() {
        CarregarMapa(0);
        var vida = jogador.GetComponent<VidaJogador>();
        IrPara("Fogueira");
        EngineHost.RunSeconds(2.05f);
        Assert.Equal(90, vida.vidaAtual);
        IrPara("BugZone");
        Assert.Equal(GameObject.Find("SpawnJogador1").transform.position, jogador.transform.position);
        VidaInimigo pomba = Inimigo("Pomba", GameObject.Find("ZonaMorte").transform.position - jogador.transform.position);
        EngineHost.RunFrames(3);
        Assert.True(pomba.estaMorto);
        IrPara("ZonaAudio");
        Assert.True(GameObject.Find("SomAmbiente").GetComponent<AudioSource>().enabled);
        IrPara("ZonaParede");
        var parede = GameObject.Find("Parede");
        Assert.Equal(("ParedeTransparente", false), (parede.GetComponent<MeshRenderer>().material.name, parede.GetComponent<BoxCollider>().enabled));
        IrPara("SpawnJogador1");
        Assert.Equal(("Parede", true), (parede.GetComponent<MeshRenderer>().material.name, parede.GetComponent<BoxCollider>().enabled));
        Assert.Equal("Coo! The stalls take points, not coins.", GameObject.Find("PombaFalante/Balao/Fala").GetComponent<Text>().text);
        float giro = GameObject.Find("BancaPipocaArma/Item").transform.eulerAngles.y;
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(giro + 45, GameObject.Find("BancaPipocaArma/Item").transform.eulerAngles.y, 0);

        jogador.transform.position = new Vector3(-14, 0, 10);
        Assert.Equal(0, Sujeira());
        EngineHost.RunSeconds(6);
        Assert.Equal(1, Sujeira());
        Assert.True(Conquista(AchievementsManager.AC_DIRTY));
    }

    // The pooping pigeon bursts as it touches the player, after its countdown: it hurts and dirties the screen, which clears
    // after a while; a pigeon's poop where it died hurts who steps in it; dying in the fire is an achievement.
    [Fact]
    public void PombaCagonaExplodeSujandoCocoNoChaoFereEMorrerNoFogoEConquista() {
        CarregarMapa(0);
        var vida = jogador.GetComponent<VidaJogador>();
        VidaInimigo cagona = Inimigo("PombaCagona", new Vector3(0, 0, 3));
        EngineHost.RunSeconds(2);
        Assert.True(cagona.estaMorto);
        Assert.Equal((85, 1f), (vida.vidaAtual, Sujeira()));
        EngineHost.RunSeconds(5.6f);
        Assert.Equal(0, Sujeira());

        Object.Instantiate(Object.FindObjectOfType<VidaInimigo>().coco, jogador.transform.position, Quaternion.identity);
        EngineHost.RunSeconds(1.1f);
        Assert.Equal(85 - RoundManager.Instance.DanoCoco, vida.vidaAtual);

        vida.LevarDano(vida.vidaAtual - 3);
        IrPara("Fogueira");
        EngineHost.RunSeconds(1);
        Assert.True(vida.estaMorto);
        Assert.True(Conquista(AchievementsManager.AC_CAMPFIRE));
    }

    // The animated barrier, bought, plays its opening and is switched off by the clip's end.
    [Fact]
    public void BarreiraAnimadaSeDesligaNoFimDaAnimacao() {
        CarregarMapa(0);
        Score.Instance.AddScore(1000, 1);
        IrPara("BloqueioLeste");
        Acao("Buy");
        Assert.True(GameObject.Find("BloqueioLeste"));
        EngineHost.RunSeconds(1.1f);
        Assert.False(GameObject.Find("BloqueioLeste"));
        Assert.True(GameObject.Find("CaminhoBloqueioLeste"));
    }

    // ---------------------------------------------------------------- the Picoo battle

    // Walks back and forth in the grass until its chance starts the battle, then waits for the turn's buttons.
    void BatalhaNaGrama() {
        Vector3 grama = GameObject.Find("Grama").transform.position;
        for (int i = 0; i < 100 && !BattleScene.Instance.BattleStarted; i++) {
            jogador.transform.position = grama + new Vector3(i % 2 == 0 ? -1.5f : 1.5f, 0, 0);
            EngineHost.RunFrames(2);
        }
        Assert.True(BattleScene.Instance.BattleStarted);
        EngineHost.RunSeconds(8);
    }

    static string Msg() { return BattleScene.Instance.textBattleMsg.text; }

    // A battle button, and the time its message takes to be written.
    static void Botao(string nome) {
        Assert.True(Host.Comandos.Clicar(nome), nome);
        EngineHost.RunSeconds(1.5f);
    }

    // Walking in the grass starts the battle: the map pauses, both bars show, the player's name and life; an attack is
    // answered by Picoo's, turn by turn; the character button has no one to switch to; running away goes back to the map.
    [Fact]
    public void GramaComecaBatalhaTurnosEFugirVoltaAoMapa() {
        CarregarMapa(1);
        BatalhaNaGrama();
        Assert.True(GameManager.JogoPausado);
        Assert.False(GameObject.Find("HUDCanvas"));
        Assert.Equal(("Liz", "100", "/ 100"), (Texto("NomeJogador"), Texto("VidaAtual"), Texto("VidaMaxima")));
        Assert.True(GameObject.Find("BarraPicoo") && GameObject.Find("BarraJogador"));

        Botao("BatalhaAtacar");
        Assert.Equal("Liz used Sword Slash!", Msg());
        Assert.False(GameObject.Find("Botoes"));
        EngineHost.RunSeconds(2.5f);
        Assert.Equal("Picoo used Dive!", Msg());
        EngineHost.RunSeconds(1.5f);
        Assert.Equal(85, GameObject.Find("BatalhaCanvas/Barras/BarraPicoo/Vida").GetComponent<Slider>().value);
        Assert.Equal(("80", true), (Texto("VidaAtual"), (bool)GameObject.Find("Botoes")));
        Botao("BatalhaPersonagem");
        Assert.Equal("There is no one else to switch to!", Msg());
        EngineHost.RunSeconds(1);

        Botao("BatalhaFugir");
        Assert.Equal("You got away safely!", Msg());
        EngineHost.RunSeconds(3);
        Assert.False(GameManager.JogoPausado);
        Assert.True(GameObject.Find("HUDCanvas"));
        Assert.Equal(80, jogador.GetComponent<VidaJogador>().vidaAtual);
    }

    // Turns go on until one side faints: Picoo fainting gives everyone 100 points; the player fainting costs them the life
    // lost in the battle, back in the map (here, all of it).
    [Fact]
    public void PicooDesmaiaDa100PontosEJogadorDesmaiadoPerdeAVidaNoMapa() {
        CarregarMapa(0);
        var vida = jogador.GetComponent<VidaJogador>();
        vida.AumentarVida(50);
        BatalhaNaGrama();
        for (int i = 0; i < 6; i++) { Botao("BatalhaAtacar"); EngineHost.RunSeconds(4); }
        Botao("BatalhaAtacar");
        EngineHost.RunSeconds(2.5f);
        Assert.Equal("Picoo fainted!", Msg());
        EngineHost.RunSeconds(5);
        Assert.Equal((100, 30), (Score.Instance.PontosAcumulados, vida.vidaAtual));

        BatalhaNaGrama();
        Assert.Equal(vida.vidaAtual.ToString(), Texto("VidaAtual"));
        for (int i = 0; i < 3 && Msg() != "You fainted!"; i++) { Botao("BatalhaAtacar"); EngineHost.RunSeconds(4.5f); }
        Assert.Equal("You fainted!", Msg());
        EngineHost.RunSeconds(5);
        Assert.True(vida.estaMorto);
    }

    // Popcorn thrown may capture Picoo, the likelier the weaker it is: caught, Picoo is unlocked for good and everyone
    // gets 200 points; a miss lets Picoo attack. Each popcorn thrown is gone from the inventory.
    [Fact]
    public void PipocaCapturaPicooQueFicaDesbloqueado() {
        CarregarMapa(0);
        jogador.GetComponent<Inventario>().SetNovaArma(Host.Cenas.Armas()["ARMAMENTO_PIPOCA"], true);
        Arma pipoca = jogador.GetComponent<Inventario>().CurrentWeapon;
        jogador.GetComponent<VidaJogador>().AumentarVida(100);
        BatalhaNaGrama();
        Assert.Equal("5", Texto("NumeroPipocas"));
        Botao("BatalhaPipoca");
        EngineHost.RunSeconds(6.5f);
        Assert.Equal(("Oh no! Picoo broke free!", "4"), (Msg(), BattleScene.Instance.textNumberPopcorns.text));
        EngineHost.RunSeconds(4);
        for (int i = 0; i < 4; i++) { Botao("BatalhaAtacar"); EngineHost.RunSeconds(4); }
        int arremessos = 1;
        while (BattleScene.Instance.BattleStarted && Host.Comandos.Clicar("BatalhaPipoca")) { arremessos++; EngineHost.RunSeconds(12); }
        Assert.Equal("Picoo can now be played!", Msg());
        EngineHost.RunSeconds(6);
        Assert.Equal((200, 5 - arremessos), (Score.Instance.PontosAcumulados, pipoca.municaoAtual));
        Assert.True(SaveManager.Instance.GetDesbloqueavelPersonagem("Picoo"));
    }

    // ---------------------------------------------------------------- SendMap

    // A grid serialized comes back the same; a null grid comes back as default; a buffer shorter than its header tells
    // throws.
    [Fact]
    public void SendMapDevolveOMesmoGridNuloComoDefaultECurtoFalha() {
        var grid = new float[,] { { 1, 2.5f, -3, 0 }, { 4, 5, 6, 7 }, { 8, 9, 10, float.MaxValue } };
        byte[] bytes = SendMap.Serialize(grid);
        Assert.Equal(grid, SendMap.Deserialize<float[,]>(bytes));
        Assert.Null(SendMap.Deserialize<float[,]>(SendMap.Serialize(null)));
        Assert.Throws<EndOfStreamException>(() => SendMap.Deserialize<float[,]>(bytes.Take(bytes.Length - 4).ToArray()));
    }
}
