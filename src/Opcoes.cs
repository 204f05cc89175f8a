/*
 * Keeps the player's settings for audio, language, video, controls and the crosshair, and applies
 * them to the engine and the options menu. Awake reads each value from PlayerPrefs into fields and
 * properties, using a fixed default when a key is missing. Start then calls LoadOptions, which
 * fills the menu widgets and applies each value through the Update methods; those methods set both
 * the stored value and the engine setting. Values are written back to PlayerPrefs only when the
 * menu is closed through ToggleMenuOpcoes(false). Other components read the results through the
 * static Instance and react to the static OnPostProcessApplied, OnTerrainApplied and
 * OnOptionsClosed events.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Opcoes : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key names. Renaming one leaves the stored value under the old key unread, so
    /// that setting falls back to its default on the next launch.
    /// </summary>
    private const string KEY_VOLUME = "opcaoVolume";
    private const string KEY_MUSICA = "opcaoVolumeMusica";
    private const string KEY_SFX = "opcaoVolumeSFX";
    private const string KEY_IDIOMA = "opcoesIdioma";
    private const string KEY_RESOLUCAO = "opcoesResolucao";
    private const string KEY_FULLSCREEN = "opcoesFullscreen";
    private const string KEY_GRAFICOS = "opcoesGraficos";
    private const string KEY_TEXTURE = "opcoesTexture";
    private const string KEY_ANTI_ALIASING = "opcoesAntiAliasing";
    private const string KEY_ANTI_ALIASING_MODE = "opcoesAntiAliasingMode";
    private const string KEY_SHADOW = "opcoesShadow";
    private const string KEY_POST_PROCESSING = "opcoesPostProcessing";
    private const string KEY_AO = "opcoesAO";
    private const string KEY_BLOOM = "opcoesBloom";
    private const string KEY_MOTION_BLUR = "opcoesMotionBlur";
    private const string KEY_VEGETATION = "opcoesVegetation";
    private const string KEY_SCREEN_SHAKE = "opcaoScreenShake";
    private const string KEY_JOYSTICK = "opcoesJoystick";
    private const string KEY_CONFINE_CURSOR = "opcoesConfineCursor";
    private const string KEY_CROSSHAIR_COLOR_H = "opcoesCrosshairColorH";
    private const string KEY_CROSSHAIR_COLOR_S = "opcoesCrosshairColorS";
    private const string KEY_CROSSHAIR_COLOR_V = "opcoesCrosshairColorV";
    private const string KEY_CROSSHAIR_SIZE = "opcoesCrosshairSize";
    private const string KEY_AUTO_AIM = "opcoesAutoAim";

    [Header("UI")]
    public UIBeautify canvas;
    public UIBeautify buttonBack;
    public GameObject backLock;
    /// <summary>
    /// Tint for the AO, Bloom and Motion Blur labels while post-processing is off.
    /// </summary>
    public Color colorLabelHidden;

    [Header("General")]
    public Slider volumeSlider;
    public Slider musicaSlider;
    public Slider sfxSlider;
    public AudioMixer masterMixer;
    [Space(10f)]
    public UIHorizontalDropdown dropdownIdioma;

    [Header("Video")]
    public UIHorizontalDropdown dropdownResolucao;
    public Toggle toggleFullscreen;
    public UIHorizontalDropdown dropdownGraficos;
    public UIHorizontalDropdown dropdownTexture;
    public UIHorizontalDropdown dropdownAntiAliasing;
    public UIHorizontalDropdown dropdownAntiAliasingMode;
    public UIHorizontalDropdown dropdownShadow;
    public Toggle togglePostProcessing;
    public Toggle toggleAO;
    public Text labelAO;
    public Toggle toggleBloom;
    public Text labelBloom;
    public Toggle toggleMotionBlur;
    public Text labelMotionBlur;
    public UIHorizontalDropdown dropdownVegetation;
    [Space(10f)]
    public Toggle toggleScreenShake;

    [Header("Controls")]
    public Toggle toggleConfineCursor;
    public Slider sliderCrosshairColorH;
    public Slider sliderCrosshairColorS;
    public UIGradient gradientCrosshairColorS;
    public Slider sliderCrosshairColorV;
    public UIGradient gradientCrosshairColorV;
    public Crosshair crosshairPreview;
    public Slider sliderCrosshairSize;
    public Toggle toggleAutoAim;

    // Geral
    private float volume = 1f;
    /// <summary>
    /// The music and SFX values go unchanged to exposed mixer parameters, and both default to 0
    /// when nothing is saved.
    /// </summary>
    private float volumeMusica;
    private float volumeSFX;
    /// <summary>
    /// The language last applied, so UpdateIdioma asks Idioma to reload only when the selection
    /// actually changes.
    /// </summary>
    private GameLanguage idiomaAntigo;

    // Video
    private Color colorLabelDefault;
    /// <summary>
    /// Copy of Screen.resolutions taken in LoadOptions; resolucaoIndex indexes into it, and the
    /// resolution dropdown lists it in the same order.
    /// </summary>
    private Resolution[] resolucoes;
    private int resolucaoIndex;
    /// <summary>
    /// Boolean settings are kept as 1 or 0 to match the ints written to PlayerPrefs.
    /// </summary>
    private int fullscreen = 1;
    private int graficosIndex = 1;
    /// <summary>
    /// Ranges from 0 to 2, where higher means sharper; UpdateTextureQuality turns it into a texture
    /// limit.
    /// </summary>
    private int textureQuality = 2;

    // Controles
    private int confineCursor = 1;

    /// <summary>
    /// Hue, saturation and value are each kept in 0..1. They are stored apart from CrosshairColor
    /// because converting a gray back from RGB would lose the hue: at s = 0 every hue gives the
    /// same color.
    /// </summary>
    private float crosshairColorH;
    private float crosshairColorS;
    private float crosshairColorV;
    /// <summary>
    /// Image components of the two gradient bars, marked dirty after their colors change so that
    /// they redraw.
    /// </summary>
    private Graphic graphicGradientS;
    private Graphic graphicGradientV;

    /// <summary>
    /// Static events, so subscribers must remove themselves in OnDestroy, as this class and
    /// PostProcessOptions do; otherwise the event keeps calling destroyed objects.
    /// </summary>
    public static UnityAction OnOptionsClosed;
    public static UnityAction OnPostProcessApplied;
    public static UnityAction OnTerrainApplied;

    /// <summary>
    /// Assigned in Awake, and if several Opcoes exist the last one to wake wins. Readers must not
    /// use it before that Awake has run.
    /// </summary>
    public static Opcoes Instance;

    // PROPRIEDADES

    // Geral
    public int ScreenShake { get; private set; } = 1;

    // Idioma
    public GameLanguage IdiomaSelecionado { get; private set; }

    // Video
    public int ShadowQuality { get; private set; } = ShadowsQualityType.Medium;
    /// <summary>
    /// Dropdown index from 0 to 3; see UpdateAntiAliasing for the sample count.
    /// </summary>
    public int AntiAliasingQuality { get; private set; } = 1;
    /// <summary>
    /// Index read by PostProcessOptions to pick the post-process anti-aliasing method.
    /// </summary>
    public int AntiAliasingMode { get; private set; } = 1;
    public bool PostProcessing { get; private set; } = true;
    public bool AmbientOcclusion { get; private set; } = true;
    public bool Bloom { get; private set; } = true;
    public bool MotionBlur { get; private set; } = true;
    /// <summary>
    /// Not applied in this class; changing it only raises OnTerrainApplied so that listeners can
    /// read it.
    /// </summary>
    public int VegetationQuality { get; private set; } = 1;

    // Controles
    public Color CrosshairColor { get; private set; } = Color.white;
    public float CrosshairSize { get; private set; }
    public bool AutoAim { get; private set; }

    // MÉTODOS

    private void Awake()
    {
        Instance = this;

        // The language is resolved first so IdiomaSelecionado is valid before Start uses it.
        SelecionarIdiomaPadrao();

        // Geral
        volume = PlayerPrefs.HasKey(KEY_VOLUME) ? PlayerPrefs.GetFloat(KEY_VOLUME) : 1f;
        volumeMusica = PlayerPrefs.HasKey(KEY_MUSICA) ? PlayerPrefs.GetFloat(KEY_MUSICA) : 0f;
        volumeSFX = PlayerPrefs.HasKey(KEY_SFX) ? PlayerPrefs.GetFloat(KEY_SFX) : 0f;
        ScreenShake = PlayerPrefs.HasKey(KEY_SCREEN_SHAKE) ? PlayerPrefs.GetInt(KEY_SCREEN_SHAKE) : 1;

        // Video
        resolucaoIndex = PlayerPrefs.HasKey(KEY_RESOLUCAO) ? PlayerPrefs.GetInt(KEY_RESOLUCAO) : 0;
        fullscreen = PlayerPrefs.HasKey(KEY_FULLSCREEN) ? PlayerPrefs.GetInt(KEY_FULLSCREEN) : 1;
        graficosIndex = PlayerPrefs.HasKey(KEY_GRAFICOS) ? PlayerPrefs.GetInt(KEY_GRAFICOS) : 1;
        textureQuality = PlayerPrefs.HasKey(KEY_TEXTURE) ? PlayerPrefs.GetInt(KEY_TEXTURE) : 2;
        AntiAliasingQuality = PlayerPrefs.HasKey(KEY_ANTI_ALIASING) ? PlayerPrefs.GetInt(KEY_ANTI_ALIASING) : 1;
        AntiAliasingMode = PlayerPrefs.HasKey(KEY_ANTI_ALIASING_MODE) ? PlayerPrefs.GetInt(KEY_ANTI_ALIASING_MODE) : 1;
        ShadowQuality = PlayerPrefs.HasKey(KEY_SHADOW) ? PlayerPrefs.GetInt(KEY_SHADOW) : ShadowsQualityType.Medium;
        // Booleans are stored as ints, and only exactly 1 reads as true.
        PostProcessing = PlayerPrefs.HasKey(KEY_POST_PROCESSING) ? PlayerPrefs.GetInt(KEY_POST_PROCESSING) == 1 : true;
        AmbientOcclusion = PlayerPrefs.HasKey(KEY_AO) ? PlayerPrefs.GetInt(KEY_AO) == 1 : true;
        Bloom = PlayerPrefs.HasKey(KEY_BLOOM) ? PlayerPrefs.GetInt(KEY_BLOOM) == 1 : true;
        MotionBlur = PlayerPrefs.HasKey(KEY_MOTION_BLUR) ? PlayerPrefs.GetInt(KEY_MOTION_BLUR) == 1 : true;
        VegetationQuality = PlayerPrefs.HasKey(KEY_VEGETATION) ? PlayerPrefs.GetInt(KEY_VEGETATION) : 1;

        // Controles
        confineCursor = PlayerPrefs.HasKey(KEY_CONFINE_CURSOR) ? PlayerPrefs.GetInt(KEY_CONFINE_CURSOR) : 1;

        // White converts to h 0, s 0, v 1, which become the crosshair defaults.
        Color.RGBToHSV(Color.white, out float h, out float s, out float v);
        crosshairColorH = PlayerPrefs.HasKey(KEY_CROSSHAIR_COLOR_H) ? PlayerPrefs.GetFloat(KEY_CROSSHAIR_COLOR_H) : h;
        crosshairColorS = PlayerPrefs.HasKey(KEY_CROSSHAIR_COLOR_S) ? PlayerPrefs.GetFloat(KEY_CROSSHAIR_COLOR_S) : s;
        crosshairColorV = PlayerPrefs.HasKey(KEY_CROSSHAIR_COLOR_V) ? PlayerPrefs.GetFloat(KEY_CROSSHAIR_COLOR_V) : v;
        CrosshairSize = PlayerPrefs.HasKey(KEY_CROSSHAIR_SIZE) ? PlayerPrefs.GetFloat(KEY_CROSSHAIR_SIZE) : 1f;
        AutoAim = PlayerPrefs.HasKey(KEY_AUTO_AIM) ? PlayerPrefs.GetInt(KEY_AUTO_AIM) == 1 : false;

        // The back button closes the menu, which also saves.
        buttonBack.GetComponent<Button>().onClick.AddListener(() => ToggleMenuOpcoes(false));
        colorLabelDefault = labelAO.color;
    }
    private void Start()
    {
        // Widgets are filled and the settings applied before the dropdown labels are translated.
        // Later language changes translate the labels again through the OnIdiomaAlterado
        // subscription.
        LoadOptions();
        AtualizarStrings();
        Idioma.OnIdiomaAlterado += AtualizarStrings;
    }

    // IDIOMAS
    private void SelecionarIdiomaPadrao()
    {
        // With no saved language, the system language is mapped to a GameLanguage, and any
        // unlisted language falls back to English. A saved value is cast straight from its int.
        if (!PlayerPrefs.HasKey(KEY_IDIOMA))
        {
            // Usar o idioma do sistema
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English: IdiomaSelecionado = GameLanguage.English; break;
                case SystemLanguage.Portuguese: IdiomaSelecionado = GameLanguage.Portuguese; break;
                case SystemLanguage.ChineseSimplified: IdiomaSelecionado = GameLanguage.ChineseSimplified; break;
                case SystemLanguage.ChineseTraditional: IdiomaSelecionado = GameLanguage.ChineseTraditional; break;
                case SystemLanguage.Dutch: IdiomaSelecionado = GameLanguage.Dutch; break;
                case SystemLanguage.French: IdiomaSelecionado = GameLanguage.French; break;
                case SystemLanguage.Hungarian: IdiomaSelecionado = GameLanguage.Hungarian; break;
                case SystemLanguage.Japanese: IdiomaSelecionado = GameLanguage.Japanese; break;
                case SystemLanguage.Russian: IdiomaSelecionado = GameLanguage.Russian; break;
                case SystemLanguage.Spanish: IdiomaSelecionado = GameLanguage.Spanish; break;
                default: IdiomaSelecionado = GameLanguage.English; break;
            }
        }
        else
            IdiomaSelecionado = (GameLanguage)PlayerPrefs.GetInt(KEY_IDIOMA);
        idiomaAntigo = IdiomaSelecionado;
    }

    // SALVAR/CARREGAR
    private void LoadOptions()
    {
        #region VÍDEO
        // Resoluções suportadas pelo monitor
        resolucoes = Screen.resolutions;

        // Colocar as resoluções no Dropdown
        List<string> opcoesResolucoes = new List<string>();
        // Each mode becomes "width x height", for example "1920 x 1080", at the same index it has
        // in resolucoes.
        for (int i = 0; i < resolucoes.Length; i++)
        {
            string opcao = resolucoes[i].width + " x " + resolucoes[i].height;
            opcoesResolucoes.Add(opcao);
        }
        // Below, the last listed mode is chosen when nothing was saved or the saved index no
        // longer exists. For example, index 12 on a monitor reporting 10 modes becomes 9.
        dropdownResolucao.AddOptions(opcoesResolucoes);

        // Selecionar por padrão a última resolução da lista
        if (!PlayerPrefs.HasKey(KEY_RESOLUCAO) || resolucaoIndex >= resolucoes.Length)
            resolucaoIndex = resolucoes.Length - 1;
        #endregion

        #region GERAL
        // Each slider is set and its value is then applied explicitly, so the engine state is
        // correct even if setting the slider raises no change callback.
        volumeSlider.value = volume;
        UpdateVolume(volume);

        musicaSlider.value = volumeMusica;
        UpdateMusica(volumeMusica);

        sfxSlider.value = volumeSFX;
        UpdateSFX(volumeSFX);

        // Relies on the dropdown options following GameLanguage's numeric order; UpdateIdioma
        // casts the index back the same way.
        dropdownIdioma.Value = (int)IdiomaSelecionado;
        #endregion

        #region VÍDEO
        // Resolution is applied before fullscreen, so SetResolution keeps the current
        // Screen.fullScreen and UpdateFullscreen sets the saved mode afterwards.
        dropdownResolucao.Value = resolucaoIndex;
        UpdateResolucao(resolucaoIndex);

        toggleFullscreen.isOn = fullscreen == 1;
        UpdateFullscreen(toggleFullscreen.isOn);

        dropdownGraficos.Value = graficosIndex;
        // UpdateGraficos already reapplies texture, shadow and anti-aliasing, so the calls that
        // follow apply the same values a second time.
        UpdateGraficos(graficosIndex);

        dropdownTexture.Value = textureQuality;
        UpdateTextureQuality(textureQuality);

        dropdownAntiAliasing.Value = AntiAliasingQuality;
        UpdateAntiAliasing(AntiAliasingQuality);

        // Only displayed here; PostProcessOptions reads AntiAliasingMode itself.
        dropdownAntiAliasingMode.Value = AntiAliasingMode;

        dropdownShadow.Value = ShadowQuality;
        UpdateShadowQuality(ShadowQuality);

        // No Update method is called for these four toggles. Listeners such as PostProcessOptions
        // read the properties loaded in Awake.
        togglePostProcessing.isOn = PostProcessing;
        toggleAO.isOn = AmbientOcclusion;
        toggleBloom.isOn = Bloom;
        toggleMotionBlur.isOn = MotionBlur;

        dropdownVegetation.Value = VegetationQuality;
        UpdateVegetationQuality(VegetationQuality);

        toggleScreenShake.isOn = ScreenShake == 1;
        #endregion

        #region CONTROLES
        toggleConfineCursor.isOn = confineCursor == 1;
        UpdateConfineCursor(toggleConfineCursor.isOn);

        // Crosshair
        graphicGradientS = gradientCrosshairColorS.GetComponent<Image>();
        graphicGradientV = gradientCrosshairColorV.GetComponent<Image>();

        // Crosshair Color
        sliderCrosshairColorH.value = crosshairColorH;
        sliderCrosshairColorS.value = crosshairColorS;
        sliderCrosshairColorV.value = crosshairColorV;
        // Called once all three components are in place, so the color and both gradients are
        // computed from the loaded values together.
        UpdateCrosshairColor();

        // Crosshair Size
        sliderCrosshairSize.value = CrosshairSize;
        UpdateCrosshairSize(CrosshairSize);

        // Auto Aim
        toggleAutoAim.isOn = AutoAim;
        #endregion
    }
    private void SaveOptions()
    {
        #region GERAL
        // Writes every in-memory value back under the keys that Awake reads, with booleans as 1 or
        // 0.
        PlayerPrefs.SetFloat(KEY_VOLUME, volume);
        PlayerPrefs.SetFloat(KEY_MUSICA, volumeMusica);
        PlayerPrefs.SetFloat(KEY_SFX, volumeSFX);
        PlayerPrefs.SetInt(KEY_IDIOMA, (int)IdiomaSelecionado);
        #endregion

        #region VÍDEO
        PlayerPrefs.SetInt(KEY_RESOLUCAO, resolucaoIndex);
        PlayerPrefs.SetInt(KEY_FULLSCREEN, fullscreen);
        PlayerPrefs.SetInt(KEY_GRAFICOS, graficosIndex);
        PlayerPrefs.SetInt(KEY_TEXTURE, textureQuality);
        PlayerPrefs.SetInt(KEY_ANTI_ALIASING, AntiAliasingQuality);
        PlayerPrefs.SetInt(KEY_ANTI_ALIASING_MODE, AntiAliasingMode);
        PlayerPrefs.SetInt(KEY_SHADOW, ShadowQuality);
        PlayerPrefs.SetInt(KEY_POST_PROCESSING, PostProcessing ? 1 : 0);
        PlayerPrefs.SetInt(KEY_AO, AmbientOcclusion ? 1 : 0);
        PlayerPrefs.SetInt(KEY_BLOOM, Bloom ? 1 : 0);
        PlayerPrefs.SetInt(KEY_MOTION_BLUR, MotionBlur ? 1 : 0);
        PlayerPrefs.SetInt(KEY_VEGETATION, VegetationQuality);
        PlayerPrefs.SetInt(KEY_SCREEN_SHAKE, ScreenShake);
        #endregion

        #region CONTROLES
        PlayerPrefs.SetInt(KEY_CONFINE_CURSOR, confineCursor);

        PlayerPrefs.SetFloat(KEY_CROSSHAIR_COLOR_H, crosshairColorH);
        PlayerPrefs.SetFloat(KEY_CROSSHAIR_COLOR_S, crosshairColorS);
        PlayerPrefs.SetFloat(KEY_CROSSHAIR_COLOR_V, crosshairColorV);
        PlayerPrefs.SetFloat(KEY_CROSSHAIR_SIZE, CrosshairSize);
        PlayerPrefs.SetInt(KEY_AUTO_AIM, AutoAim ? 1 : 0);
        #endregion
    }

    // ABRIR MENU DE OPCOES
    public void ToggleMenuOpcoes(bool abrir)
    {
        if (abrir)
        {
            // Opening only animates; nothing is reloaded, so the widgets show the current
            // in-memory values.
            canvas.SlideBounceInY(0);
            buttonBack.SlideBounceInY(30f);
        }
        else if (canvas.gameObject.activeInHierarchy)
        {
            // Reached only while the canvas is active, so closing an already hidden menu neither
            // saves nor raises the event. Saving comes first, so OnOptionsClosed listeners see the
            // persisted values.
            SaveOptions();

            // Invoca o evento!
            OnOptionsClosed?.Invoke();

            canvas.SlideOutY(-900f);
            buttonBack.SlideOutY(-75f);
        }

        // Botão voltar
        backLock.SetActive(!abrir);
    }

    /// <summary>
    /// Ajusta o volume do jogo.
    /// </summary>
    /// <param name="value">Volume de 0 a 1.</param>
    public void UpdateVolume(float value)
    {
        volume = value;
        // AudioListener.volume scales all audio globally, from 0 for silent to 1 for full.
        AudioListener.volume = volume;
    }

    /// <summary>
    /// Ajusta o volume da música de fundo.
    /// </summary>
    public void UpdateMusica(float value)
    {
        volumeMusica = value;
        // The string must match a parameter exposed on the mixer asset.
        masterMixer.SetFloat("musicVolume", volumeMusica);
    }

    /// <summary>
    /// Ajusta o volume dos efeitos sonoros.
    /// </summary>
    public void UpdateSFX(float value)
    {
        volumeSFX = value;
        masterMixer.SetFloat("sfxVolume", volumeSFX);
    }

    /// <summary>
    /// Ativa ou desativa a tremida de tela.
    /// </summary>
    public void UpdateScreenShake(bool value)
    {
        ScreenShake = value ? 1 : 0;

        // The click sound plays only when the toggle is active in the hierarchy, so changes made
        // while the menu is hidden stay silent.
        if (toggleScreenShake.gameObject.activeInHierarchy)
            SoundManager.Instance.PlaySFX(0);
    }

    /// <summary>
    /// Atualiza o idioma do jogo.
    /// </summary>
    /// <param name="novoIdioma">Idioma a ser aplicado.</param>
    public void UpdateIdioma(int novoIdioma)
    {
        IdiomaSelecionado = (GameLanguage)novoIdioma;

        if (IdiomaSelecionado != idiomaAntigo)
        {
            idiomaAntigo = IdiomaSelecionado;
            // Runs only on a real change, so re-selecting the current language does not reload the
            // texts.
            Idioma.Instance.AtualizarIdioma();
        }
    }

    /// <summary>
    /// Modifica as configurações de gráfico do jogo com base no nível de qualidade.
    /// </summary>
    public void UpdateGraficos(int value)
    {
        graficosIndex = value;

        // SetQualityLevel replaces the texture limit, shadow and anti-aliasing settings with the
        // level's presets, so the player's individual choices are reapplied right after. The
        // anti-aliasing call also raises OnPostProcessApplied.
        QualitySettings.SetQualityLevel(graficosIndex);
        UpdateTextureQuality(textureQuality);
        UpdateShadowQuality(ShadowQuality);
        UpdateAntiAliasing(AntiAliasingQuality);
    }

    /// <summary>
    /// Ativa ou desativa o modo de tela cheia.
    /// </summary>
    public void UpdateFullscreen(bool value)
    {
        fullscreen = value ? 1 : 0;

        // Reads the toggle instead of the parameter, so the toggle must already hold the new state
        // when this runs.
        Screen.fullScreen = toggleFullscreen.isOn;

        if(toggleFullscreen.gameObject.activeInHierarchy)
            SoundManager.Instance.PlaySFX(0);
    }

    /// <summary>
    /// Muda a resolução do jogo.
    /// </summary>
    public void UpdateResolucao(int value)
    {
        resolucaoIndex = value;

        Resolution resolution = resolucoes[resolucaoIndex];
        // Keeps the current fullscreen mode while changing the size.
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
    }

    /// <summary>
    /// Ajusta a qualidade das texturas do jogo.
    /// </summary>
    public void UpdateTextureQuality(int value)
    {
        textureQuality = value;

        // masterTextureLimit skips that many top mip levels: quality 2 gives 0 (full size), 1
        // gives 1 (half size) and 0 gives 2 (quarter size).
        QualitySettings.masterTextureLimit = 2 - textureQuality;
    }

    /// <summary>
    /// Ajusta a qualidade do Anti-Aliasing do jogo.
    /// </summary>
    public void UpdateAntiAliasing(int value)
    {
        AntiAliasingQuality = value;

        // Dropdown index 0, 1, 2, 3 (Off, 2x, 4x, 8x) gives 0, 2, 4, 8 MSAA samples.
        QualitySettings.antiAliasing = AntiAliasingQuality == 0 ? 0 : 1 << AntiAliasingQuality;

        // Notifies post-process listeners, which turn anti-aliasing off on their layer when the
        // quality is 0.
        OnPostProcessApplied?.Invoke();
    }

    /// <summary>
    /// Ajusta a qualidade do modo de Anti-Aliasing do jogo.
    /// </summary>
    public void UpdateAntiAliasingMode(int value)
    {
        AntiAliasingMode = value;

        // The mode is not applied here; listeners read the property when notified.
        OnPostProcessApplied?.Invoke();
    }

    /// <summary>
    /// Ajusta a qualidade das sombras do jogo.
    /// </summary>
    public void UpdateShadowQuality(int value)
    {
        ShadowQuality = value;

        // Blob turns real-time shadows off entirely. The higher levels raise the shadow
        // resolution, and High adds a second cascade.
        switch (ShadowQuality)
        {
            #region BAIXO
            case ShadowsQualityType.Blob:
                QualitySettings.shadows = UnityEngine.ShadowQuality.Disable;
                break;
            #endregion

            #region MÉDIO
            case ShadowsQualityType.Low:
                QualitySettings.shadows = UnityEngine.ShadowQuality.All;
                QualitySettings.shadowCascades = 1;
                QualitySettings.shadowResolution = ShadowResolution.Low;
                break;
            #endregion

            #region ALTO
            case ShadowsQualityType.Medium:
            // The default branch shares Medium's settings, so any unrecognized value gets Medium
            // shadows.
            default:
                QualitySettings.shadows = UnityEngine.ShadowQuality.All;
                QualitySettings.shadowCascades = 1;
                QualitySettings.shadowResolution = ShadowResolution.Medium;
                break;
            #endregion

            #region ÉPICO
            case ShadowsQualityType.High:
                QualitySettings.shadows = UnityEngine.ShadowQuality.All;
                QualitySettings.shadowCascades = 2;
                QualitySettings.shadowResolution = ShadowResolution.High;
                break;
                #endregion
        }
    }

    /// <summary>
    /// Ativa ou desativa o pós processamento.
    /// </summary>
    public void UpdatePostProcessing(bool value)
    {
        PostProcessing = value;

        if (togglePostProcessing.gameObject.activeInHierarchy)
            SoundManager.Instance.PlaySFX(0);

        OnPostProcessApplied?.Invoke();

        // While post-processing is off, the sub-effects are locked but their values are kept, so
        // turning it back on restores them.
        toggleAO.interactable = PostProcessing;
        toggleBloom.interactable = PostProcessing;
        toggleMotionBlur.interactable = PostProcessing;

        // Atualizar os Navigation
        Navigation nav1 = togglePostProcessing.navigation;
        nav1.selectOnDown = PostProcessing ? toggleAO.GetComponent<Selectable>() : dropdownVegetation.GetComponent<Selectable>();
        togglePostProcessing.navigation = nav1;

        Navigation nav2 = dropdownVegetation.GetComponent<Button>().navigation;
        nav2.selectOnUp = PostProcessing ? toggleMotionBlur.GetComponent<Selectable>() : togglePostProcessing.GetComponent<Selectable>();
        dropdownVegetation.GetComponent<Button>().navigation = nav2;

        // Dims the three labels to match their locked toggles.
        Color color = PostProcessing ? colorLabelDefault : colorLabelHidden;
        labelAO.color = color;
        labelBloom.color = color;
        labelMotionBlur.color = color;
    }

    /// <summary>
    /// Ativa ou desativa o modo Ambient Occlusion.
    /// </summary>
    public void UpdateAmbientOcclusion(bool value)
    {
        AmbientOcclusion = value;

        if (toggleAO.gameObject.activeInHierarchy)
            SoundManager.Instance.PlaySFX(0);

        OnPostProcessApplied?.Invoke();
    }

    /// <summary>
    /// Ativa ou desativa o modo Bloom.
    /// </summary>
    public void UpdateBloom(bool value)
    {
        Bloom = value;

        if (toggleBloom.gameObject.activeInHierarchy)
            SoundManager.Instance.PlaySFX(0);

        OnPostProcessApplied?.Invoke();
    }

    /// <summary>
    /// Ativa ou desativa o modo Motion Blur.
    /// </summary>
    public void UpdateMotionBlur(bool value)
    {
        MotionBlur = value;

        if (toggleMotionBlur.gameObject.activeInHierarchy)
            SoundManager.Instance.PlaySFX(0);

        OnPostProcessApplied?.Invoke();
    }

    /// <summary>
    /// Ajusta a qualidade da grama e plantas.
    /// </summary>
    public void UpdateVegetationQuality(int value)
    {
        VegetationQuality = value;

        // Nothing is applied in this class; listeners read VegetationQuality when notified.
        OnTerrainApplied?.Invoke();
    }

    /// <summary>
    /// Ativa ou desativa o confinamento do cursor na janela.
    /// </summary>
    public void UpdateConfineCursor(bool value)
    {
        confineCursor = value ? 1 : 0;

        // Confined keeps the cursor inside the game window, and None releases it.
        Cursor.lockState = value ? CursorLockMode.Confined : CursorLockMode.None;

        if (toggleConfineCursor.gameObject.activeInHierarchy)
            SoundManager.Instance.PlaySFX(0);
    }

    /// <summary>
    /// Atualiza a Hue da cor do crosshair.
    /// </summary>
    public void UpdateCrosshairColorH(float value)
    {
        // Each HSV setter stores its component and rebuilds the full color, so all three sliders
        // always describe a single color.
        crosshairColorH = value;
        UpdateCrosshairColor();
    }
    /// <summary>
    /// Atualiza a Saturação da cor do crosshair.
    /// </summary>
    public void UpdateCrosshairColorS(float value)
    {
        crosshairColorS = value;
        UpdateCrosshairColor();
    }
    /// <summary>
    /// Atualiza o Valor da cor do crosshair.
    /// </summary>
    public void UpdateCrosshairColorV(float value)
    {
        crosshairColorV = value;
        UpdateCrosshairColor();
    }
    private void UpdateCrosshairColor()
    {
        // The slider values are used as they are, so the sliders are expected to range from 0 to
        // 1.
        CrosshairColor = Color.HSVToRGB(crosshairColorH, crosshairColorS, crosshairColorV);

        // Ajustar os gradientes de Saturação e Valor
        gradientCrosshairColorS.m_color1 = Color.HSVToRGB(crosshairColorH, 0f, crosshairColorV);
        gradientCrosshairColorS.m_color2 = Color.HSVToRGB(crosshairColorH, 1f, crosshairColorV);
        gradientCrosshairColorV.m_color1 = Color.HSVToRGB(crosshairColorH, crosshairColorS, 0f);
        gradientCrosshairColorV.m_color2 = Color.HSVToRGB(crosshairColorH, crosshairColorS, 1f);
        // Marks the bars' meshes dirty so that the new gradient colors are drawn.
        graphicGradientS.SetVerticesDirty();
        graphicGradientV.SetVerticesDirty();

        // The preview reads the new color back through this class.
        crosshairPreview.RefreshCrosshairLook();
    }

    /// <summary>
    /// Atualiza o tamanho do crosshair.
    /// </summary>
    public void UpdateCrosshairSize(float value)
    {
        CrosshairSize = value;

        // The preview reads the new size back through this class.
        crosshairPreview.RefreshCrosshairLook();
    }

    /// <summary>
    /// Ativar ou desativar o Auto Aim.
    /// </summary>
    public void UpdateAutoAim(bool value)
    {
        AutoAim = value;

        if (toggleAutoAim.gameObject.activeInHierarchy)
            SoundManager.Instance.PlaySFX(0);
    }

    // TRANSFORMAR TEXTOS
    private void AtualizarStrings()
    {
        // Index 0 is the text for off, and 1 to 3 are the three quality level names.
        string[] qualidade = new string[]
        {
            Idioma.Instance.GetText("MENU_OPCOES_OFF"),
            Idioma.Instance.GetText("GRAPHICS_QUALITY_0"),
            Idioma.Instance.GetText("GRAPHICS_QUALITY_1"),
            Idioma.Instance.GetText("GRAPHICS_QUALITY_2")
        };

        // The graphics, texture and vegetation dropdowns take level i at option i. The shadow
        // dropdown is shifted by one because its option 0 is off; for example, i = 0 writes
        // GRAPHICS_QUALITY_0 into shadow option 1.
        for (int i = 0; i < 3; i++)
        {
            dropdownGraficos.options[i].text = qualidade[i + 1];
            dropdownTexture.options[i].text = qualidade[i + 1];
            dropdownVegetation.options[i].text = qualidade[i + 1];

            dropdownShadow.options[i + 1].text = qualidade[i + 1];
        }

        // Only option 0 of the anti-aliasing dropdown is translated; its other options keep their
        // existing text.
        dropdownAntiAliasing.options[0].text = qualidade[0];
        dropdownShadow.options[0].text = qualidade[0];

        // Updates the visible caption, which would otherwise show the text from before the
        // language change.
        dropdownGraficos.RefreshShownValue();
        dropdownTexture.RefreshShownValue();
        dropdownShadow.RefreshShownValue();
        dropdownAntiAliasing.RefreshShownValue();
        dropdownVegetation.RefreshShownValue();
    }

    private void OnDestroy()
    {
        // Removes the handler from the static event so that a later language change cannot call
        // into this destroyed object.
        Idioma.OnIdiomaAlterado -= AtualizarStrings;
    }
}
