using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shows and hides its panel with a tween: a pop by scale, or a slide of the anchored position.
/// The float of each call is the target: the scale for PopIn, the anchored x or y for the slides;
/// without one a slide goes to the position the panel had in the scene. Showing activates the
/// object first; hiding deactivates it when the tween ends. Tweens ignore the time scale, so they
/// also run in the pause menu.
/// </summary>
public class UIBeautify : MonoBehaviour
{
    public float effectDuration = 0.25f;

    private RectTransform rect;
    private Vector2 posicaoInicial;
    private Tween tween;

    private RectTransform Painel
    {
        get { Iniciar(); return rect; }
    }

    private Vector2 PosicaoInicial
    {
        get { Iniciar(); return posicaoInicial; }
    }

    // Read on first use, as the panel may start inactive and so not have run Awake yet.
    private void Iniciar()
    {
        if (rect != null) return;
        rect = GetComponent<RectTransform>();
        posicaoInicial = rect.anchoredPosition;
    }

    public void PopIn(float scale)
    {
        if (!gameObject.activeSelf) transform.localScale = Vector3.zero;
        Mostrar(transform.DOScale(scale, effectDuration).SetEase(Ease.OutBack));
    }

    public void PopOut()
    {
        Esconder(transform.DOScale(0f, effectDuration).SetEase(Ease.InBack));
    }

    public void SlideInX() { SlideInX(PosicaoInicial.x); }

    public void SlideInX(float x)
    {
        Mostrar(Painel.DOAnchorPosX(x, effectDuration).SetEase(Ease.OutSine));
    }

    public void SlideOutX() { SlideOutX(PosicaoInicial.x); }

    public void SlideOutX(float x)
    {
        Esconder(Painel.DOAnchorPosX(x, effectDuration).SetEase(Ease.InSine));
    }

    public void SlideBounceInY() { SlideBounceInY(PosicaoInicial.y); }

    public void SlideBounceInY(float y)
    {
        Mostrar(Painel.DOAnchorPosY(y, effectDuration).SetEase(Ease.OutBounce));
    }

    public void SlideOutY(float y)
    {
        Esconder(Painel.DOAnchorPosY(y, effectDuration).SetEase(Ease.InSine));
    }

    private void Mostrar(Tween novo)
    {
        gameObject.SetActive(true);
        Trocar(novo);
    }

    private void Esconder(Tween novo)
    {
        Trocar(novo);
        novo.OnComplete(() => gameObject.SetActive(false));
    }

    // A new effect replaces the running one, so a hide still in progress cannot deactivate the
    // panel after it was shown again.
    private void Trocar(Tween novo)
    {
        if (tween != null) tween.Kill();
        tween = novo.SetUpdate(true);
    }
}
