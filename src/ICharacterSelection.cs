/// <summary>
/// A character picker: the index of the character shown and whether it is unlocked.
/// </summary>
public interface ICharacterSelection
{
    int Personagem { get; }
    bool PersonagemAtualDesbloqueado { get; }
}
