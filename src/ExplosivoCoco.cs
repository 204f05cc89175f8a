/*
 * An explosion that, after the base damage, dirties the local player's screen when that player is
 * caught in the blast. The overlay is a FadeImage, found by the VisaoSuja tag in Awake.
 */
using Photon.Pun;
using UnityEngine;
using static Utils;

public class ExplosivoCoco : Explosivo
{
    [Header("Explosivo Coco")]
    public float duracaoImagemSuja;
    private FadeImage imagemSuja;

    protected override void Awake()
    {
        base.Awake();
        imagemSuja = GameObject.FindGameObjectWithTag("VisaoSuja").GetComponent<FadeImage>();
    }

    protected override void AplicarEfeito(Collider[] colisores)
    {
        base.AplicarEfeito(colisores);
        foreach (Collider c in colisores)
        {
            // Only the local player's own screen is dirtied; a remote player caught leaves it clean.
            if (c.CompareTag("Player") && c.GetComponentInParent<PhotonView>().IsMine)
            {
                SujarTela();
                // Stopping at the first match plays the sound, the fade and the achievement check
                // only once per explosion.
                return;
            }
        }
    }

    private void SujarTela()
    {
        SoundManager.Instance.PlaySFX(31, 0.9f, 1f, 0.1f);
        imagemSuja.ToggleAndFade(duracaoImagemSuja);
        AchievementsManager.Instance.CheckDirty();
    }
}
