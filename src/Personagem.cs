/*
 * Unlockable character in the coin shop. It keeps each renderer's own original material and shows
 * matBloqueado while locked. On unlock it restores the originals and tells lojaRunas to unlock
 * this character's runes. Save state goes through SaveManager's character entries.
 */
using UnityEngine;

public class Personagem : ItemDesbloqueavel {

    public Renderer[] renderers;

    private Material[] matOriginais;

    public int idPersonagem;

    public LojaRunas lojaRunas;

    private void Awake ()
    {
        // Indices line up with renderers, so DesbloquearVisual restores each renderer's own
        // material.
        matOriginais = new Material[renderers.Length];
        for (int i = 0; i < matOriginais.Length; i++)
        {
            matOriginais[i] = renderers[i].material;
        }
    }

    private void Start ()
    {
        // Runs after the enable step has loaded the saved state, so a saved unlock is shown, and
        // its runes are unlocked, at start.
        DesbloquearVisual ();
    }

    public override void DesbloquearVisual ()
    {
        if (desbloqueado)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material = matOriginais[i];
            }

            if (desbloqueado)
            {
                lojaRunas.DesbloquearRunasPersonagem(idPersonagem);
            }
        }
        else
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material = matBloqueado;
            }
        }
    }

    protected override void SalvarDesbloqueavel(string key, bool desbloqueado, bool gravar)
    {
        SaveManager.Instance.SalvarDesbloqueavelPersonagem(key, desbloqueado, gravar);
    }

    protected override bool GetDesbloqueavel(string key)
    {
        return SaveManager.Instance.GetDesbloqueavelPersonagem(key);
    }
}
