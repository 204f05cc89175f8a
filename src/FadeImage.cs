/*
 * Shows the sibling Image at full opacity, waits a delay, then fades it to transparent. Calling
 * ToggleAndFade again restarts the whole sequence.
 */
using System.Collections.Generic;

using System.Collections;

using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class FadeImage : MonoBehaviour
{
    private Image image;
    private Coroutine cFadeOut = null;

    void Awake()
    {
        image = GetComponent<Image>();
    }

    public void ToggleAndFade(float duracao)
    {
        // Stopping the running fade keeps two coroutines from writing alpha at once, and the new
        // run snaps the image back to opaque.
        if (cFadeOut != null)
        {
            StopCoroutine(cFadeOut);
        }
        cFadeOut = StartCoroutine(FadeOut(duracao));
    }

    IEnumerator FadeOut(float delay)
    {
        Color corImage = image.color;
        corImage.a = 1;
        image.color = corImage;

        yield return new WaitForSeconds(delay);
        float tempo = 0;
        while (tempo <= 1)
        {
            corImage.a = Mathf.Lerp(1, 0, tempo);
            image.color = corImage;

            // Advancing by twice deltaTime makes the fade last about half a second, for example
            // roughly 30 frames at 60 fps.
            tempo += 2 * Time.deltaTime;
            yield return null;
        }

        // The loop can exit with the last written alpha slightly above zero, so alpha is set to
        // exactly zero here.
        corImage.a = 0;
        image.color = corImage;
    }
}
