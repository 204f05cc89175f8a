using UnityEngine;

//Faz um objeto ficar permantente na cena
public class Permanencia : MonoBehaviour
{
    void Awake()
    {
        // The object survives scene loads and is not destroyed with its scene.
        DontDestroyOnLoad(this.gameObject);
    }
}
