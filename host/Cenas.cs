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

        static Cenas() { EngineHost.WorldReset += () => acoes = null; }

        // The game's input actions asset: the "Menu" map of the UI and the "Player" map of a match.
        public static InputActionAsset Acoes() {
            if (acoes != null) return acoes;
            acoes = new InputActionAsset { name = "Controles" };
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
            MenuOpcoes(Preencher(Add<Opcoes>("Opcoes")));
            Add<Idioma>("Idioma");
            Add<SaveManager>("SaveManager");
            Add<SoundManager>("SoundManager");
            Definir(Add<InputUI>("InputUI"), "inputActionAsset", Acoes());
            var pcm = Add<PlayerControllerManager>("PlayerControllerManager");
            Definir(pcm, "actions", Acoes());
            Definir(pcm, "joinAction", new InputActionProperty(new InputAction("Join")));
            Add<AchievementsManager>("AchievementsManager");
            Add<SkinDatabase>("SkinDatabase");
            Obj("Steam", null, typeof(SteamManager), typeof(SteamLeaderboards), typeof(SteamAchievements), typeof(SteamLobby));
        }
    

        // The options menu: the pickers' entries and every widget wired to its Update handler.
        static void MenuOpcoes(Opcoes o) {
            Opcoes(o.dropdownIdioma, o.UpdateIdioma, Enum.GetNames(typeof(GameLanguage)));
            Opcoes(o.dropdownResolucao, o.UpdateResolucao);
            Opcoes(o.dropdownGraficos, o.UpdateGraficos, "0", "1", "2");
            Opcoes(o.dropdownTexture, o.UpdateTextureQuality, "0", "1", "2");
            Opcoes(o.dropdownVegetation, o.UpdateVegetationQuality, "0", "1", "2");
            Opcoes(o.dropdownShadow, o.UpdateShadowQuality, "Off", "1", "2", "3");
            Opcoes(o.dropdownAntiAliasing, o.UpdateAntiAliasing, "Off", "2x", "4x", "8x");
            Opcoes(o.dropdownAntiAliasingMode, o.UpdateAntiAliasingMode, "FXAA", "SMAA", "TAA");
            Faixa(o.volumeSlider, o.UpdateVolume, 0, 1);
            Faixa(o.musicaSlider, o.UpdateMusica, -80, 0);
            Faixa(o.sfxSlider, o.UpdateSFX, -80, 0);
            Faixa(o.sliderCrosshairColorH, o.UpdateCrosshairColorH, 0, 1);
            Faixa(o.sliderCrosshairColorS, o.UpdateCrosshairColorS, 0, 1);
            Faixa(o.sliderCrosshairColorV, o.UpdateCrosshairColorV, 0, 1);
            Faixa(o.sliderCrosshairSize, o.UpdateCrosshairSize, 0.5f, 2);
            o.toggleFullscreen.onValueChanged.AddListener(o.UpdateFullscreen);
            o.togglePostProcessing.onValueChanged.AddListener(o.UpdatePostProcessing);
            o.toggleAO.onValueChanged.AddListener(o.UpdateAmbientOcclusion);
            o.toggleBloom.onValueChanged.AddListener(o.UpdateBloom);
            o.toggleMotionBlur.onValueChanged.AddListener(o.UpdateMotionBlur);
            o.toggleScreenShake.onValueChanged.AddListener(o.UpdateScreenShake);
            o.toggleConfineCursor.onValueChanged.AddListener(o.UpdateConfineCursor);
            o.toggleAutoAim.onValueChanged.AddListener(o.UpdateAutoAim);
            o.canvas.gameObject.SetActive(false);
        }

        static void Opcoes(UIHorizontalDropdown d, UnityAction<int> acao, params string[] opcoes) {
            d.options.AddRange(opcoes.Select(t => new Dropdown.OptionData(t)));
            d.OnValueChanged.AddListener(acao);
        }

        static void Faixa(Slider s, UnityAction<float> acao, float min, float max) {
            s.minValue = min;
            s.maxValue = max;
            s.onValueChanged.AddListener(acao);
        }
    }
}
