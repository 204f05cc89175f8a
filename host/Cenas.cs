// The scene builders: they create the objects and fields the game's code looks up and reads, as the scene files would.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static Host.Montagem;

namespace Host {
    public static partial class Cenas {
        public static readonly string[] Mapas = { "Cenario01", "Cenario02", "Cenario03", "Cenario04" };
        public static readonly string[] Personagens = { "Jim", "Liz", "Ron", "Picoo" };

        static InputActionAsset acoes;

        /// <summary>
        /// Drops the cached asset whenever EngineHost.WorldReset fires, so the next world gets a
        /// new asset rather than the previous world's.
        /// </summary>
        static Cenas() { EngineHost.WorldReset += () => acoes = null; }

        // The game's input actions asset: the "Menu" map of the UI and the "Player" map of a match.
        public static InputActionAsset Acoes() {
            // One asset per world: InputUI and PlayerControllerManager are both given this same
            // instance.
            if (acoes != null) return acoes;
            acoes = new InputActionAsset { name = "Controles" };
            // Scheme, map and action names are the strings the game looks them up by, so renaming
            // one breaks that lookup.
            acoes.AddControlScheme("Keyboard&Mouse", "Keyboard", "Mouse");
            acoes.AddControlScheme("Gamepad", "Gamepad");
            InputActionMap menu = acoes.AddActionMap("Menu");
            foreach (string a in new[] { "Navigate", "Submit", "Cancel", "Click", "NextTab", "PreviousTab" }) menu.AddAction(a);
            InputActionMap jogador = acoes.AddActionMap("Player");
            foreach (string a in new[] { "Movement", "Look", "Dash", "SwitchFirstWeapon", "SwitchSecondWeapon", "SwitchThirdWeapon",
                "SwitchWeapon", "SwitchNextWeapon", "Attack", "Ultimate", "Buy", "Pause" }) jogador.AddAction(a);
            return acoes;
        }

        // The persistent managers every scene holds (each keeps the first copy and destroys later ones).
        static void Gerenciadores() {
            MenuOpcoes(Add<Opcoes>("Opcoes"));
            Add<Idioma>("Idioma");
            Add<SaveManager>("SaveManager");
            Add<SoundManager>("SoundManager");
            Definir(Add<InputUI>("InputUI"), "inputActionAsset", Acoes());
            var pcm = Add<PlayerControllerManager>("PlayerControllerManager");
            Definir(pcm, "actions", Acoes());
            Definir(pcm, "joinAction", new InputActionProperty(new InputAction("Join")));
            Add<AchievementsManager>("AchievementsManager");
            Add<SkinDatabase>("SkinDatabase");
            // All four Steam components share one object. SteamAchievements and SteamLeaderboards
            // destroy the whole object when an instance already exists, which takes the other
            // components with it.
            Obj("Steam", null, typeof(SteamManager), typeof(SteamLeaderboards), typeof(SteamAchievements), typeof(SteamLobby));
        }
    

