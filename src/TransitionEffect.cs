/*
 * Fades a CanvasGroup overlay with DOTween. ToggleTransition fades fully in or out and runs a
 * callback at the end. FadeInFadeOut fades in, flips another object's active state at full
 * opacity, then fades out. The overlay deactivates itself after fading out.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class TransitionEffect : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public float transitionDuration = 0.2f;
    /// <summary>
    /// Each half of FadeInFadeOut uses this fixed 0.2 s, 0.4 s in total, separate from
    /// transitionDuration.
    /// </summary>
    float fadeInOutDuration = 0.2f;

    public void ToggleTransition(bool activate, UnityAction callback)
    {
        float value;
        if (activate)
        {
            value = 1;
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }
                
        }
        else
        {
            value = 0;
        }

        // Raycast blocking changes before the fade starts, so clicks are blocked at once on
        // fade-in and let through at once on fade-out.
        canvasGroup.blocksRaycasts = activate;

        // SetUpdate(true) uses unscaled time. On fade-out, the callback runs before this object is
        // deactivated.
        canvasGroup.DOFade(value, transitionDuration).SetUpdate(true).OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
            if (!activate)
            {
                this.gameObject.SetActive(false);

            }
        });
    }

    public void FadeInFadeOut(GameObject toggleGo)
    {
        canvasGroup.blocksRaycasts = true;

        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
        Sequence sequence = DOTween.Sequence();
        sequence.Append(canvasGroup.DOFade(1, fadeInOutDuration).OnComplete(() =>
        {
            // This runs at full opacity, so toggleGo switches while the overlay is opaque.
            toggleGo.SetActive(!toggleGo.activeSelf);
        }));
        sequence.Append(canvasGroup.DOFade(0, fadeInOutDuration));
        sequence.AppendCallback(() =>
        {
            canvasGroup.blocksRaycasts = false;
            this.gameObject.SetActive(false);
        });
        sequence.Play();
    }
}
