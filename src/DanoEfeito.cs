using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen damage feedback on the object tagged DanoImagem: its Image flashes on each hit, and
/// an overlay stays on while a local player's life is critical.
/// </summary>
public class DanoEfeito : MonoBehaviour
{
    public float alphaDano = 0.5f;
    public float duracaoDano = 0.4f;

    [Tooltip("Overlay exibido enquanto a vida está crítica")]
    public GameObject vidaCritica;
    [Tooltip("Fração da vida máxima abaixo da qual a vida é crítica")]
    public float limiteVidaCritica = 0.25f;

    private Tween flash;

    public void AplicarEfeitoDano()
    {
        Image imagem = GetComponent<Image>();
        Color cor = imagem.color;
        cor.a = alphaDano;
        imagem.color = cor;

        if (flash != null) flash.Kill();
        flash = imagem.DOFade(0f, duracaoDano);
    }

    /// <summary>
    /// Checks every player of this client, a downed one losing life too; one is enough. At 0 life
    /// (dead) the overlay goes.
    /// </summary>
    public void AtualizarVidaCritica()
    {
        bool critica = false;
        foreach (VidaJogador vida in FindObjectsOfType<VidaJogador>())
        {
            if (vida.photonView.IsMine && vida.vidaAtual > 0 && vida.vidaAtual <= vida.vidaMaxima * limiteVidaCritica)
                critica = true;
        }
        vidaCritica.SetActive(critica);
    }
}