        // The options menu, in every scene: its widgets under the canvas, each wired to its Update handler; the back
        // button beside it.
        static void MenuOpcoes(Opcoes o) {
            o.canvas = Ui("MenuOpcoes", o.transform, typeof(UIBeautify)).GetComponent<UIBeautify>();
            o.buttonBack = Ui("OpcoesVoltar", o.transform, typeof(UIBeautify)).GetComponent<UIBeautify>();
            Rotulo(o.buttonBack.gameObject, "MENU_VOLTAR");
            o.backLock = Ui("VoltarBloqueado", o.transform);
            o.colorLabelHidden = new Color(0.5f, 0.5f, 0.5f, 1f);
            Transform c = o.canvas.transform;
            o.volumeSlider = Faixa(c, "Volume", o.UpdateVolume, 0, 1, true);
            o.musicaSlider = Faixa(c, "Musica", o.UpdateMusica, -80, 0, true);
            o.sfxSlider = Faixa(c, "SFX", o.UpdateSFX, -80, 0, true);
            // Enum.GetNames lists the names in order of their values, so a picker index matches
            // the member at that position.
            o.dropdownIdioma = Opcoes(c, "Idioma", o.UpdateIdioma, Enum.GetNames(typeof(GameLanguage)));
            // No options are added here: the resolution picker starts empty.
            o.dropdownResolucao = Opcoes(c, "Resolucao", o.UpdateResolucao);
            o.toggleFullscreen = Chave(c, "TelaCheia", o.UpdateFullscreen);
            o.dropdownGraficos = Opcoes(c, "Graficos", o.UpdateGraficos, "0", "1", "2");
            o.dropdownTexture = Opcoes(c, "Texturas", o.UpdateTextureQuality, "0", "1", "2");
            o.dropdownAntiAliasing = Opcoes(c, "AntiAliasing", o.UpdateAntiAliasing, "Off", "2x", "4x", "8x");
            o.dropdownAntiAliasingMode = Opcoes(c, "AntiAliasingModo", o.UpdateAntiAliasingMode, "FXAA", "SMAA", "TAA");
            o.dropdownShadow = Opcoes(c, "Sombras", o.UpdateShadowQuality, "Off", "1", "2", "3");
            o.togglePostProcessing = Chave(c, "PosProcessamento", o.UpdatePostProcessing);
            o.toggleAO = Chave(c, "AO", o.UpdateAmbientOcclusion);
            o.labelAO = Add<Text>("RotuloAO", c);
            o.toggleBloom = Chave(c, "Bloom", o.UpdateBloom);
            o.labelBloom = Add<Text>("RotuloBloom", c);
            o.toggleMotionBlur = Chave(c, "MotionBlur", o.UpdateMotionBlur);
            o.labelMotionBlur = Add<Text>("RotuloMotionBlur", c);
            o.dropdownVegetation = Opcoes(c, "Vegetacao", o.UpdateVegetationQuality, "0", "1", "2");
            o.toggleScreenShake = Chave(c, "Tremor", o.UpdateScreenShake);
            o.toggleConfineCursor = Chave(c, "ConfinarCursor", o.UpdateConfineCursor);
            o.sliderCrosshairColorH = Faixa(c, "MiraH", o.UpdateCrosshairColorH, 0, 1, false);
            o.sliderCrosshairColorS = Faixa(c, "MiraS", o.UpdateCrosshairColorS, 0, 1, false);
            o.gradientCrosshairColorS = Add<UIGradient>("GradienteMiraS", c);
            o.sliderCrosshairColorV = Faixa(c, "MiraV", o.UpdateCrosshairColorV, 0, 1, false);
            o.gradientCrosshairColorV = Add<UIGradient>("GradienteMiraV", c);
            o.crosshairPreview = Add<Crosshair>("MiraPreview", c);
            o.sliderCrosshairSize = Faixa(c, "MiraTamanho", o.UpdateCrosshairSize, 0.5f, 2, false);
            o.toggleAutoAim = Chave(c, "MiraAuto", o.UpdateAutoAim);
            Preencher(o);
            // Both start hidden, so the menu is closed when a scene opens.
            o.canvas.gameObject.SetActive(false);
            o.buttonBack.gameObject.SetActive(false);
        }

        // A picker with its value label and arrows (IdiomaProximo, IdiomaAnterior...).
        static UIHorizontalDropdown Opcoes(Transform pai, string nome, UnityAction<int> acao, params string[] opcoes) {
            var d = Add<UIHorizontalDropdown>(nome, pai);
            d.label = Add<Text>("Valor", d.transform);
            d.buttonNext = Add<ButtonBeautify>(nome + "Proximo", d.transform);
            d.buttonPrevious = Add<ButtonBeautify>(nome + "Anterior", d.transform);
            d.options.AddRange(opcoes.Select(t => new Dropdown.OptionData(t)));
            d.OnValueChanged.AddListener(acao);
            return d;
        }

        static Slider Faixa(Transform pai, string nome, UnityAction<float> acao, float min, float max, bool porcentagem) {
            var s = Add<Slider>(nome, pai);
            s.minValue = min;
            s.maxValue = max;
            // The listener goes on after the range because setting the range can clamp the value
            // and raise onValueChanged. MiraTamanho's 0.5–2 range lifts the starting 0 to 0.5,
            // which would otherwise call UpdateCrosshairSize while building.
            s.onValueChanged.AddListener(acao);
            // Only the percentage sliders get the UISliderPercentage component and its Porcentagem
            // text child.
            if (porcentagem) s.gameObject.AddComponent<UISliderPercentage>().textPercentage = Add<Text>("Porcentagem", s.transform);
            return s;
        }

        static Toggle Chave(Transform pai, string nome, UnityAction<bool> acao) {
            var t = Add<Toggle>(nome, pai);
            t.gameObject.AddComponent<ToggleEffect>();
            // On, as a new toggle in Unity: Opcoes' load turns off those saved off, with their handlers.
            t.isOn = true;
            // Added after isOn is set, so turning the toggle on here never reaches the handler.
            t.onValueChanged.AddListener(acao);
            return t;
        }
    }
}
