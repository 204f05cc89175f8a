// Steam (issue 9): the leaderboard, achievements, the Steam lobby with a friend's invite, and the Steam nickname, through
// the menu, a match and the Steamworks stand-in's users, scores and lobbies.
using System;
using System.IO;
using System.Linq;
using Photon.Pun;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class SteamTests : TestePartida {
    /// <summary>
    /// Runs one console command, then lets half a second of engine time pass so that remote-player
    /// state is applied before the next step.
    /// </summary>
    static void Comando(string linha) {
        Host.Comandos.Executar(linha);
        EngineHost.RunSeconds(0.5f);
    }

    static Leaderboard AbrirRanking() {
        Clicar("AbaRanking");
        return Object.FindObjectOfType<Leaderboard>();
    }

    /// <summary>
    /// Builds one string per row, joining rank, name and round with spaces, in the panel's child
    /// order.
    /// </summary>
    static string[] Linhas(Leaderboard lb) {
        return lb.registrosPanel.GetComponentsInChildren<LeaderboardRegistro>().Select(l => l.rankText.text + " " + l.nomeText.text + " " + l.roundText.text).ToArray();
    }

    [Fact]
    public void FimDaPartidaEnviaORoundEORankingListaRankNomeERoundComOJogadorEmDestaque() {
        // Three users are already on the Rounds board. The local player then takes 1000 damage on
        // the first map and returns to the menu from the result screen, so the round reached must
        // be on the board.
        foreach (var (nome, score) in new[] { ("Ana", 5), ("Bia", 0), ("Caio", 0) })
            SteamStandIn.AddScore("Rounds", SteamStandIn.AddUser(nome), score);
        CarregarMapa(0);
        jogador.GetComponent<VidaJogador>().LevarDano(1000);
        EngineHost.RunSeconds(10);
        Clicar("ResultadoMenu");
        EngineHost.RunSeconds(3);
        Assert.Equal("MenuPrincipal", SceneManager.GetActiveScene().name);

        Leaderboard lb = AbrirRanking();
        // The local player, Player with round 1, ranks second: below Ana's 5 and above both zeros.
        // By row index, even rows take entryColor and odd rows take entryColorAlt, and the local
        // row takes entryColorLocal instead.
        Assert.Equal(new[] { "1 Ana 5", "2 Player 1", "3 Bia 0", "4 Caio 0" }, Linhas(lb));
        Assert.Equal(new[] { lb.entryColor, lb.entryColorLocal, lb.entryColor, lb.entryColorAlt },
            lb.registrosPanel.GetComponentsInChildren<LeaderboardRegistro>().Select(l => l.imagemFundo.color));
        Assert.Equal("2", lb.posicaoJogadorText.text);
        Assert.False(lb.msgCarregando.activeSelf);
    }

    [Fact]
    public void SemScoreDoJogadorORankingMostraSoMaxRegistrosESemPosicao() {
        // Twelve users score from 20 down to 9, and the local player has no score. Only ten rows
        // are shown, the tenth is J9 with 11, RankJogadorAtual stays -1, and the position text is
        // empty.
        for (int i = 0; i < 12; i++) SteamStandIn.AddScore("Rounds", SteamStandIn.AddUser("J" + i), 20 - i);
        CarregarMenu();
        Leaderboard lb = AbrirRanking();
        Assert.Equal(10, Linhas(lb).Length);
        Assert.Equal("10 J9 11", Linhas(lb).Last());
        Assert.Equal(-1, SteamLeaderboards.Instance.RankJogadorAtual);
        Assert.Equal("", lb.posicaoJogadorText.text);
    }

    [Fact]
    public void SemSteamORankingMostraOErro() {
        // When Steam init fails, the ranking shows the error object with its localized text, hides
        // the loading message and lists no rows.
        SteamStandIn.InitFails = true;
        CarregarMenu();
        Leaderboard lb = AbrirRanking();
        Assert.True(lb.msgErro.activeSelf);
        Assert.Equal("Could not load scores.", Rotulo("MENU_RANKING_ERRO").text);
        Assert.False(lb.msgCarregando.activeSelf);
        Assert.Empty(Linhas(lb));
    }

    [Fact]
    public void UltimoMapaCompradoLiberaAConquistaNoSteamENoSave() {
        // Maps 02 and 03 are already owned and 3000 coins are available. Buying the map reached
        // with MapaAnterior must store AC_ALL_MAPS both in Steam and in the save.
        LojaTests.SaveAnterior(s => { s.SalvarMoedas(3000, false); s.SalvarDesbloqueavelMapa("Cenario02", true, false); s.SalvarDesbloqueavelMapa("Cenario03", true, false); });
        CarregarMenu();
        Clicar("Jogar");
        Clicar("PersonagemConfirmar");
        Clicar("MapaAnterior");
        Clicar("MapaDesbloquear");
        Assert.True(SteamStandIn.AchievementStored(AchievementsManager.AC_ALL_MAPS));
        Assert.Contains(AchievementsManager.AC_ALL_MAPS, SaveManager.Instance.GetAchievements().Keys);
    }

    // AchievementsManager checks the characters as the menu starts, before Steam has sent the stats.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ConquistaAntesDosStatsVaiAoSteamQuandoChegamESemSteamFicaNoSave(bool semSteam) {
        // All three characters are unlocked in the prior save. The save must hold the achievement
        // key whether or not Steam starts.
        LojaTests.SaveAnterior(s => { foreach (string p in new[] { "Liz", "Ron", "Picoo" }) s.SalvarDesbloqueavelPersonagem(p, true, false); });
        SteamStandIn.InitFails = semSteam;
        CarregarMenu();
        Assert.Equal(!semSteam, SteamStandIn.AchievementStored(AchievementsManager.AC_ALL_CHARACTERS));
        Assert.Contains(AchievementsManager.AC_ALL_CHARACTERS, SaveManager.Instance.GetAchievements().Keys);
    }

    [Fact]
    public void ConviteAceitoConectaNaRegiaoDoAmigoEntraNaSalaEConvidarAbreOOverlay() {
        CarregarMenu();
        Lobby lobby = Object.FindObjectOfType<Lobby>();
        Clicar("Online");
        // Bia invites the local player to a lobby in region us. The Steam ID that comes back is
        // also the Photon room name, so joining means connecting to us, entering that room and
        // showing Bia in the second lobby entry.
        CSteamID id = Host.Comandos.Convite("Bia", "us");
        EngineHost.RunSeconds(1);

        Assert.Equal("us", PhotonNetwork.CloudRegion);
        Assert.Equal("us", lobby.textRegionConnected.text);
        Assert.Equal(id.ToString(), PhotonNetwork.CurrentRoom.Name);
        Assert.True(SteamLobby.Instance.InLobby);
        Assert.Equal("Bia", lobby.entries[1].textNickname.text);

        // Console output is captured around the Convidar click, because opening the invite overlay
        // shows up only as a logged line with the lobby ID. The previous writer is restored before
        // the assertion.
        TextWriter saida = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        Host.Comandos.Clicar("Convidar");
        Console.SetOut(saida);
        Assert.Contains("invite friends to lobby " + id, log.ToString());
    }

    [Fact]
    public void ConviteNaMesmaRegiaoEntraSemReconectar() {
        CarregarMenu();
        Clicar("Online");
        Host.Comandos.Convite("Bia", "eu");
        // Up to ten frames are stepped, and the client must be connected after every one, so an
        // invite in region eu is joined with no disconnect in between.
        for (int i = 0; i < 10 && !PhotonNetwork.InRoom; i++) {
            EngineHost.RunFrame();
            Assert.True(PhotonNetwork.IsConnected);
        }
        Assert.True(PhotonNetwork.InRoom);
    }

    [Fact]
    public void ConviteDentroDeOutraSalaSaiDelaEEntraNaDoAmigo() {
        CarregarMenu();
        Lobby lobby = Object.FindObjectOfType<Lobby>();
        Clicar("Online");
        // The player is already in a quick-match room. The invite must make them leave it for
        // Bia's room, whose second entry shows her name and a character model under its pivot.
        Clicar("LobbyPartidaRapida");
        CSteamID id = Host.Comandos.Convite("Bia", "eu");
        EngineHost.RunSeconds(1);
        Assert.Equal(id.ToString(), PhotonNetwork.CurrentRoom.Name);
        Assert.Equal("Bia", lobby.entries[1].textNickname.text);
        Assert.True(lobby.entries[1].pivot.GetComponentInChildren<SkinnedMeshRenderer>());
    }

    [Fact]
    public void ConviteParaLobbyCheioMostraAFalhaSemEntrar() {
        CarregarMenu();
        Lobby lobby = Object.FindObjectOfType<Lobby>();
        CSteamID bia = SteamStandIn.AddUser("Bia");
        // The invite is accepted directly, before any Online click. Accepting it must fail:
        // neither a Steam lobby nor a Photon room is joined, and the connection text reports the
        // error.
        SteamStandIn.AcceptInvite(SteamStandIn.AddLobby(bia, 1, "region", "eu"), bia);
        EngineHost.RunSeconds(1);
        Assert.False(SteamLobby.Instance.InLobby);
        Assert.False(PhotonNetwork.InRoom);
        Assert.Equal("Connection error: Lobby 4", lobby.textConnection.text);
    }

    [Fact]
    public void SairDaPartidaOnlinePelaPausaDeixaOLobbySteam() {
        CarregarMenu();
        Clicar("Online");
        Clicar("LobbySalaPrivada");
        // A private room is named after its Steam lobby ID, so the ID is parsed back from the name
        // in order to inspect the lobby after leaving.
        var id = new CSteamID(ulong.Parse(PhotonNetwork.CurrentRoom.Name));
        // Ana is set up as a remote player in the lobby, then instanced as Liz and marked ready,
        // so that the online match actually runs before it is left from the pause menu.
        Comando("remoto Ana onLobby=true");
        Clicar("LobbyIniciar");
        Comando("instanciar Ana Liz");
        Comando("remoto Ana playerReadySpawn=true");
        Host.Comandos.Acao("Pause");
        Clicar("PausaMenuPrincipal");
        Clicar("ConfirmarSair");
        EngineHost.RunSeconds(2);

        Assert.Equal("MenuPrincipal", SceneManager.GetActiveScene().name);
        Assert.False(PhotonNetwork.IsConnected);
        Assert.False(SteamLobby.Instance.InLobby);
        // After leaving, the region key of that lobby must read back as empty.
        Assert.Equal("", SteamMatchmaking.GetLobbyData(id, "region"));
    }

    [Fact]
    public void ComSteamOApelidoOnlineEhONomeSteam() {
        // The Steam user name set here must become both the Photon nickname and the text of the
        // first lobby entry.
        SteamStandIn.LocalName = "Duda";
        CarregarMenu();
        Lobby lobby = Object.FindObjectOfType<Lobby>();
        Clicar("Online");
        Clicar("LobbyPartidaRapida");
        Assert.Equal("Duda", PhotonNetwork.NickName);
        Assert.Equal("Duda", lobby.entries[0].textNickname.text);
    }
}
