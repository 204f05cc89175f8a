/*
 * Formats the ammo counter with rich-text tags. The current ammo is full size and the reserve is
 * drawn at fontSize minus 11, both red when both are zero: with fontSize 30, 12 and 48 give
 * "12<size=19> / 48</size>". The one-value overload turns only zero red.
 */
using UnityEngine;
using UnityEngine.UI;

public class Municao : MonoBehaviour
{
    private Text texto;

    void Awake()
    {
        texto = GetComponentInChildren<Text>();
    }

    public void AtualizarMunicao(int municaoAtual, int municaoRestante)
    {
        if(municaoAtual == 0 && municaoRestante == 0)
        {
            texto.text = "<color=#F41B44FF>" + municaoAtual + "<size=" + (texto.fontSize - 11) + "> / " + municaoRestante + "</size></color>";
        }
        else
        {
            texto.text = municaoAtual + "<size=" + (texto.fontSize - 11) + "> / " + municaoRestante + "</size>";
        }
    }

    public void AtualizarMunicao(int municaoAtual)
    {
        if( municaoAtual == 0)
        {
            texto.text = "<color=#F41B44FF>" + municaoAtual + "</color>";
        }
        else
        {
            texto.text = "" + municaoAtual;
        }
    }

    public void MunicaoInfinita()
    {
        texto.text = "- / -";
    }

    public void MunicaoMana()
    {
        texto.text = "<size=" + (texto.fontSize - 11) + ">Mana</size>";
    }
}
