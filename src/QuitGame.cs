/*
 * Exits the running player through Application.Quit when FecharJogo is invoked.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour
{
    public void FecharJogo()
    {
        Application.Quit();
    }
}
