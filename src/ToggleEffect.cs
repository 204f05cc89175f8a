/*
 * Listens to the sibling Toggle, and plays sound clip clipIdClick at the set pitch only when the
 * value turns on; turning it off is silent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleEffect : MonoBehaviour
{
    public int clipIdClick = 0;
    public float pitch = 1;
    private void Awake()
    {
        this.GetComponent<Toggle>().onValueChanged.AddListener((value) => OnClick(value));
    }
    public void OnClick(bool value)
    {
        if (value)
        {
            SoundManager.Instance.PlaySFX(clipIdClick, 0.8f, pitch: pitch);
        }            
    }

}
