/*
 * Applies the crosshair color and size from Opcoes to this image at start, and again whenever
 * Opcoes.OnOptionsClosed fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class Crosshair : MonoBehaviour
{
    const float defaultWidth = 40;

    private void Start ()
    {
        Opcoes.OnOptionsClosed += RefreshCrosshairLook;
        RefreshCrosshairLook();
    }

    public void RefreshCrosshairLook ()
    {
        GetComponent<Image> ().color = Opcoes.Instance.CrosshairColor;
        // CrosshairSize multiplies the 40-unit base, so 1.5 gives a 60 by 60 square.
        float newSize = defaultWidth * Opcoes.Instance.CrosshairSize;
        GetComponent<RectTransform>().sizeDelta = new Vector2(newSize, newSize);
    }

    private void OnDestroy ()
    {
        Opcoes.OnOptionsClosed -= RefreshCrosshairLook;
    }
}
