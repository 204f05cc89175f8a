using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class PartidaTests : TestePartida {
    static string Stats(string caminho) {
        return GameObject.FindGameObjectWithTag("1_PlayerStats").transform.Find(caminho).GetComponent<Text>().text;
    }

    static string Municao() {
        return GameObject.FindGameObjectWithTag("1_Inventario").GetComponentInChildren<Municao>().GetComponentInChildren<Text>().text;
    }

    [Fact]
    public void PartidaComecaComOPersonagemEscolhidoSuasRunasEORound1() {
        LojaTests.SaveAnterior(s => s.SalvarRunasSelecionadas(new List<Runa> {
            new Runa(0, 1500, 0, true, new[] { -1 }, "RunaVida"), new Runa(3, 400, 1, false, new[] { -1 }, "RunaPontos"), new Runa() }, false));

        CarregarMapa(2);
        EngineHost.RunFrames(2);

        Assert.Equal("Ron(Clone)", jogador.name);
        Assert.Equal(GameObject.Find("SpawnJogador1").transform.position, jogador.transform.position);
        Assert.Equal("120 / 120", Stats("VidaSlider/Fill Area/VidaInfo"));
        Assert.Equal("Staff", GameObject.FindGameObjectWithTag("1_Inventario").GetComponentInChildren<DetalhesArma>().textoNome.text);
        Assert.Equal("AvatarRon", GameObject.FindGameObjectWithTag("1_PlayerStats").transform.Find("Avatar").GetComponent<Image>().sprite.name);
        Assert.Equal("RunaPontos", GameObject.FindGameObjectWithTag("1_PlayerStats").transform.Find("Runas/Runa1").GetComponent<Image>().sprite.name);
        Assert.Equal("Cenario01", SoundManager.Instance.GetComponents<AudioSource>()[1].clip.name);
        Assert.Contains(Analytics.Events, e => e.name == "PartidaIniciada" && (int)e.data["personagem"] == 2);
        Assert.Equal(new[] { 0, -1, -1 }, SaveManager.Instance.GetRunasSelecionadas().Select(r => r.ID));
        Assert.Equal("1", GameObject.Find("Round").GetComponent<Text>().text);
    }

    [Fact]
    public void JogadorAndaMiraComMouseEControleDaDashECameraEMiraSeguem() {
        CarregarMapa(0);
        Acao("Movement", new Vector2(1, 0));
        EngineHost.RunSeconds(1);
        Acao("Movement", Vector2.zero);
        Assert.InRange(jogador.transform.position.x, 5.5f, 6.5f);
        EngineHost.RunSeconds(1);
        Vector3 camera = GameObject.Find("CameraRig").transform.position;
        Assert.Equal(jogador.transform.position.x, camera.x, 1);
        Assert.Equal(jogador.transform.position.z - 30, camera.z, 1);

        Vector2 mouse = NaTela(jogador.transform.position + new Vector3(0, 0, 5));
        Acao("Look", mouse);
        EngineHost.RunFrames(3);
        Assert.True(Vector3.Dot(jogador.transform.forward, Vector3.forward) > 0.999f);
        Assert.Equal((Vector3)mouse, GameObject.Find("1_CrosshairJoystick").transform.position);

        float z = jogador.transform.position.z;
        Acao("Dash");
        EngineHost.RunSeconds(0.3f);
        Assert.InRange(jogador.transform.position.z - z, 2.5f, 3.5f);

        Acao("Look", new Vector2(-1, 0), "Gamepad");
        EngineHost.RunFrames(3);
        Assert.True(Vector3.Dot(jogador.transform.forward, new Vector3(-1, 0, 0)) > 0.999f);
    }

    [Fact]
    public void VooCustaManaACadaSegundoNoArESemManaCustaVida() {
        CarregarMapa(3);
        var ultimate = jogador.GetComponent<Ultimate>();
        Acao("Dash", new Vector2(0, 1));
        EngineHost.RunSeconds(1.2f);
        Assert.True(jogador.transform.position.y > 1);
        int mana = ultimate.progresso;
        EngineHost.RunSeconds(1);
        Assert.Equal(mana - 8 + 5, ultimate.progresso);

        ultimate.UsarPontos(ultimate.progresso);
        EngineHost.RunSeconds(1);
        Assert.Equal(95, jogador.GetComponent<VidaJogador>().vidaAtual);
        Acao("Dash", Vector2.zero);
        EngineHost.RunSeconds(4);
        Assert.Equal(0, jogador.transform.position.y, 2);
    }

    [Fact]
    public void PistolaAcertaOInimigoNaMiraGastaUmaBalaEDaPontos() {
        CarregarMapa(0);
        VidaInimigo pomba = Inimigo("Pomba", new Vector3(0, 0, 6));
        Acao("Look", NaTela(pomba.transform.position + new Vector3(0, 1, 0)));
        EngineHost.RunFrames(2);
        Acao("Attack");

        Assert.Equal(51 - 20, pomba.vidaAtual);
        Assert.Equal("11<size=19> / 120</size>", Municao());
        EngineHost.RunSeconds(1);
        Assert.Equal("10", GameObject.Find("Pontos1").GetComponent<Text>().text);
    }

    public static IEnumerable<object[]> ArmasDeFogoEArremesso() {
        string[] outros = { "ARMAMENTO_PISTOLA", "ARMAMENTO_ESPADA", "ARMAMENTO_POCAO_VIDA", "ARMAMENTO_POCAO_MANA" };
        return Host.Cenas.Armas().Keys.Except(outros).Select(k => new object[] { k });
    }

    // Every other weapon a character carries or can get, put in the inventory as the shops and the weapon rune do, hits an
    // enemy in front: guns and staffs on a press, throwables on a held press (the sword, Liz's alone, in its own test).
    [Theory, MemberData(nameof(ArmasDeFogoEArremesso))]
    public void CadaArmaAcertaUmInimigo(string chave) {
        CarregarMapa(0);
        jogador.GetComponent<Inventario>().SetNovaArma(Host.Cenas.Armas()[chave], true);
        jogador.GetComponent<Ultimate>().AddPontos(100);
        EngineHost.RunFrames(2);
        Inimigo("Pomba", new Vector3(0, 0, 4));
        Acao("Look", NaTela(jogador.transform.position + new Vector3(0, 1, 4)));
        bool arremesso = jogador.GetComponent<Inventario>().CurrentWeapon is ArmaArremesso;
        Acao("Attack", arremesso ? new Vector2(0, 1) : (Vector2?)null);
        EngineHost.RunSeconds(0.5f);
        if (arremesso) Acao("Attack", Vector2.zero);
        EngineHost.RunSeconds(arremesso || chave == "ARMAMENTO_BOMBA" ? 6.5f : 2);
        Assert.True(Score.Instance.PontosAcumulados > 0);
    }

    // Liz's sword hits what comes into the blade while it swings; the fourth swing of a combo sends the rift, which hurts an
    // enemy it reaches; a held special, paid with mana, explodes around her on release.
    [Fact]
    public void EspadaDeLizAcertaNoGolpeComboLancaFendaEEspecialExplode() {
        CarregarMapa(1);
        Acao("Look", NaTela(jogador.transform.position + new Vector3(0, 0, 5)));
        Acao("Attack");
        EngineHost.RunSeconds(0.1f);
        VidaInimigo pomba = Inimigo("Pomba", new Vector3(0, 0, 1.6f));
        EngineHost.RunSeconds(0.1f);
        Assert.Equal(51 - 35, pomba.vidaAtual);

        for (int i = 0; i < 3; i++) { Acao("Attack"); EngineHost.RunSeconds(0.15f); }
        VidaInimigo longe = Inimigo("Pomba", new Vector3(0, 0, 4.5f));
        EngineHost.RunSeconds(0.5f);
        Assert.True(longe.vidaAtual <= 51 - 35);

        var ultimate = jogador.GetComponent<Ultimate>();
        ultimate.AddPontos(100);
        int mana = ultimate.progresso;
        VidaInimigo perto = Inimigo("Pomba", new Vector3(3, 0, -3));
        Acao("Attack", new Vector2(0, 1));
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(mana - 20, ultimate.progresso);
        EngineHost.RunSeconds(2);
        Acao("Attack", Vector2.zero);
        EngineHost.RunSeconds(0.5f);
        Assert.True(perto.estaMorto);
    }

    // The pistol's magazine runs out and the next press reloads from the reserve; a weapon without one stops at its last
    // round with the empty click; infinite ammo shows "- / -" and never runs out; slots switch by number, next and previous.
    [Fact]
    public void PenteRecarregaDaReservaSemMunicaoNaoAtiraInfinitaNuncaAcabaETrocaDeArma() {
        CarregarMapa(0);
        var inventario = jogador.GetComponent<Inventario>();
        Arma pistola = inventario.CurrentWeapon;
        for (int i = 0; i < 12; i++) { Acao("Attack"); EngineHost.RunSeconds(0.3f); }
        Assert.Equal("0<size=19> / 120</size>", Municao());
        Acao("Attack");
        Assert.Equal("11<size=19> / 108</size>", Municao());

        inventario.SetNovaArma(Host.Cenas.Armas()["ARMAMENTO_PRESENTE"], true);
        for (int i = 0; i < 6; i++) { Acao("Attack", new Vector2(0, 1)); Acao("Attack", Vector2.zero); EngineHost.RunSeconds(0.6f); }
        Assert.Equal("<color=#F41B44FF>0</color>", Municao());

        Acao("SwitchFirstWeapon");
        Assert.Same(pistola, inventario.CurrentWeapon);
        inventario.MunicaoInfinita();
        Acao("Attack");
        Assert.Equal("- / -", Municao());
        Assert.Equal(11, pistola.municaoAtual);
        Acao("SwitchNextWeapon");
        Assert.IsType<ArmaArremesso>(inventario.CurrentWeapon);
        EngineHost.RunSeconds(0.2f);
        Acao("SwitchWeapon", new Vector2(0, 1));
        Assert.Same(pistola, inventario.CurrentWeapon);
    }

    // The health potion heals and the mana potion fills mana, each use one of its two, and the empty one leaves the inventory;
    // upgrades of damage, fire rate and ammo (the fair stand's) show on the weapon's details with their counts.
    [Fact]
    public void PocoesCuramEDaoManaAteAcabarEUpgradesAparecemNosDetalhes() {
        CarregarMapa(0);
        var inventario = jogador.GetComponent<Inventario>();
        var vida = jogador.GetComponent<VidaJogador>();
        vida.LevarDano(60);
        inventario.SetNovaArma(Host.Cenas.Armas()["ARMAMENTO_POCAO_VIDA"], true);
        Acao("Attack");
        Assert.Equal(90, vida.vidaAtual);
        inventario.SetNovaArma(Host.Cenas.Armas()["ARMAMENTO_POCAO_MANA"], true);
        for (int i = 0; i < 2; i++) { Acao("Attack"); EngineHost.RunSeconds(0.6f); }
        Assert.Equal(100, jogador.GetComponent<Ultimate>().progresso);
        Assert.Equal(2, inventario.GetArmasInventario().Count(a => a != null));

        Acao("SwitchFirstWeapon");
        inventario.UpgradeDanoArmaAtual();
        inventario.AjustarTempoAtaqueArmaAtual(-0.05f);
        inventario.UpgradeMunicaoArmaAtual();
        var detalhes = GameObject.FindGameObjectWithTag("1_Inventario").GetComponentInChildren<DetalhesArma>();
        Assert.Equal(("40 (+1)", "5 (+1)"), (detalhes.textoDano.text, detalhes.textoCadencia.text));
        Assert.Equal("12<size=19> / 180</size>", Municao());
    }

    // Round 1 spawns its enemies at the spawn points, one at a time, and they chase the player; when every enemy of the
    // round is dead, round 2 starts with its banner, bigger numbers and, midway through the banner, 200 points to everyone;
    // its spawns wait their start time, though round 1's last one had another pending.
    [Fact]
    public void Round1SpawnaSeusInimigosEAoMorreremTodosORound2ComecaCom200Pontos() {
        CarregarMapa(0);
        jogador.GetComponent<VidaJogador>().invencivel = true;
        Assert.Equal(6, RoundManager.Instance.TotalInimigos);
        EngineHost.RunSeconds(3.1f);
        VidaInimigo primeiro = Object.FindObjectsOfType<VidaInimigo>().Single();
        Assert.Contains(GameObject.Find("RegiaoInicial").GetComponentsInChildren<Transform>(), s => (s.position - primeiro.transform.position).magnitude < 1);
        EngineHost.RunSeconds(1);
        Assert.True(primeiro.transform.position.magnitude < 24);

        int mortos = 0;
        for (int i = 0; i < 200 && RoundManager.Instance.roundAtual == 1; i++) {
            foreach (VidaInimigo v in Object.FindObjectsOfType<VidaInimigo>().Where(v => !v.estaMorto && v.comunicarInimigoMorto)) { v.LevarDano(999, 1); mortos++; }
            EngineHost.RunSeconds(0.5f);
        }
        Assert.Equal(6, mortos);
        Assert.Equal("2", GameObject.Find("Round").GetComponent<Text>().text);
        Assert.Equal(7, RoundManager.Instance.TotalInimigos);
        int pontos = Score.Instance.PontosAcumulados;
        EngineHost.RunSeconds(2);
        Assert.DoesNotContain(Object.FindObjectsOfType<VidaInimigo>(), v => !v.estaMorto);
        EngineHost.RunSeconds(2.2f);
        Assert.Equal(pontos + 200, Score.Instance.PontosAcumulados);
    }

    // An enemy back from its pool takes the ice's slowdown and the fire's burn again though it died under both, and its
    // speed multiplier counts once, at its spawn (the guard's) and when the slowdown ends; a dead guard no longer counts.
    [Fact]
    public void InimigoReusadoSenteGeloEFogoDeNovoEOMultiplicadorDeVelocidadeContaUmaVez() {
        CarregarMapa(0);
        jogador.GetComponent<VidaJogador>().invencivel = true;
        var efeito = new GameObject("Efeito");
        Random.InitState(3);
        int guardas = InimigoManager.Instance.nPombasGigante;
        VidaInimigo guarda = Inimigo("PombaGigante", new Vector3(0, 0, 12));
        var mov = guarda.GetComponent<MovimentoGuarda>();
        var agente = guarda.GetComponent<UnityEngine.AI.NavMeshAgent>();
        float velocidade = agente.speed;
        mov.SetMultiplicadorTemporario(0.5f, 5, efeito);
        guarda.LevarDanoPorTempo(0, 10, 5, 5, efeito, 1);
        EngineHost.RunSeconds(0.5f);
        guarda.LevarDano(9999, 1);
        EngineHost.RunSeconds(1);
        Assert.Equal(guardas, InimigoManager.Instance.nPombasGigante);

        mov.velocidadeMult = 2;
        Random.InitState(3);
        Assert.Same(guarda, Inimigo("PombaGigante", new Vector3(0, 0, 12)));
        EngineHost.RunFrame();
        Assert.Equal(velocidade * 2, agente.speed, 3);
        mov.SetMultiplicadorTemporario(0.5f, 1, efeito);
        guarda.LevarDanoPorTempo(0, 10, 2, 1, efeito, 1);
        int vida = guarda.vidaAtual;
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(velocidade, agente.speed, 3);
        EngineHost.RunSeconds(0.6f);
        Assert.Equal(velocidade * 2, agente.speed, 3);
        Assert.Equal(vida - 20, guarda.vidaAtual);
    }

    // RoundManager's numbers grow with the round (round 5 here, then the offline cap of 24 at once), and InimigoManager's
    // spawns pick each kind by its weight for the round (10 pigeons to 1 shooter to a half of each other kind in round 1).
    [Fact]
    public void NumerosDoRoundCrescemEOInimigoSorteadoSegueOsPesos() {
        CarregarMapa(0);
        var picks = new int[5];
        for (int i = 0; i < 12500; i++) picks[RoundManager.Instance.RandomInimigo]++;
        float[] pesos = { 10, 1, 0.5f, 0.5f, 0.5f };
        for (int i = 0; i < 5; i++) Assert.InRange(picks[i], pesos[i] * 1000 * 0.85f, pesos[i] * 1000 * 1.15f);

        for (int i = 1; i < 5; i++) RoundManager.Instance.StartNextRound();
        var r = RoundManager.Instance;
        Assert.Equal((10, 9, 67, 1), (r.TotalInimigos, r.MaxInimigosSimultaneos, r.VidaInimigo, r.DanoInimigoAdicional));
        Assert.Equal(4.9875f, r.VelocidadeInimigo, 3);
        Assert.Equal(0.69375f, r.TempoSpawnInimigo, 3);
        for (int i = 5; i < 20; i++) RoundManager.Instance.StartNextRound();
        Assert.Equal(24, r.MaxInimigosSimultaneos);
    }

    // The guard takes the free post nearest the player (posts join as a barrier's region opens) and holds it; the shooter
    // stops at its distance and shoots; the bomber stops further off and throws bombs; a beetle's death leaves a nest that
    // hatches young (not counted in the round) until it dies away.
    [Fact]
    public void GuardaTomaOPostoAtiradoraAtiraDeLongeBombardeiraArremessaENinhoChoca() {
        CarregarMapa(0);
        jogador.GetComponent<VidaJogador>().invencivel = true;
        var posto = new GameObject("Posto").AddComponent<Posicionamento>();
        posto.transform.position = new Vector3(8, 0, 8);
        InimigoManager.Instance.AddPosicionamentos(new[] { posto });
        VidaInimigo guarda = Inimigo("PombaGigante", new Vector3(-15, 0, 0));
        VidaInimigo atiradora = Inimigo("PombaAtiradora", new Vector3(0, 0, 20));
        VidaInimigo bombardeira = Inimigo("PombaBombardeira", new Vector3(0, 0, -22));
        Inimigo("Besouro", new Vector3(-6, 0, -6)).LevarDano(999, 1);
        bool tiro = false, bomba = false;
        for (int i = 0; i < 80; i++) {
            EngineHost.RunSeconds(0.1f);
            tiro |= Object.FindObjectsOfType<Projetil>().Any(p => p.alvo == Projetil.Alvo.Jogador);
            bomba |= Object.FindObjectsOfType<Bomba>().Any(b => b.name == "BombaPomba(Clone)");
            }
        Assert.True(posto.ocupado);
        Assert.Equal(MovimentoGuarda.Estados.EmPosicao, guarda.GetComponent<MovimentoGuarda>().estado);
        Assert.Equal(2, (guarda.transform.position - posto.transform.position).magnitude, 0);
        Assert.Equal(10, (atiradora.transform.position - jogador.transform.position).magnitude, 0);
        Assert.Equal(12, (bombardeira.transform.position - jogador.transform.position).magnitude, 0);
        Assert.True(tiro && bomba);
        Assert.True(Object.FindObjectOfType<Ninho>() != null);
        Assert.True(Object.FindObjectsOfType<VidaInimigo>().Count(v => v.pombaFilhote) >= 3);
        Assert.Equal(6, RoundManager.Instance.TotalInimigos);
    }

    // The ice spell slows the enemy it hits for a while; the fire spell's burn keeps hurting it over time; its death gives
    // its killer the enemy's points, doubled by the score multiplier (the rune of points'), and takes it back to its pool.
    [Fact]
    public void GeloDesaceleraFogoQueimaPorTempoEAMorteDaOsPontosAoMatador() {
        CarregarMapa(0);
        var inventario = jogador.GetComponent<Inventario>();
        jogador.GetComponent<Ultimate>().AddPontos(100);
        inventario.SetNovaArma(Host.Cenas.Armas()["ARMAMENTO_CAJADO_GELO"], true);
        VidaInimigo pomba = Inimigo("Pomba", new Vector3(0, 0, 8));
        var agente = pomba.GetComponent<UnityEngine.AI.NavMeshAgent>();
        float velocidade = agente.speed;
        Acao("Look", NaTela(pomba.transform.position + new Vector3(0, 1, 0)));
        Acao("Attack");
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(velocidade / 2, agente.speed, 3);
        EngineHost.RunSeconds(2);
        Assert.Equal(velocidade, agente.speed, 3);

        pomba.vidaAtual = 300;
        inventario.SetNovaArma(Host.Cenas.Armas()["ARMAMENTO_CAJADO_FOGO"], true);
        Acao("Attack");
        EngineHost.RunSeconds(0.5f);
        int depoisDoAcerto = pomba.vidaAtual;
        EngineHost.RunSeconds(3);
        Assert.Equal(depoisDoAcerto - 6 * 25, pomba.vidaAtual);

        Score.Instance.SetMultiplicador(2, true);
        int pontos = Score.Instance.PontosAcumulados;
        pomba.LevarDano(pomba.vidaAtual, 1);
        EngineHost.RunSeconds(1);
        Assert.Equal(pontos + 2 * 20, Score.Instance.PontosAcumulados);
        Assert.False(pomba.gameObject.activeSelf);
    }

    // A pigeon's pecks take life, with the damage flash; at a quarter of life the critical overlay shows; the rune of
    // rebirth's extra life revives the player, invulnerable for 6 s; the last death is game over.
    [Fact]
    public void BicadasTiramVidaComFlashVidaCriticaReviveComRunaInvencivelEGameOverNaUltima() {
        LojaTests.SaveAnterior(s => s.SalvarRunasSelecionadas(new List<Runa> {
            new Runa(8, 800, 1, true, new[] { -1 }, "RunaRessurreicao") }, false));
        CarregarMapa(0);
        var vida = jogador.GetComponent<VidaJogador>();
        Inimigo("Pomba", new Vector3(0, 0, 3));
        EngineHost.RunSeconds(1.2f);
        Assert.Equal(90, vida.vidaAtual);
        Assert.True(GameObject.FindGameObjectWithTag("DanoImagem").GetComponent<Image>().color.a > 0);
        Assert.False(GameObject.Find("VidaCritica"));
        vida.LevarDano(65);
        Assert.True(GameObject.Find("VidaCritica"));

        vida.LevarDano(100);
        Assert.True(GameManager.jogadorMorto && !jogador.GetComponent<MovimentoJogador>().enabled);
        EngineHost.RunSeconds(5.1f);
        Assert.Equal((false, 100, true), (GameManager.jogadorMorto, vida.vidaAtual, vida.invencivel));
        Assert.False(vida.LevarDano(10));
        EngineHost.RunSeconds(6);
        Assert.True(vida.LevarDano(100));
        EngineHost.RunSeconds(2.5f);
        Assert.True(GameManager.gameOver);
        Assert.True(GameObject.Find("Resultado"));
    }

    // Loot dropped where the player stands is picked up: coins to the match balance, life and mana potions, the ammo box
    // refilling the weapons, a rune into the match's runes, each with its floating text; the magnet (the rune's) pulls
    // loot in; loot nobody takes blinks and goes.
    [Fact]
    public void LootColetadoDaMoedasVidaManaMunicaoRunaImaPuxaENaoColetadoPiscaESome() {
        CarregarMapa(0);
        var vida = jogador.GetComponent<VidaJogador>();
        vida.LevarDano(30);
        Acao("Attack");
        Vector3 aqui = jogador.transform.position;
        foreach (string item in new[] { "Dinheiro", "PocaoVida", "PocaoMana", "CaixaMunicao", "RunaLoot" }) {
            LootManager.Instance.DropItem(item, aqui, Quaternion.identity);
            EngineHost.RunSeconds(0.1f);
            Assert.True(GameObject.Find("Texto" + item + "(Clone)"));
        }
        EngineHost.RunSeconds(1);
        Assert.Equal("50", GameObject.FindGameObjectWithTag("SaldoPartida").GetComponent<Text>().text);
        Assert.Equal(90, vida.vidaAtual);
        Assert.Equal(20, jogador.GetComponent<Ultimate>().progresso);
        Assert.Equal(12, jogador.GetComponent<Inventario>().CurrentWeapon.municaoAtual);
        Assert.Single(RunaManager.Instance.GetRunasColetadas());
        Assert.Equal(5 * 10, Score.Instance.PontosAcumulados);

        jogador.GetComponent<LootIma>().AtivarIma(true);
        LootManager.Instance.DropItem("Dinheiro", aqui + new Vector3(5, 0, 0), Quaternion.identity);
        LootManager.Instance.DropItem("Dinheiro", aqui + new Vector3(20, 0, 0), Quaternion.identity);
        EngineHost.RunSeconds(1);
        Assert.Equal(100, MoedaManager.Instance.saldoPartida);
        Loot longe = Object.FindObjectsOfType<Dinheiro>().Single();
        EngineHost.RunSeconds(5.3f);
        Assert.False(longe.meshRenderer.enabled);
        EngineHost.RunSeconds(4);
        Assert.False(longe.gameObject.activeSelf);
    }

    // Loot reused from its pool blinks from the same time before it goes as it did the first time; loot that never
    // expires is collected again when reused.
    [Fact]
    public void LootReusadoDoPoolPiscaDesdeOMesmoTempo() {
        CarregarMapa(0);
        jogador.GetComponent<VidaJogador>().invencivel = true;
        Vector3 longe = jogador.transform.position + new Vector3(20, 0, 0);
        LootManager.Instance.DropItem("Dinheiro", longe, Quaternion.identity);
        Loot primeiro = Object.FindObjectsOfType<Dinheiro>().Single();
        EngineHost.RunSeconds(10.1f);
        LootManager.Instance.DropItem("Dinheiro", longe, Quaternion.identity);
        Assert.Same(primeiro, Object.FindObjectsOfType<Dinheiro>().Single());
        EngineHost.RunSeconds(5.3f);
        Assert.False(primeiro.meshRenderer.enabled);

        primeiro.sumirAposTempo = false;
        for (int i = 0; i < 2; i++) {
            primeiro.transform.position = jogador.transform.position;
            EngineHost.RunSeconds(0.1f);
            LootManager.Instance.DropItem("Dinheiro", longe, Quaternion.identity);
        }
        Assert.Equal(100, MoedaManager.Instance.saldoPartida);
    }

    // A weapon taken with a full inventory and no switch to it replaces the active one, and is the one shown, with its details.
    [Fact]
    public void ArmaNovaSemTrocarComInventarioCheioSubstituiAAtualEAparece() {
        CarregarMapa(0);
        var inventario = jogador.GetComponent<Inventario>();
        foreach (string chave in new[] { "ARMAMENTO_BESTA", "ARMAMENTO_BOMBA", "ARMAMENTO_PIPOCA" })
            inventario.SetNovaArma(Host.Cenas.Armas()[chave], false);
        Assert.Equal("ARMAMENTO_PIPOCA", inventario.CurrentWeapon.NOME_KEY);
        Assert.True(inventario.CurrentWeapon.gameObject.activeInHierarchy);
        Assert.Equal("Popcorn", GameObject.FindGameObjectWithTag("1_Inventario").GetComponentInChildren<DetalhesArma>().textoNome.text);
    }

    // A sphere spell left piercing (its default) explodes on the enemy it hits, offline as online.
    [Fact]
    public void EsferaQueAtravessaExplodeNoInimigoQueAcerta() {
        CarregarMapa(2);
        VidaInimigo pomba = Inimigo("Pomba", new Vector3(0, 0, 6));
        GameObject prefab = Host.Cenas.Armas()["ARMAMENTO_CAJADO_ESFERAS"].GetComponent<CajadoEsferas>().magiaEspecialProjetil;
        var esfera = Object.Instantiate(prefab, pomba.transform.position + new Vector3(0, 1, -2), Quaternion.identity).GetComponent<MagiaEsfera>();
        esfera.atravessarInimigos = true;
        esfera.SetDano(10, jogador.transform, 1);
        EngineHost.RunSeconds(1);
        Assert.Equal(51 - 10 - 2 * 10, pomba.vidaAtual);
    }

    // A rune found new while every slot of the rune inventory is taken still joins the inventory.
    [Fact]
    public void RunaNovaComTodosOsSlotsTomadosEntraNoInventario() {
        LojaTests.SaveAnterior(s => s.SalvarInventario(Enumerable.Range(0, InventarioRunas.numeroSlots)
            .Select(i => new RunaData(new Runa(0, 1500, 0, true, new[] { -1 }, "RunaVida"), 1, i)).ToList(), false));
        CarregarMapa(0);
        RunaManager.Instance.ColetarRuna(3);
        RunaManager.Instance.SalvarInventario();
        Assert.Equal(3, SaveManager.Instance.GetInventario().Last().Runa.ID);
    }

    // Two score boosts that overlap don't stack; once both have ended, a gain counts once, not zero.
    [Fact]
    public void BoostsDePontosSobrepostosAoAcabarNaoZeramOsGanhos() {
        CarregarMapa(0);
        for (int i = 0; i < 2; i++) Score.Instance.SetMultiplicador(2, true);
        Score.Instance.AddScore(10, 1);
        for (int i = 0; i < 2; i++) Score.Instance.SetMultiplicador(2, false);
        Score.Instance.AddScore(10, 1);
        Assert.Equal(2 * 10 + 10, Score.Instance.PontosAcumulados);
    }

    // A bomb kept for reuse blinks its whole time again: touching the ground takes it to its 2 s of blinking, as at first.
    [Fact]
    public void BombaReusadaPiscaOMesmoTempoAntesDeExplodir() {
        CarregarMapa(0);
        var bomba = Object.Instantiate(Resources.Load<GameObject>("BombaPomba"), jogador.transform.position + new Vector3(20, 0, 0),
            Quaternion.identity).GetComponent<Bomba>();
        (bomba.explodirAoColidir, bomba.autoDestruicao, bomba.desabilitarAoExplodir) = (false, false, true);
        for (int uso = 0; uso < 2; uso++) {
            bomba.gameObject.SetActive(true);
            EngineHost.RunSeconds(1.5f);
            Assert.True(bomba.gameObject.activeSelf);
            EngineHost.RunSeconds(1);
            Assert.False(bomba.gameObject.activeSelf);
        }
    }

    // The first match opens on the tutorial guide, with time stopped, and later ones don't; the pause stops time and Cancel
    // resumes it; the controls guide opens and closes; leaving for the main menu saves and loads the menu.
    [Fact]
    public void TutorialSoNaPrimeiraPausaParaOTempoGuiaDeControlesEVoltaAoMenu() {
        CarregarMapa(0, tutorialVisto: false);
        Assert.Equal((0f, true), (Time.timeScale, GameManager.JogoPausado));
        Assert.True(Host.Comandos.Clicar("GuiaEntendi"));
        EngineHost.RunFrame();
        Assert.Equal((1f, false), (Time.timeScale, GameManager.JogoPausado));
        EngineHost.LoadScene("Cenario01");
        EngineHost.RunFrame();
        Assert.Equal(1f, Time.timeScale);

        Acao("Pause");
        Assert.Equal((0f, true), (Time.timeScale, GameManager.Instance.menuPause.IsOpened));
        Host.Comandos.Clicar("PausaControles");
        EngineHost.RunSeconds(0.5f);
        Assert.True(GameObject.Find("GuiaControles"));
        Host.Comandos.Clicar("GuiaVoltar");
        EngineHost.RunSeconds(0.5f);
        Assert.False(GameObject.Find("GuiaControles"));
        Acao("Cancel");
        Assert.Equal((1f, false), (Time.timeScale, GameManager.JogoPausado));

        EngineHost.RunSeconds(0.5f);
        Acao("Pause");
        Assert.Equal(0f, Time.timeScale);
        Host.Comandos.Clicar("PausaMenuPrincipal");
        Host.Comandos.Clicar("ConfirmarSair");
        EngineHost.RunSeconds(2);
        Assert.Equal("MenuPrincipal", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    // After game over the result counts up the points, the round and the coins, with 1 % of the points as a bonus from 5000
    // up, and lists the runes found; coins, runes and the new record are saved; "play again" reloads the map.
    [Fact]
    public void ResultadoMostraPontosRoundMoedasComBonusRunasESalvaRecorde() {
        CarregarMapa(0);
        Score.Instance.AddScore(6000, 1);
        MoedaManager.Instance.AddSaldoPartida(30);
        RunaManager.Instance.ColetarRuna(3);
        jogador.GetComponent<VidaJogador>().LevarDano(200);
        EngineHost.RunSeconds(5);

        string[] textos = { "ResultadoPontos", "ResultadoRounds", "ResultadoMoedas", "ResultadoMoedasTotal" };
        Assert.Equal(new[] { "6000", "1", "30", "90" }, textos.Select(t => GameObject.Find(t).GetComponent<Text>().text));
        Assert.Equal(1, GameObject.Find("ResultadoRunas").transform.childCount);
        Assert.True(GameObject.Find("NovoRecorde"));
        Assert.Contains(Analytics.Events, e => e.name == "PartidaFinalizada" && (int)e.data["bonus"] == 60);

        Host.Comandos.Clicar("ResultadoReiniciar");
        EngineHost.RunSeconds(1);
        Assert.Equal(0, Score.Instance.PontosAcumulados);
        Assert.Equal(90, SaveManager.Instance.GetMoedas());
        Assert.Equal((1, 6000), (SaveManager.Instance.GetHighScore().Round, SaveManager.Instance.GetHighScore().Pontuacao));
        Assert.Equal(3, SaveManager.Instance.GetInventario().Single().Runa.ID);
        EngineHost.LoadScene("MenuPrincipal");
        EngineHost.RunFrame();
        Assert.Equal(("Round 1", "6000 pts"), (Texto("RecordeRound"), Texto("RecordePontos")));
    }

    // A click while the runes appear one by one skips to the end: the rest of them are listed, each rune once.
    [Fact]
    public void PularDuranteARevelacaoListaCadaRunaUmaVez() {
        CarregarMapa(0);
        RunaManager.Instance.ColetarRuna(3);
        RunaManager.Instance.ColetarRuna(0);
        jogador.GetComponent<VidaJogador>().LevarDano(200);
        EngineHost.RunSeconds(2.1f);
        Transform runas = GameObject.Find("ResultadoRunas").transform;
        Assert.Equal(1, runas.childCount);
        Acao("Click");
        EngineHost.RunSeconds(1);
        Assert.Equal(2, runas.childCount);
    }

    // The coin bonus is 1 % of the points, rounded, from 5000 points up, and nothing below.
    [Fact]
    public void BonusDeMoedasSoAPartirDe5000Pontos() {
        CarregarMapa(0);
        Score.Instance.AddScore(4999, 1);
        GameManager.Instance.SalvarProgresso();
        Assert.Equal(0, MoedaManager.Instance.saldoJogador);
        Score.Instance.AddScore(1, 1);
        GameManager.Instance.SalvarProgresso();
        Assert.Equal(50, MoedaManager.Instance.saldoJogador);
    }

    // The dart crossbow's bolt deals a fifth of its damage; the dart it plants explodes a moment later with the whole damage.
    [Fact]
    public void BestaAcertaComUmQuintoDoDanoEODardoExplodeComOTodo() {
        CarregarMapa(0);
        jogador.GetComponent<Inventario>().SetNovaArma(Host.Cenas.Armas()["ARMAMENTO_BESTA"], true);
        VidaInimigo pomba = Inimigo("Pomba", new Vector3(0, 0, 8));
        Acao("Look", NaTela(pomba.transform.position + new Vector3(0, 1, 0)));
        Acao("Attack");
        Assert.Equal(51 - 40 / 5, pomba.vidaAtual);
        EngineHost.RunSeconds(1.6f);
        Assert.Equal(51 - 40 / 5 - 40, pomba.vidaAtual);
    }

    // The skin equipped in the menu dresses the character in a match.
    [Fact]
    public void SkinEquipadaVesteOPersonagemNaPartida() {
        LojaTests.SaveAnterior(s => s.SalvarSkinsEquipadas(new List<Skin> { new Skin(1, 0, 1000, "Jim_Gold", "#FFC83D") }, false));
        CarregarMapa(0);
        Assert.Equal("Jim_Gold", jogador.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture.name);
    }

    // The exploding pigeon runs at the player and blows up on touching him; shot dead, it blows up when its countdown ends.
    [Fact]
    public void PombaExplosivaExplodeAoTocarOJogadorOuAoFimDaContagemQuandoMorta() {
        CarregarMapa(0);
        var vida = jogador.GetComponent<VidaJogador>();
        VidaInimigo explosiva = Inimigo("PombaExplosiva", new Vector3(0, 0, 4));
        EngineHost.RunSeconds(2);
        Assert.Equal((true, 70), (explosiva.estaMorto, vida.vidaAtual));
        EngineHost.RunSeconds(2);
        Inimigo("PombaExplosiva", new Vector3(0, 0, 2)).LevarDano(999, 1);
        EngineHost.RunSeconds(0.9f);
        Assert.Equal(70, vida.vidaAtual);
        EngineHost.RunSeconds(0.4f);
        Assert.Equal(40, vida.vidaAtual);
    }
}
