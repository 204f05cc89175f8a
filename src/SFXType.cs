/// <summary>
/// Named ids of sfxClips entries. Plain int constants, so they pass straight to the int id of
/// SoundManager.PlaySFXAt.
/// </summary>
public static class SFXType
{
    public const int BugNestSpawn = 95;
    public const int BugNestAppear = 96;
}
