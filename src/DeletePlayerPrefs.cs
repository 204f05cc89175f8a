/*
 * Clears every saved PlayerPrefs key when DeletarPlayerPrefs is invoked.
 */
using UnityEngine;

public class DeletePlayerPrefs : MonoBehaviour
{
    public void DeletarPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
    }
}
