using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Persistent singleton that plays the game's sound effects and music by id from its clip arrays.
/// Id -1, or any id outside the array, plays nothing. Music fades use unscaled time, so they also
/// run while the game is paused.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    [Header("Clips")]
    public AudioClip[] sfxClips;
    public AudioClip[] bgmClips;

    [Header("Mixer")]
    // Groups whose volumes Opcoes sets through the mixer's sfxVolume and musicVolume parameters.
    public AudioMixerGroup grupoSFX;
    public AudioMixerGroup grupoMusica;

    private AudioSource sfxSource;
    private AudioSource musicSource;

    // Current music level before ducking, and the ducking factor of PlaySFXAt.
    private float volumeMusica;
    private float abafamento = 1f;
    private Coroutine fadeAtual;
    private Coroutine abafarAtual;

    private void Awake()
    {
        if (Instance != null)
        {
            // The first manager keeps playing across scene loads; the copy of a reloaded scene goes.
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        sfxSource = gameObject.AddComponent<AudioSource>();
        sfxSource.outputAudioMixerGroup = grupoSFX;
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.outputAudioMixerGroup = grupoMusica;
        musicSource.loop = true;
    }

    public AudioClip GetSFXClip(int id)
    {
        return sfxClips != null && id >= 0 && id < sfxClips.Length ? sfxClips[id] : null;
    }

    /// <summary>
    /// Plays a 2D effect; the pitch varies at random by up to pitchVariacao either way.
    /// </summary>
    public void PlaySFX(int id, float volume = 1f, float pitch = 1f, float pitchVariacao = 0f)
    {
        AudioClip clip = GetSFXClip(id);
        if (clip == null) return;

        sfxSource.pitch = pitch + Random.Range(-pitchVariacao, pitchVariacao);
        sfxSource.PlayOneShot(clip, volume);
    }

    /// <summary>
    /// Plays a 3D effect from a temporary source at posicao. A bgmVolMultiplier below 1 lowers the
    /// music by that factor while the clip plays.
    /// </summary>
    public void PlaySFXAt(int id, Vector3 posicao, float volume = 1f, float pitch = 1f, float pitchVariacao = 0f,
        float distanciaMin = 1f, float distanciaMax = 500f, float bgmVolMultiplier = 1f)
    {
        AudioClip clip = GetSFXClip(id);
        if (clip == null) return;

        GameObject obj = new GameObject("SFX " + clip.name);
        obj.transform.position = posicao;
        AudioSource source = obj.AddComponent<AudioSource>();
        source.outputAudioMixerGroup = grupoSFX;
        source.spatialBlend = 1f;
        source.minDistance = distanciaMin;
        source.maxDistance = distanciaMax;
        source.pitch = pitch + Random.Range(-pitchVariacao, pitchVariacao);
        source.PlayOneShot(clip, volume);

        float duracao = clip.length / Mathf.Max(Mathf.Abs(source.pitch), 0.01f);
        Destroy(obj, duracao + 0.1f);

        if (bgmVolMultiplier < 1f)
        {
            if (abafarAtual != null) StopCoroutine(abafarAtual);
            abafarAtual = StartCoroutine(AbafarMusica(bgmVolMultiplier, duracao));
        }
    }

    public void PlayBGM(int id, float bgmVol = 1f, float fadeTime = 1f)
    {
        if (bgmClips == null || id < 0 || id >= bgmClips.Length) return;
        PlayBGM(bgmClips[id], bgmVol, fadeTime);
    }

    /// <summary>
    /// Fades the current music out and the new clip in, each over half of fadeTime; a fadeTime of
    /// 0 or less switches at once. The same clip keeps playing and only moves to bgmVol.
    /// </summary>
    public void PlayBGM(AudioClip clip, float bgmVol = 1f, float fadeTime = 1f)
    {
        IniciarFade(TrocarMusica(clip, bgmVol, Mathf.Max(fadeTime, 0f) / 2f));
    }

    public void FadeBGM(float volume, float duracao)
    {
        IniciarFade(FadeMusica(volume, duracao));
    }

    private void IniciarFade(IEnumerator rotina)
    {
        if (fadeAtual != null) StopCoroutine(fadeAtual);
        fadeAtual = StartCoroutine(rotina);
    }

    private IEnumerator TrocarMusica(AudioClip clip, float bgmVol, float meioFade)
    {
        if (musicSource.clip != clip)
        {
            if (musicSource.clip != null) yield return FadeMusica(0f, meioFade);
            musicSource.clip = clip;
            musicSource.Play();
        }
        yield return FadeMusica(bgmVol, meioFade);
    }

    private IEnumerator FadeMusica(float alvo, float duracao)
    {
        float inicio = volumeMusica;
        for (float t = 0f; t < duracao; t += Time.unscaledDeltaTime)
        {
            AplicarVolumeMusica(Mathf.Lerp(inicio, alvo, t / duracao));
            yield return null;
        }
        AplicarVolumeMusica(alvo);
    }

    private IEnumerator AbafarMusica(float multiplicador, float duracao)
    {
        abafamento = multiplicador;
        AplicarVolumeMusica(volumeMusica);
        yield return new WaitForSecondsRealtime(duracao);
        abafamento = 1f;
        AplicarVolumeMusica(volumeMusica);
        abafarAtual = null;
    }

    private void AplicarVolumeMusica(float volume)
    {
        volumeMusica = volume;
        musicSource.volume = volumeMusica * abafamento;
    }
}
