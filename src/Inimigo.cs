using UnityEngine;

/// <summary>
/// Classe responsavel por manter o inimigo e a probabilidade
/// de este aparecer no mapa em determinada round 
/// </summary>
public class Inimigo : MonoBehaviour
{
    /// <summary>
    /// Holds an enemy prefab, its pool size and how its spawn chance grows from its start round.
    /// </summary>
    public int poolSize = 20;
    public GameObject prefab;
    public float probabilidadeBase;
    public float probabilidadeMaxima;
    public int round;

    //A probabilidade de aparecer este inimigo no mapa no round atual
    private float probabilidadeAtual = 0;
    //Se chegou ao maximo de spawns para este inimigo
    private bool atingiuMaximo;

    public float Probabilidade => probabilidadeAtual;

    //Faz o calculo da probabilidade com base no round atual
    public float CalcularProbabilidade(int roundAtual)
    {
        // Once the maximum is reached the value is frozen and the round is no longer used.
        if (atingiuMaximo) return probabilidadeAtual;

        if (roundAtual >= round)
        {
            // With n rounds after the start: 0.00005n³+0.05n²+0.5n+base. Example: n=10 adds
            // 0.05+5+5=10.05.
            float probCalculada = 0.00005f * Mathf.Pow((roundAtual - round), 3) +
            0.05f * Mathf.Pow((roundAtual - round), 2) + 0.5f * (roundAtual - round) + probabilidadeBase;

            if (probCalculada <= probabilidadeMaxima) probabilidadeAtual = probCalculada;
            else
            {
                atingiuMaximo = true;
                probabilidadeAtual = probabilidadeMaxima;
            }
        }
        else probabilidadeAtual = 0;

        return probabilidadeAtual;
    }
}
