/// <summary>
/// Shared helpers, imported with using static; none are in use.
/// </summary>
public static class Utils
{
}
