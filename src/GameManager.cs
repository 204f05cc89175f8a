/*
 * Coordinates one match scene. Awake sizes the per-slot player arrays from PlayerManager and
 * resets the static flags. Start then plays music and, online, registers every object tagged
 * Player. Pausing, the character selection overlay and game over all share the static JogoPausado
 * and gameOver flags and the totalSobreposto counter, which decides whether a pause key may toggle
 * the menu. Players fill fixed slots, indexed by ActorNumber - 1 online or by the first empty slot
 * offline, and each join or leave is passed to the enemy and score managers and shifts fatorCoop.
 * Game over spreads to the other clients through a reliable Photon event, and the results screen
 * opens once every player's GAME_ENDED property is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Photon.Pun;
using System;
using Photon.Realtime;
using UnityEngine.InputSystem;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class GameManager : MonoBehaviourPunCallbacks, IOnEventCallback
{
    [Header("Audio")]
    public AudioClip bgmClip;
    public float bgmVolume = 1f;
    [HideInInspector]
    public float reajuste = 1f;

    [Header("UI")]
    public PauseMenu menuPause;
    public GameObject hud;
    public EventSystem eventSystem;
    public Resultado resultado;
    public static bool jogadorMorto;
    public static event Action<float> OnReajustePreco;
    public static event Action<int> OnBuyAction;
    public static event Action OnJogadorMortoEvento;
    public static Action OnJogadorRevivido;

    private static bool paused;
    /// <summary>
    /// The setter raises OnTogglePause on every assignment, even when the value does not change, so
    /// listeners must tolerate repeated notifications.
    /// </summary>
    public static bool JogoPausado
    {
        get => paused;

        set
        {
            paused = value;
            OnTogglePause?.Invoke(paused);
        }
    }
    public static event Action<bool> OnTogglePause;
    /// <summary>
    /// Number of overlay menus open on top of the game; OnPause and the closing branch of
    /// TogglePause act only while it is zero.
    /// </summary>
    private int totalSobreposto;
    public static bool gameOver;
    public static int personagemSelecionado;

    [Header("Toggle Exclusivos")]
    public GameObject[] exclusivosArmamentos;
    [HideInInspector]
    public string nomeMapa;
    [HideInInspector]
    public float tempoIniciado;

    [Header("Coop")]
    public GameObject[] playerStats;
    public GameObject[] inventarios;
    public GameObject msgPlayerJoin;
    public GameObject msgPlayerJoinOnline;
    [HideInInspector]
    public GameObject[] jogadores;
    [HideInInspector]
    public IdentificadorPlayer[] idJogadores;
    [HideInInspector]
    public VidaJogador[] vidaJogadores;
    [HideInInspector]
    public Inventario[] inventarioJogadores;
    /// <summary>
    /// Starts at 1 and gains 0.5 per extra player; for example, three remote players online give 1
    /// + 3 × 0.5 = 2.5.
    /// </summary>
    private float fatorCoop = 1f;
    public SelecaoPersonagemCoop selecaoPersonagem;
    [HideInInspector]
    public int indexUltimoJogadorAdd;
    public bool Coop => coop;
    private bool coop;
    public bool PlayerJoining { get; private set; }

    [Header("Achievements")]
    public int totalBloqueios;
    private int bloqueiosLiberados;

    public bool IsReady { get; private set; }
    public const string GAME_ENDED = "playerGameEnded";
    /// <summary>
    /// Photon event code shared by RaiseEvent in ComunicarJogadorMorto and the check in OnEvent.
    /// </summary>
    private readonly byte GameOverEvent = 1;

    public bool OfflineMode => PhotonNetwork.OfflineMode;
    public bool InSteamLobby => SteamLobby.Instance != null && SteamLobby.Instance.InLobby;
    public bool UsandoRunas { get; set; }
    public bool UsouUltimate { get; set; }
    public bool DesbloqueouCaminho { get; set; }
    public int MapaSelecionado { get; set; }
    public bool LevouDano { get; set; }

    public float FatorCoop
    {
        get => fatorCoop;
    }

    public static GameManager Instance;

    private void Awake()
    {
        // Assigned first so any code run later during this Awake can already reach the instance.
        Instance = this;
        IsReady = false;
        // Static flags outlive scene loads, so each match resets them here before anything reads
        // them.
        JogoPausado = false;
        jogadorMorto = false;
        gameOver = false;
        bloqueiosLiberados = 0;

        int maxPlayers = PlayerManager.Instance.MaxPlayers;
        // Every per-player array has the same length and is indexed by the same slot number.
        jogadores = new GameObject[maxPlayers];
        idJogadores = new IdentificadorPlayer[maxPlayers];
        vidaJogadores = new VidaJogador[maxPlayers];
        inventarioJogadores = new Inventario[maxPlayers];

        fatorCoop = 1f;
        msgPlayerJoin.SetActive(OfflineMode);
        msgPlayerJoinOnline.SetActive(!OfflineMode);

        if (PhotonNetwork.OfflineMode)
        {
            // Offline mode needs at least one object tagged Player in the scene; otherwise
            // indexing [0] throws.
            VidaJogador vidaJogador = GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<VidaJogador>();
            jogadores[0] = vidaJogador.gameObject;
            idJogadores[0] = vidaJogador.GetComponent<IdentificadorPlayer>();
            vidaJogadores[0] = vidaJogador;
        }
        else
        {
            // Clears the local player's GAME_ENDED flag so a true value left from an earlier match
            // does not count in AllPlayersEndedGame.
            SetGameEnded(false);
        }

        // Every exclusive object starts hidden; Start and the AddPlayer overloads enable only
        // those belonging to the characters in play.
        for (int i = 0; i < exclusivosArmamentos.Length; i++)
        {
            exclusivosArmamentos[i].SetActive(false);
        }

        SetMapaSelecionado();

        DOTween.Init();
        // Set only after all setup above has finished, so callers polling IsReady see fully built
        // arrays.
        IsReady = true;
    }

    private void SetMapaSelecionado()
    {
        nomeMapa = SceneManager.GetActiveScene().name;

        // Maps the scene name to an index from 0 to 3 for achievements. Any other name only logs a
        // warning and leaves MapaSelecionado at its previous value, 0 by default.
        switch (nomeMapa)
        {
            case "Cenario01": MapaSelecionado = 0; break;
            case "Cenario02": MapaSelecionado = 1; break;
            case "Cenario03": MapaSelecionado = 2; break;
            case "Cenario04": MapaSelecionado = 3; break;
            default: Debug.LogWarning("Mapa nao reconhecido para achievements"); break;
        }
    }

    private void Start()
    {
        SoundManager.Instance.PlayBGM(bgmClip, bgmVolume);

        if (PhotonNetwork.OfflineMode)
        {
            // With adicionar false, this leaves only the selected character's exclusive object
            // active.
            ToggleExclusivos(personagemSelecionado, true, false);
        }
        else
        {
            // This local array shadows the field; the field itself is filled inside AddPlayer, at
            // the slot given by each owner's ActorNumber.
            GameObject[] jogadores = GameObject.FindGameObjectsWithTag("Player");

            foreach (GameObject jogador in jogadores)
            {
                AddPlayer(jogador.GetComponent<IdentificadorPlayer>(), jogador.GetComponent<VidaJogador>(), jogador.GetComponent<Inventario>(), jogador.GetComponent<PhotonView>().Owner);
            }
        }

        tempoIniciado = Time.time;
        InputUI.Instance.SetCursorVisibility(false);
        string eventName = "PartidaIniciada";
        Dictionary<string, object> paramDict = new Dictionary<string, object>
        {
            { "mapa", nomeMapa },
            { "personagem", personagemSelecionado }
        };
        Analytics.CustomEvent(eventName, paramDict);
    }

    public void OnBuy(IdentificadorPlayer playerID)
    {
        // IdJogador is 1-based while listeners expect a slot index, so IdJogador 2 is raised as 1.
        OnBuyAction?.Invoke(playerID.IdJogador - 1);
    }

    public void OnPause()
    {
        //Nao pauso se tem algum menu aberto sobreposto
        if (totalSobreposto == 0 && !gameOver)
        {
            TogglePause();
        }
    }

    public void TogglePause()
    {
        // Opening always shows the menu, but time freezes only offline and outside a battle;
        // online, and offline during a battle, the game keeps running under the menu.
        if (!menuPause.IsOpened)
        {
            if (PhotonNetwork.OfflineMode)
            {
                //So posso pausar se estiver em offline e no estiver no inicio de uma batalha
                if (BattleScene.Instance == null || !BattleScene.Instance.BattleStarted)
                {
                    JogoPausado = true;
                    Time.timeScale = 0f;
                }
            }

            menuPause.Open();
        }
        else
        {
            // An open overlay blocks closing, so closing happens only when totalSobreposto is
            // zero.
            if (totalSobreposto == 0)
                DespausarJogo();
        }
    }

    public void DespausarJogo()
    {
        // Mirrors TogglePause: time is restored only in the case where it was frozen. Otherwise,
        // when a battle scene exists, focus returns to its attack button.
        if (PhotonNetwork.OfflineMode && (BattleScene.Instance == null || !BattleScene.Instance.BattleStarted))
        {
            JogoPausado = false;
            Time.timeScale = 1f;
        }
        else if (BattleScene.Instance != null)
        {
            //Manda de volta para a cena da batalha
            BattleScene.Instance.SelectButtonAttack();
        }

        menuPause.Close();
    }

    /// <summary>
    /// Always marks a death and raises OnJogadorMortoEvento; only mostrarGameOver = true ends the
    /// match. A client that receives GameOverEvent runs this again and forwards the event to the
    /// others. Because gameOver is set first and OnEvent ignores the event once gameOver is true,
    /// each client forwards it at most once.
    /// </summary>
    public void ComunicarJogadorMorto(bool mostrarGameOver)
    {
        jogadorMorto = true;
        OnJogadorMortoEvento?.Invoke();

        if (mostrarGameOver)
        {
            gameOver = true;
            if (!PhotonNetwork.OfflineMode)
            {
                if (PhotonNetwork.IsMasterClient)
                {
                    Hashtable hash = new Hashtable();
                    PhotonNetwork.CurrentRoom.SetCustomProperties(hash);
                }

                //Ja envio o evento de Game Over, caso ainda tenha algum player vivo (desconectado), faz um sistema onde todos entendem o game over
                RaiseEventOptions raiseEventOptions = new RaiseEventOptions { Receivers = ReceiverGroup.Others };
                SendOptions sendOptions = new SendOptions { Reliability = true };
                PhotonNetwork.RaiseEvent(GameOverEvent, null, raiseEventOptions, sendOptions);
            }

            //Coop: desativa todos os jogadores
            if (coop)
            {
                // Every filled slot is frozen: its character is disabled, any revive is cancelled
                // and it is marked dead, so ExisteJogadorVivo returns false afterwards.
                for (int i = 0; i < vidaJogadores.Length; i++)
                {
                    if (vidaJogadores[i] != null)
                    {
                        vidaJogadores[i].SetPersonagemHabilitado(false);
                        vidaJogadores[i].CancelarReviver();
                        vidaJogadores[i].estaMorto = true;
                        vidaJogadores[i].enabled = false;
                    }
                }
            }

            //Toca o som de game over
            SoundManager.Instance.PlayBGM(0, 0.1f);

            //Abre o menu de game over
            Invoke("MostrarMenuGameOver", 2);
        }
    }

    public void ComunicarJogadorRevivido()
    {
        jogadorMorto = false;
        OnJogadorRevivido?.Invoke();

        //Volta a surgir inimigos
        InimigoManager.Instance.Spawnar();
    }

    private void MostrarMenuGameOver()
    {
        gameOver = true;

        // Online, this property change is what OnPlayerPropertiesUpdate on every client waits for
        // before it opens the shared results.
        SetGameEnded(true);
        hud.SetActive(false);
        InputUI.Instance.SetCursorVisibility(true);
        resultado.ApresentarResultado();
    }

    public void ReajustarPrecos(float reajuste)
    {
        this.reajuste = reajuste;
        OnReajustePreco?.Invoke(reajuste);
    }

    public void AdicionarSobreposto()
    {
        // Calls must pair with RemoverSobreposto; MostrarSelecaoPersonagem, CancelarSelecao and
        // AddPlayer overwrite the counter directly.
        totalSobreposto++;
    }

    public void RemoverSobreposto()
    {
        totalSobreposto--;
    }

    /// <summary>
    /// With adicionar true, only the given index changes. With it false, that index becomes the
    /// only active one: index 2 with setActive true leaves only element 2 on, and setActive false
    /// turns all of them off.
    /// </summary>
    private void ToggleExclusivos(int indexPersonagem, bool setActive, bool adicionar)
    {
        if (adicionar)
        {
            exclusivosArmamentos[indexPersonagem].SetActive(setActive);
        }
        else
        {
            for (int i = 0; i < exclusivosArmamentos.Length; i++)
            {
                exclusivosArmamentos[i].SetActive(i == indexPersonagem && setActive);
            }
        }
    }

    public void MostrarSelecaoPersonagem()
    {
        //Impede que se adicione jogadores caso ja existam 4 no local
        if (JogoPausado || TotalPlayersLocal() == PlayerManager.MAX_PLAYERS || !ExisteJogadorVivo())
        {
            return;
        }

        // Stays true from here until CancelarSelecao or the end of AddPlayer(int).
        PlayerJoining = true;

        JogoPausado = true;
        Time.timeScale = 0f;
        totalSobreposto = 1; //Serve para impedir que se pause o jogo, ja que essa tela nao pode ser fechada por uma tecla
        selecaoPersonagem.OpenSelection();
    }

    public void CancelarSelecao()
    {
        totalSobreposto = 0;
        JogoPausado = false;
        Time.timeScale = 1f;

        PlayerJoining = false;
    }

    /// <summary>
    /// Local join flow, reached from the selection screen. It resumes time, marks the match as coop
    /// and adds 0.5 to fatorCoop. It then places the new player in the first empty slot; if no slot
    /// is empty, indexUltimoJogadorAdd keeps its previous value.
    /// </summary>
    public void AddPlayer(int indexPersonagem)
    {
        JogoPausado = false;
        Time.timeScale = 1f;
        totalSobreposto = 0;
        coop = true;

        fatorCoop += 0.5f;

        for (int i = 0; i < jogadores.Length; i++)
        {
            if (jogadores[i] == null)
            {
                indexUltimoJogadorAdd = i;
                break;
            }
        }

        //Primeiro jogador
        RectTransform rtInventario1 = inventarios[0].GetComponent<RectTransform>();

        // The pivot check makes this first-player layout change run only on the first join; later
        // joins see a zero pivot and skip it.
        if (rtInventario1.pivot != Vector2.zero)
        {
            rtInventario1.pivot = Vector2.zero;
            rtInventario1.anchorMin = Vector2.zero;
            rtInventario1.anchorMax = Vector2.zero;
            rtInventario1.anchoredPosition = new Vector2(15, 30);
            playerStats[0].transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
            jogadores[0].GetComponent<Inventario>().DesativarInfoCoop();
            vidaJogadores[0].AtualizarNome(true);
        }

        playerStats[indexUltimoJogadorAdd].SetActive(true);
        inventarios[indexUltimoJogadorAdd].SetActive(true);
        ToggleExclusivos(indexPersonagem, true, true);

        //Instancia o novo player
        idJogadores[indexUltimoJogadorAdd] = PlayerManager.Instance.AddPlayer(indexPersonagem);
        // The slot must be filled before the component lookups below, because offline
        // GetComponentUltimoJogador reads jogadores[indexUltimoJogadorAdd].
        jogadores[indexUltimoJogadorAdd] = idJogadores[indexUltimoJogadorAdd].gameObject;

        //Pega os components referentes aquele determinado jogador
        vidaJogadores[indexUltimoJogadorAdd] = GetComponentUltimoJogador<VidaJogador>();
        inventarioJogadores[indexUltimoJogadorAdd] = GetComponentUltimoJogador<Inventario>();

        PlayerInput playerInput = GetComponentUltimoJogador<PlayerInput>();

        //Vincula o novo controle a um player visual
        PlayerControllerManager.Instance.PairPlayerToDevice(playerInput);

        //Informa aos managers
        InimigoManager.Instance.AddPlayer(jogadores[indexUltimoJogadorAdd].transform, indexUltimoJogadorAdd);
        RunaManager.Instance.AddPlayer(idJogadores[indexUltimoJogadorAdd]);
        Score.Instance.AddPlayer(indexUltimoJogadorAdd);

        msgPlayerJoin.SetActive(false);
        //Verifica se tem algum que ainda nao foi setado, e move para tras dele a barra esperando outro
        for (int i = 1; i < jogadores.Length; i++)
        {
            if (jogadores[i] == null && jogadores[i - 1] != null)
            {
                msgPlayerJoin.transform.position = playerStats[i].transform.position;
                msgPlayerJoin.SetActive(true);
                break;
            }
        }

        //Se tem mais de 2 jogadores, ajusta a escala do HUD
        if (PlayerManager.Instance.TotalPlayers > 2)
        {
            hud.GetComponent<CanvasScaler>().screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
        }

        // Cleared only after every manager has been told about the new player.
        PlayerJoining = false;
    }

    public GameObject GetUltimoJogadorAdd()
    {
        return jogadores[indexUltimoJogadorAdd];
    }

    public T GetComponentUltimoJogador<T>()
    {        
        // Offline, this is the slot filled last. Online, it is the local player's slot, so
        // ActorNumber 3 reads slot 2.
        int indexJogador = PhotonNetwork.OfflineMode ? indexUltimoJogadorAdd : PhotonNetwork.LocalPlayer.ActorNumber - 1;
        return jogadores[indexJogador].GetComponent<T>();
    }

    /// <summary>
    /// Empty slots are skipped, so with no registered players the result is false.
    /// </summary>
    public bool ExisteJogadorVivo()
    {
        for (int i = 0; i < vidaJogadores.Length; i++)
        {
            if (vidaJogadores[i] != null && !vidaJogadores[i].estaMorto)
            {
                return true;
            }
        }

        return false;
    }
    public bool EstaJogando(int indexJogador)
    {
        return jogadores[indexJogador] != null;
    }

    /// <summary>
    /// Online, each client controls only one player, so the count is always 1.
    /// </summary>
    public int TotalPlayersLocal()
    {
        if (PhotonNetwork.OfflineMode)
        {
            int total = 0;
            foreach (GameObject jogador in jogadores)
            {
                if (jogador != null)
                {
                    total++;
                }
            }

            return total;
        }
        else
        {
            return 1;
        }
    }

    public void SalvarProgresso()
    {
        // A bonus of 1% of the points applies only from 5000 upward: 6240 points give
        // RoundToInt(62.4) = 62, while 4999 give 0.
        int bonus = Score.Instance.PontosAcumulados >= 5000 ? Mathf.RoundToInt(Score.Instance.PontosAcumulados * 0.01f) : 0;
        MoedaManager.Instance.AddSaldoJogador(MoedaManager.Instance.saldoPartida + bonus);

        RunaManager.Instance.SalvarInventario();
    }

    public void AddBloqueioLiberado()
    {
        DesbloqueouCaminho = true;
        bloqueiosLiberados++;

        // The achievement check fires only when the count equals totalBloqueios exactly; calls
        // that push it past that number do not check again.
        if (bloqueiosLiberados == totalBloqueios)
        {
            AchievementsManager.Instance.CheckAllPaths(MapaSelecionado);
        }
    }

    public void OnNextRound(int roundAtual)
    {
        AchievementsManager.Instance.CheckRoundAchievements(roundAtual, MapaSelecionado, personagemSelecionado,
            UsouUltimate, UsandoRunas, DesbloqueouCaminho, LevouDano, coop);
    }

    /// <summary>
    /// Online registration, with the slot given by ActorNumber - 1. A filled slot makes the call
    /// return early, so repeated callbacks for the same player are ignored. Only remote players
    /// raise fatorCoop, so three players give 1 + 2 × 0.5 = 2. coop becomes true even when the
    /// local player is the only one registered.
    /// </summary>
    public void AddPlayer(IdentificadorPlayer identificador, VidaJogador vidaJogador, Inventario inventario, Player player)
    {
        int indexJogador = player.ActorNumber - 1;
        if (jogadores[indexJogador] != null)
            return;

        if (!player.IsLocal) fatorCoop += 0.5f;
        coop = true;

        jogadores[indexJogador] = vidaJogador.gameObject;
        idJogadores[indexJogador] = identificador;
        vidaJogadores[indexJogador] = vidaJogador;
        inventarioJogadores[indexJogador] = inventario;

        ToggleExclusivos(identificador.idPersonagem, true, true);

        //Informa aos managers
        InimigoManager.Instance.AddPlayer(vidaJogador.transform, indexJogador);
        Score.Instance.AddPlayer(indexJogador);
    }

    private void RemovePlayer(Player otherPlayer)
    {
        // Uses the same ActorNumber - 1 slot as the AddPlayer overload that registered this
        // player.
        int indexJogador = otherPlayer.ActorNumber - 1;

        fatorCoop -= 0.5f;

        jogadores[indexJogador] = null;
        idJogadores[indexJogador] = null;
        vidaJogadores[indexJogador] = null;
        inventarioJogadores[indexJogador] = null;

        //Informa aos managers
        InimigoManager.Instance.RemovePlayer(indexJogador);
        Score.Instance.RemovePlayer(indexJogador);
    }

    public void DesabilitarEsperandoPlayersMsg()
    {
        msgPlayerJoinOnline.GetComponent<UIBeautify>().PopOut();
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        // After game over, departures are ignored, so slots and fatorCoop keep their final values
        // for the results.
        if (gameOver)
        {
            return;
        }

        RemovePlayer(otherPlayer);
    }

    public void OnEvent(EventData photonEvent)
    {
        // The !gameOver check stops a client from handling, and forwarding again, a game over it
        // has already processed.
        if (photonEvent.Code == GameOverEvent && !gameOver)
        {
            ComunicarJogadorMorto(true);
        }
    }

    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {
        // Runs only online inside a Steam lobby; elsewhere results are opened by
        // MostrarMenuGameOver alone.
        if (PhotonNetwork.OfflineMode || !InSteamLobby)
            return;

        if (changedProps.ContainsKey(GAME_ENDED) && AllPlayersEndedGame())
        {
            //Todos os jogadores terminaram o jogo: abre o resultado
            resultado.MostrarMenuMultiplayer(true);

            // Only the master destroys networked objects and reopens the room, so these calls
            // happen once per room.
            if (PhotonNetwork.IsMasterClient)
            {
                //Destroy os objetos da cena
                PhotonNetwork.DestroyAll();

                if (SteamLobby.Instance != null && SteamLobby.Instance.InLobby)
                {
                    //Reabre o acesso a sala
                    PhotonNetwork.CurrentRoom.IsOpen = true;
                }
            }
        }
    }

    public bool AllPlayersEndedGame()
    {
        // A player with no GAME_ENDED property, or with it set to false, makes the result false;
        // an empty player list returns true.
        foreach (Player player in PhotonNetwork.PlayerList)
        {
            // Verifica se a propriedade "playerGameEnded" existe e se ela é true
            if (player.CustomProperties.TryGetValue(GAME_ENDED, out object gameEndedValue) && (bool)gameEndedValue)
            {
                continue;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    private void SetGameEnded(bool value)
    {
        // Also resets the lobby ready flag, so every match start or end leaves the local player
        // not ready.
        Hashtable customProps = new Hashtable()
        {
            { GAME_ENDED, value },
            { Lobby.KEY_LOBBY_READY, false }
        };
        PhotonNetwork.LocalPlayer.SetCustomProperties(customProps);
    }

    private void OnDestroy()
    {
        // Offline, the players go with the scene; online they are kept across loads (VidaJogador),
        // so they are destroyed here.
        if (PhotonNetwork.OfflineMode)
            return;

        foreach (GameObject jogador in jogadores)
        {
            if (jogador != null)
            {
                Destroy(jogador);
            }
        }
    }    
}
