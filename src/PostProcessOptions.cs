/*
 * Applies the Opcoes post-processing choices to the PostProcessLayer on this object and to the
 * assigned PostProcessVolume. It does so once in Start and again each time Opcoes raises
 * OnPostProcessApplied.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PostProcessOptions : MonoBehaviour
{
    public PostProcessVolume volume;
    private PostProcessLayer processLayer;

    void Awake()
    {
        processLayer = GetComponent<PostProcessLayer>();
    }
    void Start()
    {
        Opcoes.OnPostProcessApplied += SetQuality;
        SetQuality();
    }

    void SetQuality()
    {
        // Quality 0 turns anti-aliasing off whatever the mode. Otherwise mode 0 selects FXAA, 2
        // selects TAA, and 1 or any other value selects SMAA.
        if (Opcoes.Instance.AntiAliasingQuality == 0)
            processLayer.antialiasingMode = PostProcessLayer.Antialiasing.None;
        else
        {
            switch (Opcoes.Instance.AntiAliasingMode)
            {
                case 0:
                    processLayer.antialiasingMode = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
                    break;
                case 1:
                default:
                    processLayer.antialiasingMode = PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing;
                    break;
                case 2:
                    processLayer.antialiasingMode = PostProcessLayer.Antialiasing.TemporalAntialiasing;
                    break;
            }
        }

        volume.enabled = Opcoes.Instance.PostProcessing;

        // With post-processing off the whole volume is disabled, so the effect flags are left as
        // they are.
        if (!Opcoes.Instance.PostProcessing)
            return;

        if (volume.profile.TryGetSettings(out AmbientOcclusion ao))
            ao.active = Opcoes.Instance.AmbientOcclusion;

        if (volume.profile.TryGetSettings(out Bloom bloom))
            bloom.active = Opcoes.Instance.Bloom;

        if (volume.profile.TryGetSettings(out MotionBlur motionBlur))
            motionBlur.active = Opcoes.Instance.MotionBlur;
    }

    private void OnDestroy()
    {
        // Removes the handler from the static event so that Opcoes never calls into this destroyed
        // object.
        Opcoes.OnPostProcessApplied -= SetQuality;
    }
}
