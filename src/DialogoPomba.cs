/*
 * Blinks a speech bubble on a timer. ToggleMostrar runs after delayInicial seconds and then every
 * delayRepeticao seconds, each time either popping the bubble in from zero scale along curvaPopIn
 * or shrinking it to zero and deactivating it when that tween ends.
 */
using UnityEngine;
using DG.Tweening;

public class DialogoPomba : MonoBehaviour
{
    public GameObject balaoDialogo;

    [Tooltip("Segundos a esperar ate primeira repeticao")]
    public float delayInicial;
    [Tooltip("Segundos a esperar ate proxima repeticao")]
    public float delayRepeticao;

    public AnimationCurve curvaPopIn;

    private Vector3 scaleDesabilitado = Vector3.zero;
    private bool mostrar;

    void Start()
    {
        // Starts as the opposite of the bubble's current state, so the first toggle always changes
        // what is shown.
        mostrar = !balaoDialogo.activeSelf;
        InvokeRepeating("ToggleMostrar", delayInicial, delayRepeticao);
    }

    void ToggleMostrar()
    {
        if(mostrar)
        {
            balaoDialogo.transform.localScale = scaleDesabilitado;
            balaoDialogo.SetActive(true);

            balaoDialogo.transform.DOScale(1f, 0.2f).SetEase(curvaPopIn);
        }
        else
        {
            balaoDialogo.transform.DOScale(0f, 0.2f).OnComplete(() =>
            {
                // Quando finaliza animacao de Pop Out desativar balao
                balaoDialogo.SetActive(false);
            });
        }

        mostrar = !mostrar;
    }
}
