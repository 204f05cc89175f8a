/*
 * Wires the attached Button to open the options menu and raise onOpen; onClose fires whenever
 * Opcoes reports the menu closed, whichever button opened it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonOptions : MonoBehaviour
{
    public UnityEvent onOpen;
    public UnityEvent onClose;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OpenOptions);
        Opcoes.OnOptionsClosed += OnOptionsClosed;
    }

    void OpenOptions()
    {
        Opcoes.Instance.ToggleMenuOpcoes(true);

        onOpen?.Invoke();
    }

    void OnOptionsClosed()
    {
        onClose?.Invoke();
    }

    private void OnDestroy()
    {
        Opcoes.OnOptionsClosed -= OnOptionsClosed;
    }
}
