/*
 * Drives a world-space name label with health and mana bars that turns to face the main camera
 * every frame unless the game is paused. The bar objects are taken as the parents of the fill
 * images. The show methods reload those references when they are null, so they also work if called
 * before Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class JogadorHUD : MonoBehaviour
{
    public Text nomeText;
    public GameObject barras;
    public Image vidaImage;
    public Image manaImage;
    public Color defaultColor;

    private GameObject barraVida;
    private GameObject barraMana;

    Camera mainCamera;

    private void Awake()
    {
        SetReferencias();
    }
    void SetReferencias()
    {
        mainCamera = Camera.main;
        barraVida = vidaImage.transform.parent.gameObject;
        barraMana = manaImage.transform.parent.gameObject;
    }
    void Update()
    {
        if (GameManager.JogoPausado) { return; }
        // Camera.main is read again whenever the cached camera is gone, for example after a scene
        // swaps cameras.
        if (mainCamera == null) { mainCamera = Camera.main; }
        this.transform.LookAt(mainCamera.transform);
    }
    public void SetNome(string nome) { nomeText.text = nome; }
    public void AtualizarBarraVida(float vidaAtual, int vidaMaxima)
    {
        // Fill is a plain ratio: 30 health out of 120 gives 0.25.
        vidaImage.fillAmount = vidaAtual / vidaMaxima;
    }
    public void ExibirBarraVida(bool exibir)
    {
        if (barraVida == null) { SetReferencias(); }
        barraVida.SetActive(exibir);
    }
    public void ExibirBarraVida(bool exibir, float vidaAtual, int vidaMaxima)
    {
        ExibirBarraVida(exibir, vidaAtual, vidaMaxima, defaultColor);
    }
    /// <summary>
    /// Shows the bar first, then sets its color, then its fill.
    /// </summary>
    public void ExibirBarraVida(bool exibir, float vidaAtual, int vidaMaxima, Color cor)
    {
        ExibirBarraVida(exibir);
        SetCorBarraVida(cor);
        AtualizarBarraVida(vidaAtual, vidaMaxima);
    }
    public void SetCorBarraVida(Color cor) { vidaImage.color = cor; }
    public void ExibirBarraMana(bool exibir)
    {
        if (barraMana == null) { SetReferencias(); }
        barraMana.SetActive(exibir);
    }
    public void ExibirBarraMana(bool exibir, float manaAtual, int manaMaxima)
    {
        ExibirBarraMana(exibir);
        AtualizarBarraMana(manaAtual, manaMaxima);
    }
    public void AtualizarBarraMana(float manaAtual, int manaMaxima)
    {
        manaImage.fillAmount = manaAtual / manaMaxima;
    }
    public void ExibirBarras(bool exibir)
    {
        barras.SetActive(exibir);
    }
}
