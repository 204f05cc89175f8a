/*
 * Drives the options menu through button clicks and direct widget values, then checks the engine
 * state each change reaches: audio listener and mixer, screen mode, quality settings,
 * post-processing profile, terrain detail, cursor lock and crosshair preview. Persistence is
 * checked by confirming with the back button, resetting the world and reloading the menu, so every
 * value read afterwards must come from stored preferences. A change left unconfirmed must leave no
 * stored key. The third test covers the post-processing master toggle, which disables the volume
 * and greys out the dependent effect toggles, then restores them when turned back on.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class OpcoesTests : TesteJogo {
    [Fact]
    public void OpcoesAplicadasGravadasAoConfirmarELidasNoInicio() {
        CarregarMenu();
        Opcoes o = Opcoes.Instance;
        Clicar("Opcoes");
        Assert.True(o.canvas.gameObject.activeSelf);

        o.volumeSlider.value = 0.5f;
        o.musicaSlider.value = -20;
        o.sfxSlider.value = -10;
        // Each click steps one selector forward or back from its default; shadows, for example, go
        // from the default 2 to 3, as read back after the reload.
        foreach (string b in new[] { "IdiomaProximo", "ResolucaoAnterior", "GraficosProximo", "TexturasAnterior", "AntiAliasingProximo",
            "AntiAliasingModoProximo", "SombrasProximo", "VegetacaoProximo" })
            Clicar(b);
        o.toggleFullscreen.isOn = false;
        o.toggleBloom.isOn = false;
        o.toggleMotionBlur.isOn = false;
        o.toggleScreenShake.isOn = false;
        o.toggleConfineCursor.isOn = false;
        o.sliderCrosshairColorH.value = 0.5f;
        o.sliderCrosshairColorS.value = 1;
        o.sliderCrosshairSize.value = 1.5f;
        o.toggleAutoAim.isOn = true;

        Assert.Equal(0.5f, AudioListener.volume);
        Assert.True(o.masterMixer.GetFloat("musicVolume", out float musica) && musica == -20);
        // The slider's 0.5 is shown as the whole percentage 50.
        Assert.Equal("50", o.volumeSlider.GetComponent<UISliderPercentage>().textPercentage.text);
        Assert.Equal("Jogar", Rotulo("MENU_JOGAR").text);
        Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal((2, 1, ShadowQuality.All, ShadowResolution.High), (QualitySettings.GetQualityLevel(), QualitySettings.masterTextureLimit,
            QualitySettings.shadows, QualitySettings.shadowResolution));
        Assert.Equal(4, QualitySettings.antiAliasing);
        var camada = Camera.main.GetComponent<PostProcessLayer>();
        Assert.Equal(PostProcessLayer.Antialiasing.TemporalAntialiasing, camada.antialiasingMode);
        PostProcessProfile perfil = Camera.main.GetComponent<PostProcessOptions>().volume.profile;
        Assert.True(perfil.TryGetSettings(out Bloom bloom) && perfil.TryGetSettings(out MotionBlur blur) && !bloom.active && !blur.active);
        Assert.Equal(1f, Object.FindObjectOfType<Terrain>().detailObjectDensity);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // Hue 0.5 at full saturation gives cyan, (0, 1, 1), in the preview image.
        Assert.Equal(new Color(0, 1, 1, 1), o.crosshairPreview.GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(new Vector2(60, 60), o.crosshairPreview.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(Color.white, o.gradientCrosshairColorS.m_color1);

        Clicar("OpcoesVoltar");
        Assert.False(o.canvas.gameObject.activeSelf);
        // Reset and reload stand for a new session, so the asserts below pass only if the back
        // click stored the values.
        EngineHost.ResetWorld();
        CarregarMenu();
        o = Opcoes.Instance;
        Assert.Equal((0.5f, -20f, -10f), (o.volumeSlider.value, o.musicaSlider.value, o.sfxSlider.value));
        Assert.Equal((GameLanguage.Portuguese, 1, 2, 1), (o.IdiomaSelecionado, o.dropdownResolucao.Value, o.dropdownGraficos.Value, o.dropdownTexture.Value));
        Assert.Equal((2, 2, 3, 2), (o.AntiAliasingQuality, o.AntiAliasingMode, o.ShadowQuality, o.VegetationQuality));
        Assert.Equal((false, true, false, false, 0, false, true),
            (o.toggleFullscreen.isOn, o.AmbientOcclusion, o.Bloom, o.MotionBlur, o.ScreenShake, o.toggleConfineCursor.isOn, o.AutoAim));
        Assert.Equal((new Color(0, 1, 1, 1), 1.5f), (o.CrosshairColor, o.CrosshairSize));
        Assert.Equal(PostProcessLayer.Antialiasing.TemporalAntialiasing, Camera.main.GetComponent<PostProcessLayer>().antialiasingMode);
    }

    [Fact]
    public void OpcoesNaoConfirmadasNaoSaoGravadas() {
        CarregarMenu();
        Clicar("Opcoes");
        Clicar("SombrasAnterior");
        Assert.Equal(1, Opcoes.Instance.ShadowQuality);

        EngineHost.ResetWorld();
        CarregarMenu();
        // Without the confirming back click, the reloaded menu returns to the default shadow level
        // 2 and no key was written.
        Assert.Equal(2, Opcoes.Instance.ShadowQuality);
        Assert.False(PlayerPrefs.HasKey("opcoesShadow"));
    }

    [Fact]
    public void PosProcessamentoDesligadoDesativaOVolumeEApagaOsEfeitos() {
        CarregarMenu();
        Opcoes o = Opcoes.Instance;
        Clicar("Opcoes");
        Color visivel = o.labelBloom.color;
        o.togglePostProcessing.isOn = false;
        o.toggleAO.isOn = false;

        PostProcessVolume volume = Camera.main.GetComponent<PostProcessOptions>().volume;
        Assert.False(volume.enabled);
        // Ambient occlusion, switched off while the volume is off, is expected to stay active in
        // the profile until post-processing comes back on below.
        volume.profile.TryGetSettings(out AmbientOcclusion ao);
        Assert.True(ao.active);
        Assert.False(o.toggleBloom.interactable);
        Assert.Equal(o.colorLabelHidden, o.labelBloom.color);
        // With the effect toggles made non-interactable, downward navigation from the master
        // toggle skips them and lands on the vegetation dropdown.
        Assert.Equal(o.dropdownVegetation.GetComponent<UnityEngine.UI.Selectable>(), o.togglePostProcessing.navigation.selectOnDown);

        o.togglePostProcessing.isOn = true;
        Assert.True(volume.enabled);
        Assert.False(ao.active);
        Assert.Equal(visivel, o.labelBloom.color);
    }
}
