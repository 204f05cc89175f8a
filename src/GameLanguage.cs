/// <summary>
/// Languages of the game. The values are stored in PlayerPrefs and equal the options dropdown
/// index, so the order must not change.
/// </summary>
public enum GameLanguage
{
    English,
    Portuguese,
    ChineseSimplified,
    ChineseTraditional,
    Russian,
    Japanese,
    Spanish,
    French,
    Dutch,
    Hungarian
}
