/*
 * Unlockable map in the coin shop. While locked, every listed renderer uses matBloqueado. Once
 * unlocked, they get the material captured from the first renderer. Save state is read and written
 * through SaveManager's map entries.
 */
using UnityEngine;

public class Mapa : ItemDesbloqueavel {
    [Header("Mapa")]
    public MeshRenderer[] meshRenderers;

    private Material matOriginal;

    public Sprite spritePreview;

    private void Awake ()
    {
        // Only the first renderer's material is kept, so every renderer receives that single
        // material once unlocked.
        matOriginal = meshRenderers[0].material;
    }

    public override void DesbloquearVisual ()
    {
        if (desbloqueado)
        {
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                meshRenderers[i].material = matOriginal;
            }
        }
        else
        {
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                meshRenderers[i].material = matBloqueado;
            }
        }
    }    

    protected override void SalvarDesbloqueavel(string key, bool desbloqueado, bool gravar)
    {
        SaveManager.Instance.SalvarDesbloqueavelMapa(key, desbloqueado, gravar);
    }

    protected override bool GetDesbloqueavel(string key)
    {
        return SaveManager.Instance.GetDesbloqueavelMapa(key);
    }
}
