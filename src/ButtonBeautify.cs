using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Arrow button of a picker. A click plays clipIdClick and the punch effect; input that presses it
/// from outside plays the sound itself and calls DoClickEffect for the effect alone.
/// </summary>
public class ButtonBeautify : MonoBehaviour
{
    public int clipIdClick = 0;
    public float punchScale = 1.2f;
    public float punchDuration = 0.1f;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.Instance.PlaySFX(clipIdClick, 0.8f);
            DoClickEffect();
        });
    }

    /// <summary>
    /// Grows the button briefly and brings it back to scale 1.
    /// </summary>
    public void DoClickEffect()
    {
        DOTween.Sequence()
            .Append(transform.DOScale(punchScale, punchDuration / 2f))
            .Append(transform.DOScale(1f, punchDuration / 2f))
            .SetUpdate(true);
    }
}
