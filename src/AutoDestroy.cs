using UnityEngine;

//Esse script é utilizado na coração do HudMiniJogador e é responsável por fazer o coração sumir em um tempo definido
public class AutoDestroy : MonoBehaviour
{
    public float delay = 2.0f;

    void Start()
    {
        // The whole object is removed delay seconds after Start.
        Destroy(gameObject, delay);
    }
}
