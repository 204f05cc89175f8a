/*
 * Drives the main menu the way a player would and checks what it shows. Each test loads the menu
 * with CarregarMenu, acts through buttons clicked by name (Clicar) and named input actions
 * (Host.Comandos.Acao), then advances the engine with EngineHost.RunFrames or RunSeconds before
 * reading labels, camera position, canvases and the active scene. Saved values such as the
 * language and the coin balance are written before the menu loads. EngineHost.ResetWorld then
 * gives the menu a fresh world, so it reads those saved values at start.
 */
using System;
using System.IO;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : TesteJogo {
    [Fact]
    public void InicioLeOpcoesIdiomaSaveEMusicaEAbreATransicao() {
        // The language is stored as the enum's int, and 777 coins are saved before the world
        // reset, so the menu must read both at start rather than have them set on live objects.
        PlayerPrefs.SetInt("opcoesIdioma", (int)GameLanguage.Portuguese);
        new GameObject("SaveManager").AddComponent<SaveManager>().SalvarMoedas(777, true);
        EngineHost.ResetWorld();
        MenuPrincipal menu = CarregarMenu();

        Assert.Equal(GameLanguage.Portuguese, Opcoes.Instance.IdiomaSelecionado);
        Assert.Equal("Jogar", Rotulo("MENU_JOGAR").text);
        Assert.Equal("777", GameObject.FindGameObjectWithTag("SaldoJogador").GetComponent<Text>().text);
        // The menu's music clip only has to be on one of the SoundManager's AudioSource
        // components; which one is not checked.
        Assert.Contains(SoundManager.Instance.GetComponents<AudioSource>(), s => s.clip == menu.bgmClip);
        Assert.False(menu.transitionEffect.gameObject.activeSelf);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void IdiomaTrocadoNasOpcoesMudaRotulosEDialogos() {
        MenuPrincipal menu = CarregarMenu();
        DialogoManager dicas = menu.dialogosCarregando[0];
        // The loading display is turned on so its tip dialogue gets text, and two frames let both
        // the label and the tip update.
        menu.carregandoDisplay.SetActive(true);
        EngineHost.RunFrames(2);
        Assert.Equal("Play", Rotulo("MENU_JOGAR").text);
        Assert.StartsWith("Tip:", dicas.textoDialogo.text);

        // Setting the dropdown value alone switches the language; after two frames the menu label
        // and the tip already on screen are both in Portuguese.
        Opcoes.Instance.dropdownIdioma.Value = (int)GameLanguage.Portuguese;
        EngineHost.RunFrames(2);

        Assert.Equal("Jogar", Rotulo("MENU_JOGAR").text);
        Assert.StartsWith("Dica:", dicas.textoDialogo.text);
        // An unknown key gives a fixed fallback text rather than throwing.
        Assert.Equal("Missing translation", Idioma.Instance.GetText("NAO_EXISTE"));
        var debug = UnityEngine.Object.FindObjectOfType<DebugLocalizedText>();
        debug.keySearch = "MENU_JOGAR";
        debug.CheckKeyUsage();
        // The key search must find exactly one use of MENU_JOGAR.
        Assert.Single(debug.SearchResult);
    }

    [Fact]
    public void IdiomaSemCasoCaiNoIngles() {
        // 42 is not a valid language value, so the labels fall back to English.
        PlayerPrefs.SetInt("opcoesIdioma", 42);
        CarregarMenu();
        Assert.Equal("Play", Rotulo("MENU_JOGAR").text);
    }

    [Fact]
    public void NavegacaoMoveCameraTrocaAbasEVoltaComAcao() {
        MenuPrincipal menu = CarregarMenu();
        // The camera moves over time: three seconds bring it within 0.1 of navigation point 2, and
        // after FocarPersonagem four seconds bring it back within 0.1 of point 0.
        menu.PosicionarCamera(2);
        EngineHost.RunSeconds(3);
        Assert.True(Vector3.Distance(menu.cameraPrincipal.position, menu.transformNavegacoes[2].position) < 0.1f);
        menu.FocarPersonagem(1, 0.5f, 0);
        EngineHost.RunSeconds(4);
        Assert.True(Vector3.Distance(menu.cameraPrincipal.position, menu.transformNavegacoes[0].position) < 0.1f);

        var abas = UnityEngine.Object.FindObjectOfType<NavigationTab>();
        // NextTab moves the selected toggle from tab 0 to tab 1, and PreviousTab moves it back.
        Host.Comandos.Acao("NextTab");
        Assert.True(abas.tabs[1].isOn);
        Assert.False(abas.tabs[0].isOn);
        Host.Comandos.Acao("PreviousTab");
        Assert.True(abas.tabs[0].isOn);

        Clicar("Jogar");
        Assert.True(menu.selecaoPersonagem.canvas.activeSelf);
        // Cancel closes the character selection after a one-second wait.
        Host.Comandos.Acao("Cancel");
        EngineHost.RunSeconds(1);
        Assert.False(menu.selecaoPersonagem.canvas.activeSelf);
    }

    [Fact]
    public void CancelarNaTelaDeMapasVoltaAosPersonagens() {
        MenuPrincipal menu = CarregarMenu();
        Clicar("Jogar");
        Clicar("PersonagemConfirmar");
        // Cancel on the map screen goes back only one step: the character canvas opens again and
        // the map canvas closes.
        Host.Comandos.Acao("Cancel");
        EngineHost.RunSeconds(1);
        Assert.True(menu.selecaoPersonagem.canvas.activeSelf);
        Assert.False(UnityEngine.Object.FindObjectOfType<SelecaoMapa>().canvas.activeSelf);
    }

    [Fact]
    public void AcoesDoMenuRespondemDepoisDeUmaPartida() {
        PlayerPrefs.SetInt("TutorialExibido", 1);
        CarregarMenu();
        Clicar("Jogar");
        Clicar("PersonagemConfirmar");
        Clicar("MapaConfirmar");
        EngineHost.RunSeconds(1);
        Host.Comandos.Acao("Pause");
        Clicar("PausaMenuPrincipal");
        Clicar("ConfirmarSair");
        EngineHost.RunSeconds(2);
        // The menu is looked up again after coming back from the match rather than reused, and
        // NextTab and Cancel must still reach it.
        MenuPrincipal menu = UnityEngine.Object.FindObjectOfType<MenuPrincipal>();

        Host.Comandos.Acao("NextTab");
        Assert.True(UnityEngine.Object.FindObjectOfType<NavigationTab>().tabs[1].isOn);
        Clicar("Jogar");
        Host.Comandos.Acao("Cancel");
        EngineHost.RunSeconds(1);
        Assert.False(menu.selecaoPersonagem.canvas.activeSelf);
    }

    [Fact]
    public void BotaoDeNavegacaoNaoAgeSobOMenuDeOpcoes() {
        MenuPrincipal menu = CarregarMenu();
        Clicar("Jogar");
        // With the options menu open over the character selection, Cancel must leave the selection
        // canvas open.
        Opcoes.Instance.ToggleMenuOpcoes(true);
        EngineHost.RunSeconds(0.5f);
        Host.Comandos.Acao("Cancel");
        EngineHost.RunSeconds(1);
        Assert.True(menu.selecaoPersonagem.canvas.activeSelf);
    }

    [Fact]
    public void JogarOfflineCarregaOMapaAtrasDaTransicao() {
        MenuPrincipal menu = CarregarMenu();
        Clicar("Jogar");
        Clicar("PersonagemConfirmar");
        Clicar("MapaConfirmar");

        // Confirming the map at once switches Photon to offline mode, saves character index 0 and
        // shows the loading display with a tip; the map scene is active one second later.
        Assert.True(PhotonNetwork.OfflineMode);
        Assert.Equal(0, PlayerPrefs.GetInt("personagemSelecionado", -1));
        Assert.True(menu.carregandoDisplay.activeSelf);
        Assert.StartsWith("Tip:", menu.dialogosCarregando[0].textoDialogo.text);
        EngineHost.RunSeconds(1);
        Assert.Equal("Cenario01", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TransicaoChamaOCallbackAntesDeSeDesativar() {
        MenuPrincipal menu = CarregarMenu();
        TransitionEffect t = menu.transitionEffect;
        // Opening blocks raycasts at once, and closing stops blocking at once.
        t.ToggleTransition(true, null);
        Assert.True(t.canvasGroup.blocksRaycasts);
        EngineHost.RunSeconds(0.5f);
        bool ativoNoCallback = false;
        // The callback records whether the object is still active when it runs; it must be active
        // then and turned off once the half second ends.
        t.ToggleTransition(false, () => ativoNoCallback = t.gameObject.activeSelf);
        Assert.False(t.canvasGroup.blocksRaycasts);
        EngineHost.RunSeconds(0.5f);
        Assert.True(ativoNoCallback);
        Assert.False(t.gameObject.activeSelf);
    }

    [Fact]
    public void SairEncerraOJogoELinkSoRegistraAPagina() {
        CarregarMenu();
        bool saiu = false;
        Action sair = () => saiu = true;
        // The quit hook and console output are restored in finally, so a failed click cannot leave
        // them attached for later tests.
        EngineHost.QuitRequested += sair;
        var saida = new StringWriter();
        TextWriter antes = Console.Out;
        Console.SetOut(saida);
        try {
            Clicar("Link");
            Clicar("Sair");
        } finally {
            Console.SetOut(antes);
            EngineHost.QuitRequested -= sair;
        }
        Assert.True(saiu);
        // The link button only writes an OpenURL line to the console, which is what the captured
        // output is checked for.
        Assert.Contains("OpenURL https://", saida.ToString());
    }
}
