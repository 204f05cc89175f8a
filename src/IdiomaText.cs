/*
 * Shows the translation of KEY in the sibling Text, filling it at Start and again on every
 * OnIdiomaAlterado; it does nothing until Idioma reports ready.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Text))]
public class IdiomaText : MonoBehaviour
{
    public string KEY;

    // Start is called before the first frame update
    void Start()
    {
        Idioma.OnIdiomaAlterado += AtualizarTexto;
        AtualizarTexto();
    }

    public void AtualizarTexto()
    {
        if (Idioma.Instance.isReady == false)
        {
            return;
        }

        GetComponent<Text>().text = Idioma.Instance.GetText(KEY);
    }
    private void OnDestroy()
    {
        Idioma.OnIdiomaAlterado -= AtualizarTexto;
    }

}
