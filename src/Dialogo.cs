/*
 * Serializable data pairing a name with an array of sentences, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class Dialogo 
{
    public string nome;
    public Sentenca[] sentencas;
}
