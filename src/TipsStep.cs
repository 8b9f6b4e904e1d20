/// <summary>
/// Tutorial steps, by the number ITipsService keeps each one under.
/// </summary>
public static class TipsStep
{
    public const int StartLevel = 1;
    public const int UsedHint = 2;
}
