using UnityEngine;

//Caso o player entre no colider que tem o script de morte, os inimigos que entrarem nele morrerão
[RequireComponent (typeof(Collider))]
public class TriggerMorte : MonoBehaviour
{
    /// <summary>
    /// Kills any collider carrying VidaInimigo, whatever its tag.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        VidaInimigo vidaInimigo = other.GetComponent<VidaInimigo>();
        if (vidaInimigo != null)
            vidaInimigo.Morrer(true, Score.NINGUEM);
    }
}
