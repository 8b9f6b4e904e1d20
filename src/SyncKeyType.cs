/// <summary>
/// Type of a synchronized value
/// </summary>
public enum SyncKeyType
{
    /// <summary>
    /// Int, Float and String are 0, 1 and 2.
    /// </summary>
    Int = 0,
    Float,
    String
}
