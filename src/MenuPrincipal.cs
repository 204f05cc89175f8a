/*
 * Drives the main menu scene. The camera eases every frame toward a target transform set by
 * navigation, character-focus or timed-focus calls. Jogar either starts a local match or hands off
 * to the lobby for online play. A local match shows the loading screen and its dialogs, preloads
 * the scene named through SetMapa, and activates it only from the transition callback. The menu
 * fades in once Idioma reports ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.PostProcessing;
using Photon.Pun;
using Photon.Realtime;
using DG.Tweening;

public class MenuPrincipal : MonoBehaviour
{
    [Header("Audio")]
    public AudioClip bgmClip;

    [Header("Camera")]
    public Transform cameraPrincipal;
    public float smoothing = 5f;
    public Transform[] transformNavegacoes;
    public Transform[] transformsPersonagens;
    public int indexCarregandoMapa;

    private Transform transformDestino;

    private string mapa; // Reference to level selected
    [Header("Carregando")]
    public SelecaoPersonagem selecaoPersonagem;
    public GameObject carregandoDisplay;
    public DialogoManager[] dialogosCarregando;
    private AsyncOperation asyncLoad;
    public UIBeautify moedaDisplay;
    public TransitionEffect transitionEffect;

    [Header("UI")]
    public EventSystem eventSystem;
    public GameObject botaoJogar;
    /// <summary>
    /// The running timed-focus coroutine. Every camera call stops it, so its delayed switch to the
    /// end point cannot override a newer target.
    /// </summary>
    private Coroutine corFocus;

    [Header("Multiplayer")]
    public Lobby lobby;

    private bool multiplayer;

    void Awake()
    {
        Time.timeScale = 1f;
    }

    void Start()
    {
        transformDestino = transformNavegacoes[0];

        InputUI.OnChangeInput += SelecionarBotaoContinuar;

        SoundManager.Instance.PlayBGM(bgmClip, 0.15f, -1);
        InputUI.Instance.SetCursorVisibility(true);
        StartCoroutine( AguardarIdioma() );
    }

    IEnumerator AguardarIdioma()
    {
        // The fade-in waits, checking once per frame, until Idioma exists and is ready.
        while( Idioma.Instance == null || !Idioma.Instance.isReady )
        {
            yield return null;
        }

        transitionEffect.ToggleTransition(false, null);
    }

    void Update() 
    {
        // Each frame the camera moves smoothing × deltaTime of the remaining gap, so it slows as
        // it nears the target: with smoothing 5 at 60 fps it covers about 8% of the gap per frame.
        cameraPrincipal.position = Vector3.Lerp(cameraPrincipal.position, transformDestino.position, smoothing * Time.deltaTime);
        cameraPrincipal.rotation = Quaternion.Lerp(cameraPrincipal.rotation, transformDestino.rotation, smoothing * Time.deltaTime);
    }

    public void PosicionarCamera(int index)
    {
        if( corFocus != null)
        {
            StopCoroutine( corFocus );
        }

        transformDestino = transformNavegacoes[index];
    }

    public void FocarPersonagem(int indexPersonagem)
    {
        if(corFocus != null)
        {
            StopCoroutine(corFocus);
        }

        transformDestino = transformsPersonagens[indexPersonagem];
    }

    /// <summary>
    /// Focuses a character for duration seconds, then sends the camera to navigation point
    /// indexEnd.
    /// </summary>
    public void FocarPersonagem(int indexPersonagem, float duration, int indexEnd)
    {
        if(corFocus != null)
        {
            StopCoroutine(corFocus);
        }

        corFocus = StartCoroutine(PosicionarCameraTimer(transformsPersonagens[indexPersonagem], duration, transformNavegacoes[indexEnd]));
    }

    private IEnumerator PosicionarCameraTimer(Transform begin, float duration, Transform end)
    {
        transformDestino = begin;

        yield return new WaitForSeconds(duration);

        transformDestino = end;
    }

    public void SetMapa(string mapa)
    {
        this.mapa = mapa;
    }

    public void SetMultiplayer(bool multiplayer)
    {
        this.multiplayer = multiplayer;
    }

    public void Jogar()
    {
        // Offline mode is set before anything else so Photon calls below act in the chosen mode;
        // while still connected online it is refused, and set again after the disconnect below.
        PhotonNetwork.OfflineMode = !multiplayer;

        // Local match: leaves any live online session, closes character selection, saves skins and
        // runes, slides the coin display out and loads the map here; the online branch only
        // connects the lobby.
        if (!multiplayer)
        {
            // Verificar se estava em sessão online ainda
            if(!PhotonNetwork.OfflineMode)
            {
                PhotonNetwork.AutomaticallySyncScene = false;
                PhotonNetwork.Disconnect();
                PhotonNetwork.OfflineMode = true;
            }

            selecaoPersonagem.FecharSelecaoPersonagem(false);
            SkinSelection.Instance.SaveSkins(false);
            InventarioRunas.Instance.SalvarInventario(true);
            moedaDisplay.SlideOutY(60f);
            CarregarPartida(false);
        }
        else
        {
            lobby.Connect();
        }
    }

    /// <summary>
    /// Realiza the screen transition, focus e carrega e inicializa asyncScene( mapa )
    /// </summary>
    /// <param name="online">Chamado por jogo Online mode?</param>
    public void CarregarPartida(bool online)
    {
        // Transicionar camera para mapa
        PosicionarCamera( indexCarregandoMapa );
        // Ativa dialogos de carregamento
        for(int i = 0; i < dialogosCarregando.Length; i++)
        {
            dialogosCarregando[i].IniciarDialogo();
        }
        // Mostrar tela de carregando
        carregandoDisplay.SetActive( true );
        // Salvar no PlayerPrefs o personagem selecionado
        selecaoPersonagem.SetPlayerPrefs();
        // With online true, only the camera, loading dialogs, loading screen and saved character
        // are set up, and no scene load starts here.
        if(!online)
        {
            StartCoroutine(CarregarMapaAsync());
        }
    }

    /// <summary>
    /// mapa must be set through SetMapa before this runs, because it is the scene name passed to
    /// LoadSceneAsync.
    /// </summary>
    IEnumerator CarregarMapaAsync()
    {
        // Ativar scene em background
        asyncLoad = SceneManager.LoadSceneAsync(mapa, LoadSceneMode.Single);
        // Não ativar scene ao ser carregada
        asyncLoad.allowSceneActivation = false;

        // Wait until the asynchronous scene fully loads, 90% progress
        while (asyncLoad.progress < 0.9f)
        {
            // While allowSceneActivation is false, Unity holds progress at 0.9, so the loop ends
            // once loading is done but before the scene switches.
            yield return null;
        }

        // Performing transition
        transitionEffect.ToggleTransition(true, AtivarMapa);
    }

    /// <summary>
    /// Passed to ToggleTransition as its callback; setting allowSceneActivation here lets the
    /// preloaded map replace this scene.
    /// </summary>
    private void AtivarMapa()
    {
        if(asyncLoad != null)
        {
            asyncLoad.allowSceneActivation = true;
        }
    }

    /// <summary>
    /// Runs on each InputUI input change and selects the play button when it is shown, so the event
    /// system has a focused button.
    /// </summary>
    private void SelecionarBotaoContinuar()
    {
        if(botaoJogar.activeInHierarchy)
        {
            eventSystem.SetSelectedGameObject(botaoJogar);
        }
    }

    public void Refresh()
    {
        transitionEffect.ToggleTransition(true, RestartScene);
    }

    private void RestartScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
    }

    void OnDestroy()
    {
        // The event is static, so unsubscribing stops calls into a destroyed menu.
        InputUI.OnChangeInput -= SelecionarBotaoContinuar;
    }
}
