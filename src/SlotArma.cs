using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Weapon slot with an icon image and a frame that switches between the default and active sprites.
/// </summary>
public class SlotArma : MonoBehaviour
{

    public Image iconeArma;
    public Image moldura;
    public Sprite molduraPadrao, molduraAtiva;

    public Sprite Icone { get { return iconeArma.sprite; } }

    public void SetAtivo(bool ativo)
    {
        moldura.sprite = ativo ? molduraAtiva : molduraPadrao;
    }

    // Coloca um icone no slot e o ativa. Se o valor for nulo, desativa o slot/icone.
    public void SetIcone(Sprite icone)
    {
        // A null icon also hides the icon object instead of showing an empty image.
        if (icone != null)
        {
            iconeArma.sprite = icone;
            iconeArma.gameObject.SetActive(true);
        }
        else
        {
            iconeArma.sprite = null;
            iconeArma.gameObject.SetActive(false);
        }
    }
}
