/// <summary>
/// Groups the RevealType enum, whose three values choose fading, popping or both.
/// </summary>
public static class PlaymakerCustomEnums
{
    public enum RevealType
    {
        FADE,
        POP,
        FADE_AND_POP
    }
}
