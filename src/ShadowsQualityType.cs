/// <summary>
/// Levels of Opcoes.ShadowQuality. Level 0 turns real shadows off and shows the blob shadows.
/// Int constants, so they compare with the int option directly.
/// </summary>
public static class ShadowsQualityType
{
    public const int Blob = 0;
    public const int Low = 1;
    public const int Medium = 2;
    public const int High = 3;
}
