/*
 * Floating text: after each re-enable it eases up by multiplicadorY world units with SmoothDamp,
 * then deactivates itself after tempo seconds.
 */
using UnityEngine;

public class TextoLoot : MonoBehaviour
{
    public float tempo = 0.5f;
    public float multiplicadorY = 1;

    Vector3 destino = Vector3.up;
    Vector3 velocity = Vector3.zero;
    bool primeiroEnable = true;


    void Update()
    {
        transform.position = Vector3.SmoothDamp(transform.position, destino, ref velocity, tempo);
    }

    void DesativarTexto()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // The first enable only clears the flag; the move target and timed deactivation are set
        // from the second enable on.
        if (primeiroEnable)
        {
            primeiroEnable = false;
            return;
        }
        
        destino = Vector3.up * multiplicadorY;
        destino += transform.position;
        velocity = Vector3.zero;

        // tempo serves both as the SmoothDamp smoothing time and as the lifetime before
        // deactivation.
        Invoke("DesativarTexto", tempo);
    }
}
