/*
 * Wires the attached Button to delete saved progress through SaveManager's shared instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class BotaoExcluirProgresso : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(SaveManager.Instance.ExcluirProgresso);
    }
}
