/*
 * Adds a click listener to the sibling Button in Awake, and each click plays sound clip
 * clipIdClick at the configured pitch.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonEffect : MonoBehaviour
{
    public int clipIdClick = 0;
    public float pitch = 1;
    private void Awake()
    {
        this.GetComponent<Button>().onClick.AddListener(() => OnClick());
    }

    public void OnClick()
    {
        SoundManager.Instance.PlaySFX(clipIdClick, 0.8f, pitch: pitch);
    }
}
