/*
 * Spins the object around its Y axis, either on its own at velocidade degrees per second or, after
 * the object is clicked, by horizontal mouse movement. Enabling the component restores the
 * rotation recorded in Awake and resets the mode to the rotacaoAutomatica setting.
 */
using UnityEngine;

public class RotacaoView : MonoBehaviour
{
    public float velocidade = 200.0f;
    public bool rotacaoAutomatica = true;
    [Tooltip("Multiplicador da velocidade quando rotacionado pelo mouse")]
    public float multiplicador = 1.0f;
    /// <summary>
    /// Holds the current mode: true spins on its own and false follows the mouse; OnMouseDown sets
    /// it to false until the next OnEnable.
    /// </summary>
    private bool rotacionarAux;

    private Quaternion rotacaoInicial;

    private void Awake()
    {
        rotacaoInicial = transform.rotation;
    }

    private void Start()
    {
        rotacionarAux = rotacaoAutomatica;
    }

    void Update()
    {
        if(rotacionarAux)
        {
            float rotacaoVelocidadeX = -velocidade *  Time.deltaTime;
            transform.Rotate(new Vector3(0.0f, rotacaoVelocidadeX, 0.0f));
        } else
        {
            float mouseX = -Input.GetAxis("Mouse X") * velocidade * multiplicador * Time.deltaTime;
            transform.Rotate(new Vector3(0.0f, mouseX, 0.0f ));
        }
    }

    public void ResetRotation()
    {
        transform.rotation = rotacaoInicial;
    }

    void OnMouseDown()
    {
        rotacionarAux = false;
    }

    void OnEnable()
    {
        ResetRotation();
        rotacionarAux = rotacaoAutomatica;
    }
}
