using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class CoopTests : TestePartida {
    static Transform Stats(int n) { return GameObject.FindGameObjectWithTag(n + "_PlayerStats").transform; }

    // A player joins from that device and takes the character the co-op selection shows (Jim, the first).
    static GameObject Entrar(string dispositivo) {
        Acao("Join", null, dispositivo);
        Clicar("CoopConfirmar");
        return GameManager.Instance.GetUltimoJogadorAdd();
    }

    // A join from a new gamepad pauses and opens the co-op selection, where a locked character can't be confirmed; the
    // chosen one spawns at the second spawn point, paired to the gamepad, with its HUD, inventory and runes; player 1's HUD
    // takes the corner layout; cancelling adds nobody and resumes.
    [Fact]
    public void JogadorEntraPeloControleEscolhePersonagemENasceComHUDERunas() {
        LojaTests.SaveAnterior(s => s.SalvarRunasSelecionadas(new List<Runa> {
            new Runa(0, 1500, 0, true, new[] { -1 }, "RunaVida") }, false));
        CarregarMapa(0);
        Acao("Join", null, "Gamepad");
        EngineHost.RunSeconds(0.5f);
        Assert.Equal((0f, true), (Time.timeScale, GameManager.JogoPausado));
        Assert.Equal(("Jim", 0f), (Texto("CoopNome"), GameObject.Find("Canvas/SelecaoCoop/Frame").GetComponent<RectTransform>().anchoredPosition.x));
        Clicar("CoopProximo");
        Assert.Equal("???", Texto("CoopNome"));
        Assert.False(GameObject.Find("CoopConfirmar"));
        Clicar("CoopAnterior");
        Clicar("CoopConfirmar");

        GameObject p2 = GameManager.Instance.jogadores[1];
        Assert.Equal((1f, false), (Time.timeScale, GameManager.JogoPausado));
        Assert.False(GameObject.Find("SelecaoCoop"));
        Assert.Equal(GameObject.Find("SpawnJogador2").transform.position, p2.transform.position);
        Assert.Same(p2.GetComponent<PlayerInput>(), PlayerInput.FindFirstPairedToDevice(InputSystem.devices.Last()));
        Assert.Equal(("P2", "120 / 120"), (Stats(2).Find("Nome").GetComponent<Text>().text, Stats(2).Find("VidaSlider/Fill Area/VidaInfo").GetComponent<Text>().text));
        Assert.Equal("RunaVida", Stats(2).Find("Runas/Runa0").GetComponent<Image>().sprite.name);
        Assert.Equal("Pistol", GameObject.FindGameObjectWithTag("2_Inventario").GetComponentInChildren<DetalhesArma>().textoNome.text);
        Assert.Equal((Vector2.zero, 0.25f), (GameObject.FindGameObjectWithTag("1_Inventario").GetComponent<RectTransform>().pivot, Stats(1).localScale.x));
        Assert.Equal("P1", Stats(1).Find("Nome").GetComponent<Text>().text);
        Assert.False(GameObject.FindGameObjectWithTag("1_Inventario").GetComponentInChildren<DetalhesArma>().infoDetalhada.activeInHierarchy);

        Acao("Movement", new Vector2(1, 0), "Gamepad");
        EngineHost.RunSeconds(1);
        Acao("Movement", Vector2.zero, "Gamepad");
        Assert.InRange(p2.transform.position.x - 2, 5.5f, 6.5f);
        Assert.Equal(0, jogador.transform.position.x, 2);

        Acao("Join", null, "Gamepad#2");
        Clicar("CoopCancelar");
        Assert.Equal((1f, false, 2), (Time.timeScale, GameManager.JogoPausado, GameManager.Instance.TotalPlayersLocal()));
    }

    // Playing alone, input from a gamepad moves player 1's control scheme to it, and keyboard input moves it back; the
    // cursor the pause menu shows hides while the gamepad plays.
    [Fact]
    public void JogadorSozinhoPassaParaOControleEVoltaAoTecladoComOCursor() {
        CarregarMapa(0);
        var input = jogador.GetComponent<PlayerInput>();
        Acao("Look", new Vector2(-1, 0), "Gamepad");
        Assert.Equal(("Gamepad", true), (input.currentControlScheme, InputUI.Instance.IsUsingJoystick));
        Acao("Pause", null, "Gamepad");
        Assert.Equal((true, false), (GameManager.JogoPausado, Cursor.visible));
        Acao("Cancel", null, "Gamepad");
        Acao("Movement", new Vector2(1, 0), "Keyboard");
        Assert.Equal(("Keyboard&Mouse", false), (input.currentControlScheme, InputUI.Instance.IsUsingJoystick));
        EngineHost.RunSeconds(0.5f);
        Acao("Pause", null, "Keyboard");
        Assert.True(Cursor.visible);
    }

    // In co-op a player who goes down waits, losing life each second, for a partner; one standing by for 5 s revives them
    // with half their life and the co-op revive achievement; the game is over only when the last one goes down.
    [Fact]
    public void ParceiroPertoReviveQuemCaiuEFimSoQuandoTodosCaem() {
        CarregarMapa(0);
        var vida2 = Entrar("Gamepad").GetComponent<VidaJogador>();
        vida2.invencivel = true;
        vida2.transform.position += new Vector3(10, 0, 0);
        var vida1 = jogador.GetComponent<VidaJogador>();
        vida1.LevarDano(100);
        EngineHost.RunSeconds(1.1f);
        Assert.Equal((true, false, 95), (vida1.estaMorto, GameManager.gameOver, vida1.vidaAtual));
        vida2.transform.position = jogador.transform.position + new Vector3(1, 0, 0);
        EngineHost.RunSeconds(4.9f);
        Assert.True(vida1.estaMorto);
        EngineHost.RunSeconds(0.2f);
        Assert.False(vida1.estaMorto);
        Assert.True(Steamworks.SteamStandIn.AchievementStored(AchievementsManager.AC_COOP_REVIVE));
        EngineHost.RunSeconds(3.1f);
        Assert.Equal(50, vida1.vidaAtual);

        vida2.invencivel = false;
        vida2.LevarDano(100);
        Assert.False(GameManager.gameOver);
        vida1.invencivel = false;
        vida1.LevarDano(100);
        EngineHost.RunSeconds(2.5f);
        Assert.True(GameManager.gameOver);
        Assert.True(GameObject.Find("Resultado"));
    }

    // Each joiner takes the first free slot: the third spawns at the third point with the third HUD, and the join message
    // moves behind it; each extra player adds half to the coop factor, which scales the next rounds' enemies and, by 0.6,
    // each player's points; from three players the HUD expands.
    [Fact]
    public void TerceiroTomaOTerceiroLugarEOFatorCoopEscalaInimigosEPontos() {
        CarregarMapa(0);
        Entrar("Gamepad");
        GameObject p3 = Entrar("Gamepad#2");
        Assert.Equal(3, p3.GetComponent<IdentificadorPlayer>().IdJogador);
        Assert.Equal(GameObject.Find("SpawnJogador3").transform.position, p3.transform.position);
        Assert.Equal("P3", Stats(3).Find("Nome").GetComponent<Text>().text);
        Assert.Equal(GameManager.Instance.playerStats[3].transform.position, GameObject.Find("MsgJogadorEntrar").transform.position);
        Assert.Equal(CanvasScaler.ScreenMatchMode.Expand, GameObject.Find("HUDCanvas").GetComponent<CanvasScaler>().screenMatchMode);
        Assert.Equal(2f, GameManager.Instance.FatorCoop);
        RoundManager.Instance.StartNextRound();
        Assert.Equal(13, RoundManager.Instance.TotalInimigos);
        Score.Instance.AddScore(10, 3);
        EngineHost.RunSeconds(1);
        Assert.Equal("12", GameObject.Find("Pontos3").GetComponent<Text>().text);
    }

    // A join opens the selection only from a device no player holds, while the game runs, for up to four local players;
    // in co-op another device's input no longer takes player 1 over.
    [Fact]
    public void EntradaSoDeDispositivoLivreComOJogoCorrendoEAteQuatroJogadores() {
        CarregarMapa(0);
        Acao("Join", null, "Keyboard");
        Assert.False(GameManager.Instance.PlayerJoining);
        Acao("Pause");
        Acao("Join", null, "Gamepad");
        Assert.False(GameManager.Instance.PlayerJoining);
        Acao("Cancel");
        Entrar("Gamepad");
        Entrar("Gamepad#2");
        Entrar("Gamepad#3");
        Acao("Join", null, "Gamepad#4");
        Assert.Equal((false, 4, 1f), (GameManager.Instance.PlayerJoining, GameManager.Instance.TotalPlayersLocal(), Time.timeScale));
        Assert.False(GameObject.Find("MsgJogadorEntrar"));
        Acao("Look", new Vector2(1, 0), "Gamepad#4");
        Assert.Equal("Keyboard&Mouse", jogador.GetComponent<PlayerInput>().currentControlScheme);
    }

    // Reviving needs a partner who stays: while one stands by the downed player stops losing life, and leaving starts the
    // revive over; two partners revive in half the time; a second fall bleeds twice as fast and gives back a quarter.
    [Fact]
    public void ReviverRecomecaQuandoOParceiroSaiDoisReviveremMetadeDoTempo() {
        CarregarMapa(0);
        var ajudantes = new[] { Entrar("Gamepad"), Entrar("Gamepad#2") };
        foreach (GameObject a in ajudantes) a.GetComponent<VidaJogador>().invencivel = true;
        var vida1 = jogador.GetComponent<VidaJogador>();
        vida1.LevarDano(100);
        ajudantes[0].transform.position = jogador.transform.position + new Vector3(1, 0, 0);
        EngineHost.RunSeconds(4);
        Assert.Equal(100, vida1.vidaAtual);
        ajudantes[0].transform.position += new Vector3(10, 0, 0);
        EngineHost.RunSeconds(1.1f);
        Assert.Equal((true, 95), (vida1.estaMorto, vida1.vidaAtual));
        ajudantes[0].transform.position -= new Vector3(10, 0, 0);
        ajudantes[1].transform.position = jogador.transform.position - new Vector3(1, 0, 0);
        EngineHost.RunSeconds(2.4f);
        Assert.True(vida1.estaMorto);
        EngineHost.RunSeconds(0.2f);
        Assert.False(vida1.estaMorto);

        EngineHost.RunSeconds(9.1f);
        foreach (GameObject a in ajudantes) a.transform.position += new Vector3(10, 0, 0);
        vida1.LevarDano(100);
        EngineHost.RunSeconds(1.1f);
        Assert.Equal(90, vida1.vidaAtual);
        ajudantes[0].transform.position -= new Vector3(10, 0, 0);
        EngineHost.RunSeconds(8.2f);
        Assert.Equal(25, vida1.vidaAtual);
    }
}
