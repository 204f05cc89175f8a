/*
 * Serializable data for one sentence: text in a 2–10 line Inspector box, plus duration and pause.
 */
using UnityEngine;

[System.Serializable]
public class Sentenca
{
    [TextArea(2, 10)] public string texto;
    public float duracao;
    public float pausa;
}
