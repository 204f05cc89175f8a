/*
 * On a Player-tagged entry, enables or disables audioSource according to habilitar.
 */
using UnityEngine;

public class TriggerAudio : MonoBehaviour
{
    public AudioSource audioSource;
    public bool habilitar;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            audioSource.enabled = habilitar;
        }
    }
}
