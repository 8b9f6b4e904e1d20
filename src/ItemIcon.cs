/// <summary>
/// Contains constants with items ID
/// </summary>
public enum ItemIcon
{
    /// <summary>
    /// Values are explicit, so reordering the members keeps each number.
    /// </summary>
    TimeIcon = 0,
    GemIcon = 1,
    TipsIcon = 2,
    LifeIcon = 3
};
