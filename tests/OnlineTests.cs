// Online play (issue 8): connecting, quick match, custom rooms, players coming and going, and the online match, through
// the menu's lobby, the map and the Photon stand-in's server, with the host's commands for the other clients.
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Remote players, drops, match events and room objects come from host command lines (remoto,
/// remover, instanciar, evento, queda) or from direct calls on StandInServer and SteamStandIn. The
/// tests then read lobby entries, room properties and scenes.
/// </summary>
public class OnlineTests : TesteJogo {
    /// <summary>
    /// Loads the menu, clicks Online and returns the scene's Lobby. Tests that need the lobby
    /// before connecting look it up themselves.
    /// </summary>
    static Lobby Conectar() {
        CarregarMenu();
        Clicar("Online");
        return Object.FindObjectOfType<Lobby>();
    }

    /// <summary>
    /// Runs one host command line, then half a second of engine time, so that joins and property
    /// changes have reached the lobby before the next assertion. Plain Executar is used where state
    /// is read at once.
    /// </summary>
    static void Comando(string linha) {
        Host.Comandos.Executar(linha);
        EngineHost.RunSeconds(0.5f);
    }

    [Fact]
    public void OnlineConectaComONomeMostraARegiaoECancelarVoltaAoMenu() {
        // With Steam init failing, the nickname is Player followed by two digits. In the timeout
        // test, where it is not made to fail, the Steam name is used instead.
        SteamStandIn.InitFails = true;
        CarregarMenu();
        Lobby lobby = Object.FindObjectOfType<Lobby>();
        // The connection text advances one step per frame: Connecting..., then Connecting to the
        // server..., then Connected! with region eu.
        Assert.True(Host.Comandos.Clicar("Online"));
        Assert.Equal("Connecting...", lobby.textConnection.text);
        EngineHost.RunFrame();
        Assert.Equal("Connecting to the server...", lobby.textConnection.text);
        EngineHost.RunFrame();

        Assert.Matches("^Player[0-9]{2}$", PhotonNetwork.NickName);
        Assert.Equal("Connected!", lobby.textConnection.text);
        Assert.Equal("eu", lobby.textRegionConnected.text);
        Assert.True(lobby.displayRegionConnected.activeSelf);
        Assert.True(lobby.panelMatchSelection.activeSelf);
        Assert.False(lobby.buttonConnect.gameObject.activeSelf);

        // LobbyCancelar disconnects and restores the layout from before connecting, with the lore
        // tab selected.
        Clicar("LobbyCancelar");
        Assert.False(PhotonNetwork.IsConnected);
        Assert.False(lobby.panelMatchSelection.activeSelf);
        Assert.False(lobby.displayRegionConnected.activeSelf);
        Assert.True(lobby.buttonConnect.gameObject.activeSelf);
        Assert.True(lobby.loreTab.isOn);
    }

    // Single player chosen after leaving an online room, still connected: the client disconnects and the match runs offline.
    [Fact]
    public void JogarSozinhoDepoisDeUmaSalaOnlineJogaOffline() {
        Conectar();
        Clicar("LobbySalaPrivada");
        Clicar("LobbyCancelar");
        Clicar("Jogar");
        Clicar("PersonagemConfirmar");
        Clicar("MapaConfirmar");
        // Only one Player-tagged object exists after the map loads, so no remote player is
        // spawned.
        Assert.True(PhotonNetwork.OfflineMode);
        EngineHost.RunSeconds(1);
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
    }

    [Fact]
    public void QuedaNaConexaoMostraOErroComACausaEONomeSteam() {
        CarregarMenu();
        Lobby lobby = Object.FindObjectOfType<Lobby>();
        // No engine time is run between the commands; the drop happens while connecting, and its
        // cause name follows the Connection error prefix.
        Host.Comandos.Executar("clicar Online");
        Host.Comandos.Executar("queda ClientTimeout");

        Assert.Equal(SteamStandIn.LocalName, PhotonNetwork.NickName);
        Assert.Equal("Connection error: ClientTimeout", lobby.textConnection.text);
        Assert.True(lobby.textConnection.gameObject.activeSelf);
        Assert.True(lobby.buttonCancel.gameObject.activeSelf);
        Assert.False(lobby.panelMatchSelection.activeSelf);
    }

    [Fact]
    public void PartidaRapidaSemSalaCriaUmaPublicaEAsEntradasSeguemAsPropriedades() {
        // Liz is saved as unlocked before the world reset, so the lobby offers it as character 1.
        new GameObject("SaveManager").AddComponent<SaveManager>().SalvarDesbloqueavelPersonagem("Liz", true, true);
        EngineHost.ResetWorld();
        // Cancel opens the character selection, which the lobby keeps open after connecting again.
        Lobby lobby = Conectar();
        // Liz's lobby model has a second part with a material of its own.
        var olhos = new GameObject("Olhos").AddComponent<SkinnedMeshRenderer>();
        // The extra renderer gets its own named material so the test can later tell whether that
        // part kept it.
        olhos.sharedMaterial = new Material { name = "Olhos" };
        olhos.transform.SetParent(lobby.characters[1].transform);
        Clicar("LobbyCancelar");
        Clicar("LobbyConectar");
        Clicar("LobbyPartidaRapida");

        // With no room to join, quick match creates a visible room sized to lobby.maxPlayers, and
        // its creator is master with its name in entry 0.
        Room sala = PhotonNetwork.CurrentRoom;
        Assert.True(sala.IsVisible);
        Assert.Equal(lobby.maxPlayers, sala.MaxPlayers);
        Assert.True(PhotonNetwork.IsMasterClient);
        Assert.Equal("Player", lobby.entries[0].textNickname.text);
        Assert.Equal("Waiting for players...", lobby.textMatch.text);

        // Sets the remote player's properties: character 1, three rune slots where the empty ones
        // show the entry's empty sprite, skin 3 (read back as the Liz_Shadow texture), map flags
        // and ready.
        Comando("remoto Ana personagem=1 runas=RunaVida,, skin=3 maps=true,true,false,false onLobby=true");
        LobbyEntry ana = lobby.entries[1];
        Assert.Equal("Ana", ana.textNickname.text);
        Assert.True(ana.characters[1].activeSelf);
        Assert.Equal("RunaVida", ana.runeSlots[0].sprite.name);
        Assert.Same(ana.emptyRuneSprite, ana.runeSlots[1].sprite);
        Assert.Equal("Liz_Shadow", ana.pivot.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture.name);

        // Not ready, then ready again: each part of the model gets its own material back.
        Comando("remoto Ana onLobby=false");
        Comando("remoto Ana onLobby=true");
        Assert.Equal("Olhos", ana.pivot.GetComponentsInChildren<SkinnedMeshRenderer>()[1].material.name);

        // Picking another character in the lobby sends it, and the local entry follows.
        Clicar("PersonagemProximo");
        // The new index goes into the local custom properties under personagem. The local entry
        // then shows only character 1, and with character 0 hidden no active renderer is found
        // under the pivot.
        Assert.Equal(1, PhotonNetwork.LocalPlayer.CustomProperties["personagem"]);
        Assert.True(lobby.entries[0].characters[1].activeSelf);
        Assert.False(lobby.entries[0].characters[0].activeSelf);
        Assert.Null(lobby.entries[0].pivot.GetComponentInChildren<SkinnedMeshRenderer>());
    }

    [Fact]
    public void SalaPrivadaFicaOcultaSobOIdDoLobbySteamEEsperaTodosProntos() {
        Lobby lobby = Conectar();
        Clicar("LobbySalaPrivada");

        Room sala = PhotonNetwork.CurrentRoom;
        // A private room is hidden and named with a Steam lobby id, parsed as a ulong; that
        // lobby's region data is eu.
        Assert.False(sala.IsVisible);
        Assert.Equal("eu", SteamMatchmaking.GetLobbyData(new CSteamID(ulong.Parse(sala.Name)), "region"));
        // Slot 1 offers an invite, and the start button is shown but stays disabled until every
        // player is ready.
        Assert.True(lobby.entries[1].buttonInvite.gameObject.activeSelf);
        Assert.False(lobby.textMatch.gameObject.activeSelf);
        Assert.True(lobby.panelMapSelection.activeSelf);
        Assert.True(lobby.buttonStartCustom.gameObject.activeSelf);
        Assert.False(lobby.buttonStartCustom.interactable);

        // While the remote player is not ready, its entry shows the searching icon and start stays
        // disabled. Players is keyed by actor number, so Players[2] is that player, and one frame
        // after it sets onLobby the button is enabled.
        Comando("remoto Ana onLobby=false");
        Assert.False(lobby.buttonStartCustom.interactable);
        Assert.True(lobby.entries[1].iconSearching.activeSelf);
        sala.Players[2].SetCustomProperties(new Hashtable { { "onLobby", true } });
        EngineHost.RunFrame();
        Assert.True(lobby.buttonStartCustom.interactable);
        Assert.False(lobby.entries[1].iconSearching.activeSelf);
    }

    // A friend's invite, accepted in the Steam overlay, to a lobby in the "eu" region; the Photon room is named after it.
    static CSteamID Convite() {
        CSteamID bia = SteamStandIn.AddUser("Bia");
        CSteamID sl = SteamStandIn.AddLobby(bia, 4, "region", "eu");
        SteamStandIn.AcceptInvite(sl, bia);
        return sl;
    }

    [Fact]
    public void ConviteParaSalaQueNaoExisteMostraAFalha() {
        CarregarMenu();
        Lobby lobby = Object.FindObjectOfType<Lobby>();
        // No Photon room exists under the accepted lobby's id, so the join fails and the server's
        // reason follows the error prefix.
        Convite();
        EngineHost.RunSeconds(1);

        Assert.False(PhotonNetwork.InRoom);
        Assert.Equal("Connection error: Game does not exist", lobby.textConnection.text);
        Assert.True(lobby.textConnection.gameObject.activeSelf);
        Assert.True(lobby.buttonCancel.gameObject.activeSelf);
    }

    [Fact]
    public void ConviteEntraNaSalaDoAmigoEQuemFicaViraMestreQuandoEleSai() {
        CarregarMenu();
        Lobby lobby = Object.FindObjectOfType<Lobby>();
        // Convite runs as the argument before the room is created, so the friend's room exists
        // under the lobby id while the second of engine time runs. The local client joins it as
        // actor 2 and is not master.
        StandInServer.CreateRoom(Convite().ToString(), new RoomOptions { MaxPlayers = 4, IsVisible = false }, "Bia");
        EngineHost.RunSeconds(1);

        Assert.Equal(2, PhotonNetwork.LocalPlayer.ActorNumber);
        // Entry 0 holds the local player even though it is actor 2; the room's creator is in entry
        // 1.
        Assert.Equal("Player", lobby.entries[0].textNickname.text);
        Assert.Equal("Bia", lobby.entries[1].textNickname.text);
        Assert.False(lobby.buttonStartCustom.gameObject.activeSelf);
        Assert.False(lobby.panelMapSelection.activeSelf);

        // When the master leaves, the remaining client becomes master and gets the start button
        // and map panel, and the emptied entry offers an invite.
        Comando("remover Bia");
        Assert.True(PhotonNetwork.IsMasterClient);
        Assert.True(lobby.entries[1].IsEmpty);
        Assert.True(lobby.entries[1].buttonInvite.gameObject.activeSelf);
        Assert.True(lobby.buttonStartCustom.gameObject.activeSelf);
        Assert.True(lobby.panelMapSelection.activeSelf);
    }

    [Fact]
    public void JogadoresQueEntramESaemMudamAsEntradasEAContagem() {
        Lobby lobby = Conectar();
        Clicar("LobbyPartidaRapida");

        // After one join the countdown text is right at once. With a full room it is read only
        // after a frame.
        Host.Comandos.Executar("remoto Ana");
        Assert.Equal("Ana", lobby.entries[1].textNickname.text);
        Assert.Equal("Match starts in 10s", lobby.textMatch.text);
        // A full room starts the countdown at half.
        Host.Comandos.Executar("remoto Bia");
        Host.Comandos.Executar("remoto Caio");
        EngineHost.RunFrame();
        Assert.Equal("Match starts in 5s", lobby.textMatch.text);

        // Removing a player leaves its entry empty without shifting the rest: the third remote
        // player stays in entry 3, and the countdown goes back to 10s.
        Host.Comandos.Executar("remover Bia");
        EngineHost.RunFrame();
        Assert.True(lobby.entries[2].IsEmpty);
        Assert.Equal("Caio", lobby.entries[3].textNickname.text);
        Assert.Equal("Match starts in 10s", lobby.textMatch.text);
        Comando("remover Ana");
        Comando("remover Caio");
        // With no other player left, the text returns to waiting and entry 1's name becomes an
        // empty string.
        Assert.Equal("Waiting for players...", lobby.textMatch.text);
        Assert.Equal("", lobby.entries[1].textNickname.text);
    }

    /// <summary>
    /// True when t is less than 0.01 units from the spawn point.
    /// </summary>
    static bool Perto(Transform t, Transform spawn) { return Vector3.Distance(t.position, spawn.position) < 0.01f; }

    [Fact]
    public void PartidaOnlineComecaQuandoTodosEstaoProntosComObjetosDaSala() {
        Conectar();
        Clicar("LobbyPartidaRapida");
        // The remote player picks character 1 and is ready, and ten seconds let the quick match
        // countdown run out and the map load.
        Comando("remoto Ana personagem=1 onLobby=true");
        EngineHost.RunSeconds(10);

        // Cenario01: the only map either player has unlocked.
        Assert.Equal("Cenario01", SceneManager.GetActiveScene().name);
        // The started room is closed, and startMatch holds the map number: 1 loads Cenario01, as 2
        // loads Cenario02 in the guest test.
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen);
        Assert.Equal(1, PhotonNetwork.CurrentRoom.CustomProperties["startMatch"]);
        GameManager gm = GameManager.Instance;
        // The local player's object is owned here and placed at spawn 0. The round start message
        // stays hidden until the other player has spawned.
        Assert.True(gm.jogadores[0].GetComponent<PhotonView>().IsMine);
        Assert.True(Perto(gm.jogadores[0].transform, PlayerManager.Instance.pontosSpawnJogador[0]));
        Assert.False(RoundManager.Instance.msgInicio.activeSelf);

        // After the other player's character is instantiated and marked ready, round 1 starts. The
        // coop factor is 1.5 for two players, against 1 alone in the guest test.
        Comando("instanciar Ana Liz");
        Comando("remoto Ana playerReadySpawn=true");
        Assert.Equal("Ana", gm.jogadores[1].GetComponent<PhotonView>().Owner.NickName);
        Assert.Equal(1.5f, gm.FatorCoop);
        Assert.Equal(1, RoundManager.Instance.roundAtual);
        Assert.True(RoundManager.Instance.msgInicio.activeSelf);

        EngineHost.RunSeconds(3);
        VidaInimigo[] inimigos = Object.FindObjectsOfType<VidaInimigo>();
        Assert.NotEmpty(inimigos);
        // The enemies have no owner, as room objects.
        Assert.All(inimigos, i => Assert.Null(i.GetComponent<PhotonView>().Owner));
        // The hit goes as an RPC to all, which runs the [PunRPC] methods here; the master drops the loot as room objects.
        Random.InitState(1);
        foreach (VidaInimigo i in inimigos) i.LevarDano(100000, 1);
        Assert.All(inimigos, i => Assert.True(i.estaMorto));
        Loot[] loot = Object.FindObjectsOfType<Loot>();
        Assert.NotEmpty(loot);
        Assert.All(loot, l => Assert.Null(l.GetComponent<PhotonView>().Owner));
    }

    [Fact]
    public void NaSalaDeOutroMestreOJogadorUsaOSlotDoSeuNumeroEOuveAsRodadas() {
        // The remote player exists before connecting, so quick match joins its room and the local
        // client is actor 2.
        Comando("remoto Bia onLobby=true");
        Conectar();
        Clicar("LobbyPartidaRapida");
        Assert.Equal(2, PhotonNetwork.LocalPlayer.ActorNumber);
        PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { "startMatch", 2 } });
        EngineHost.RunSeconds(1);

        Assert.Equal("Cenario02", SceneManager.GetActiveScene().name);
        GameManager gm = GameManager.Instance;
        // The local player uses slot 1, actor number 2 minus one, and spawns at point 1.
        Assert.True(gm.jogadores[1].GetComponent<PhotonView>().IsMine);
        Assert.True(Perto(gm.jogadores[1].transform, PlayerManager.Instance.pontosSpawnJogador[1]));
        Comando("instanciar Bia Jim");
        Comando("remoto Bia playerReadySpawn=true");
        Assert.NotNull(gm.jogadores[0]);
        // As guest, the round stays at 0 until the master's event 0 arrives, then becomes 1.
        Assert.Equal(0, RoundManager.Instance.roundAtual);
        Comando("evento 0");
        Assert.Equal(1, RoundManager.Instance.roundAtual);

        // When the master leaves, this client becomes master, the leaver's slot is cleared and the
        // coop factor drops back to 1.
        Comando("remover Bia");
        Assert.True(PhotonNetwork.IsMasterClient);
        Assert.Null(gm.jogadores[0]);
        Assert.Equal(1f, gm.FatorCoop);
    }

    // A custom room (a Steam lobby) or a quick match with Ana, started and played until both are ready.
    static void PartidaComAna(bool salaPrivada) {
        Conectar();
        Clicar(salaPrivada ? "LobbySalaPrivada" : "LobbyPartidaRapida");
        Comando("remoto Ana onLobby=true");
        if (salaPrivada) Clicar("LobbyIniciar");
        else EngineHost.RunSeconds(10);
        Comando("instanciar Ana Liz");
        Comando("remoto Ana playerReadySpawn=true");
    }

    // A poop bomb bursting by the other player leaves the local screen clean; by the local player it dirties it.
    [Fact]
    public void CocoQueEstouraNoOutroJogadorNaoSujaATelaLocal() {
        PartidaComAna(false);
        Transform ana = GameManager.Instance.jogadores[1].transform;
        // The other player is moved 20 units away so that a bomb at its position does not reach
        // the local player.
        ana.position += new Vector3(20, 0, 0);
        Image suja = GameObject.FindGameObjectWithTag("VisaoSuja").GetComponent<Image>();
        // Each pass bursts a bomb at one target and reads the dirt image's alpha at once: 0 for
        // the other player, 1 for the local one.
        foreach (Transform alvo in new[] { ana, GameManager.Instance.jogadores[0].transform }) {
            EngineHost.RunFrame();
            Object.Instantiate(Resources.Load<GameObject>("CocoBomba"), alvo.position, Quaternion.identity).GetComponent<ExplosivoCoco>().Explodir();
            Assert.Equal(alvo == ana ? 0 : 1, suja.color.a);
        }
    }

    // At the serialization rate the master's InimigoManager writes the enemies' grid (SendMap) and their ids to the server;
    // the row of an enemy destroyed without dying (as DestroyAll does at the end) carries no enemy's id.
    [Fact]
    public void NaPartidaOnlineOServidorRecebeAsPosicoesDosInimigos() {
        PartidaComAna(false);
        EngineHost.RunSeconds(5);
        PhotonView vista = InimigoManager.Instance.GetComponent<PhotonView>();
        for (int vez = 0; vez < 2; vez++) {
            // Each pass drops the view's last written data and runs up to six frames until a new
            // write arrives, so the values checked are fresh.
            StandInServer.Serialized.Remove(vista);
            for (int i = 0; i < 6 && !StandInServer.Serialized.ContainsKey(vista); i++) EngineHost.RunFrame();

            // Item 0 is the grid decoded by SendMap, one row per enemy with x, y and z in the
            // first three columns; item 1 holds the ids in the same row order.
            float[,] grid = SendMap.Deserialize<float[,]>((byte[])StandInServer.Serialized[vista][0]);
            int[] ids = (int[])StandInServer.Serialized[vista][1];
            VidaInimigo[] inimigos = Object.FindObjectsOfType<VidaInimigo>();
            Assert.True(inimigos.Length > 1);
            // Pass 0 expects one id per enemy and pass 1 one more; only the last row, index
            // ids.Length - 1 on pass 1, may match no live enemy.
            Assert.Equal(inimigos.Length + vez, ids.Length);
            for (int i = 0; i < ids.Length; i++) {
                VidaInimigo v = inimigos.SingleOrDefault(e => e.ID == ids[i]);
                if (v != null) Assert.Equal(v.transform.position, new Vector3(grid[i, 0], grid[i, 1], grid[i, 2]));
                else Assert.Equal((1, ids.Length - 1), (vez, i));
            }
            // The last enemy is destroyed directly, not killed, before the second pass.
            Object.Destroy(inimigos.Last().gameObject);
            EngineHost.RunFrame();
        }
    }

    // Online a revived enemy's bubble follows it while shown; reused from the pool once hidden, it stays where it is put.
    [Fact]
    public void BalaoDoInimigoRevividoSoOSegueEnquantoAparece() {
        PartidaComAna(false);
        EngineHost.RunSeconds(4);
        VidaInimigo inimigo = Object.FindObjectsOfType<VidaInimigo>().First();
        // Takes a bubble from the HUD pool at the enemy's position.
        InimigoManager.Instance.PoolInimigoHUD.TryGetNextObject(inimigo.transform.position, Quaternion.identity, out GameObject balao);
        var hud = balao.GetComponent<InimigoHUD>();
        Random.InitState(2);
        // The seed makes the chosen line repeatable, and the bubble hides itself within three
        // seconds.
        hud.SetFalaRevivido(inimigo.transform, inimigo.inimigoHUDOffset);
        Assert.NotEmpty(hud.textoDialogo.text);
        EngineHost.RunSeconds(3);
        Assert.False(balao.activeSelf);

        // The next pool request gives back the same hidden bubble at (50, 0, 50). After
        // SetFalaVitoria and a frame it is still there, so it no longer follows the enemy.
        InimigoManager.Instance.PoolInimigoHUD.TryGetNextObject(new Vector3(50, 0, 50), Quaternion.identity, out GameObject outro);
        Assert.Same(balao, outro);
        Random.InitState(2);
        hud.SetFalaVitoria();
        Assert.NotEmpty(hud.textoDialogo.text);
        EngineHost.RunFrame();
        Assert.Equal(new Vector3(50, 0, 50), balao.transform.position);
    }

    // A guest's InimigoManager reads the grid the server holds for the master's view and moves its enemies there.
    [Fact]
    public void NoConvidadoOInimigoManagerLevaOsInimigosAoGridDoMestre() {
        Comando("remoto Bia onLobby=true");
        Conectar();
        Clicar("LobbyPartidaRapida");
        // As guest, the local client loads the map only when startMatch is set, here to map 1.
        PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { "startMatch", 1 } });
        EngineHost.RunSeconds(1);
        // The enemy is instantiated with data 5 and 7; the 7 is the id that the grid row below
        // refers to.
        Transform pomba = StandInServer.Instantiate(null, "Pomba", Vector3.zero, Quaternion.identity, new object[] { 5f, 7 }).transform;

        // The single row is x 3, y 0, z 4, and a fourth column of 90 read back as the y rotation
        // in degrees. Two seconds let the enemy reach it within 0.01.
        StandInServer.Serialized[InimigoManager.Instance.GetComponent<PhotonView>()] =
            new object[] { SendMap.Serialize(new float[,] { { 3, 0, 4, 90 } }), new[] { 7 } };
        EngineHost.RunSeconds(2);
        Assert.True(Vector3.Distance(new Vector3(3, 0, 4), pomba.position) < 0.01f);
        Assert.Equal(90, pomba.eulerAngles.y, 1);
    }

    [Fact]
    public void FimDaPartidaOnlineEsperaTodosEVoltaAoLobbySteam() {
        PartidaComAna(true);
        GameManager gm = GameManager.Instance;
        // Event 1 ends the game, and the local player sets GAME_ENDED. The return button stays
        // hidden until the other player reports the same.
        Comando("evento 1");
        Assert.True(GameManager.gameOver);
        EngineHost.RunSeconds(2);
        Assert.Equal(true, PhotonNetwork.LocalPlayer.CustomProperties[GameManager.GAME_ENDED]);
        Assert.True(gm.resultado.gameObject.activeSelf);
        Assert.False(gm.resultado.botaoMenuPrincipalMP.activeSelf);

        Comando("remoto Ana playerGameEnded=true");
        Assert.True(gm.resultado.botaoMenuPrincipalMP.activeSelf);
        // Once all have ended, the room reopens and the other player's object is gone. == is used
        // instead of Assert.Null because Unity's overloaded equality treats destroyed objects as
        // null.
        Assert.True(PhotonNetwork.CurrentRoom.IsOpen);
        Assert.True(gm.jogadores[1] == null);
        Clicar("ResultadoMenuMP");
        EngineHost.RunSeconds(2);
        Assert.Equal("MenuPrincipal", SceneManager.GetActiveScene().name);
        // Back at the menu the client is still in the room, and the lobby lists the other player
        // again.
        Assert.True(PhotonNetwork.InRoom);
        Assert.Equal("Ana", Object.FindObjectOfType<Lobby>().entries[1].textNickname.text);
    }

    [Fact]
    public void FimDaPartidaRapidaOfereceASaidaLogoESairDesconecta() {
        PartidaComAna(false);
        Comando("evento 1");
        EngineHost.RunSeconds(2);
        // In a quick match the return button is offered right after the end, and using it
        // disconnects.
        Assert.True(GameManager.Instance.resultado.botaoMenuPrincipalMP.activeSelf);
        Clicar("ResultadoMenuMP");
        EngineHost.RunSeconds(2);
        Assert.Equal("MenuPrincipal", SceneManager.GetActiveScene().name);
        Assert.False(PhotonNetwork.IsConnected);
    }

    [Fact]
    public void QuedaNaPartidaAbreOAvisoQueVoltaAoMenuEOPingAparece() {
        PartidaComAna(false);
        var ping = Object.FindObjectOfType<PingDisplay>();
        // The ping shows 0 ms while connected and - ms after the drop.
        Assert.Equal("0 ms", ping.pingText.text);
        var eventos = Object.FindObjectOfType<MultiplayerEvents>();
        Comando("queda ClientTimeout");
        EngineHost.RunSeconds(0.5f);
        // Half a second after the drop the disconnected popup is open, and its button returns to
        // the menu scene.
        Assert.True(eventos.disconnectedPopup.gameObject.activeSelf);
        Assert.Equal("- ms", ping.pingText.text);
        Clicar("DesconectadoMenu");
        EngineHost.RunSeconds(2);
        Assert.Equal("MenuPrincipal", SceneManager.GetActiveScene().name);
    }
}
