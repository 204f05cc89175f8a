/*
 * Rune data record with price, type, character permissions and a Referencia key. Referencia builds
 * both the sprite path and the localized name and description keys.
 */
using UnityEngine;

[System.Serializable]
public class Runa {
    // Values of Tipo: PESSOAL ("fortificada") is sold once and kept; EFEITO_GLOBAL ("frágil")
    // stacks and is used up in a match.
    public enum TipoRuna { PESSOAL = 0, EFEITO_GLOBAL = 1 }

    public int ID { get; set; }
    public int Preco { get; set; }
    public int Tipo { get; set; }
    public bool EfeitoAcumulavel { get; set; }
    public int[] Permissoes { get; set; }
    public string Referencia { get; set; }
    public Sprite Sprite { get; set; }

    /// <summary>
    /// ID -1 marks the empty rune; RunaDatabase.FindById answers that id with null.
    /// </summary>
    public Runa () {
        ID = -1;
        Sprite = null;
    }

    public Runa (int id, int preco, int tipo, bool efeitoAcumulavel, int[] permissoes, string referencia) {
        ID = id;
        Preco = preco;
        Tipo = tipo;
        EfeitoAcumulavel = efeitoAcumulavel;
        Permissoes = permissoes;
        Referencia = referencia;
    }

    /// <summary>
    /// Copies the values, but Permissoes stays the same array. Sprite is not copied, so each copy
    /// starts without one and loads it on first GetSprite.
    /// </summary>
    public Runa (Runa runa) {
        ID = runa.ID;
        Preco = runa.Preco;
        Tipo = runa.Tipo;
        EfeitoAcumulavel = runa.EfeitoAcumulavel;
        Permissoes = runa.Permissoes;
        Referencia = runa.Referencia;
    }

    void InstanciarSprite () {
        // Path is Sprites/Runas/ plus Referencia. A missing asset leaves Sprite null, so the next
        // call tries the load again.
        Sprite = Resources.Load<Sprite> ("Sprites/Runas/" + Referencia);
    }

    public Sprite GetSprite () {
        if (Sprite == null) {
            InstanciarSprite ();
        }
        return Sprite;
    }

    public bool Permitido (int idPersonagem) {
        // A first entry of -1 allows every character, whatever the rest of the array holds.
        if (Permissoes[0] == -1)
        {
            return true;
        }
        for (int i = 0; i < Permissoes.Length; i++) {
            if (Permissoes[i] == idPersonagem) {
                return true;
            }
        }

        return false;
    }

    public string GetNome ()
    {
        return Idioma.Instance.GetText(Referencia + "_NOME");
    }

    public string GetDescricao ()
    {
        return Idioma.Instance.GetText(Referencia + "_DESC");
    }
}
