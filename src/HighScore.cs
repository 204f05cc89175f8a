/// <summary>
/// Plain record of one score entry: character, round, map and points; Round is -1 unless set.
/// </summary>
public class HighScore
{
    public int Personagem { get; set; }
    public int Round { get; set; } = -1;
    public int Mapa { get; set; }
    public int Pontuacao { get; set; }

    public HighScore() { }
    public HighScore(int personagem, int round, int mapa, int pontuacao)
    {
        Personagem = personagem;
        Round = round;
        Mapa = mapa;
        Pontuacao = pontuacao;
    }
}
