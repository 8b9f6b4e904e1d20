using System;

/// <summary>
/// Interface for game information about current levels points score gemes and so on
/// </summary>
public interface IGameInfoServices : IService
{
    //current points level
    int Score { get; set; }
    //Gems/Stars
    int Gems { get; set; }

    //Additional time for timer
    int AdditionalTime { get; set; }

    //Hints for current level
    int Hints { get; set; }

    //Is double time from shop
    bool IsDoubleTime { get; }

    //Double time left
    TimeSpan DoubleTimeLeft { get; }

    /// <summary>
    /// Add double time for timer
    /// </summary>
    /// <param name="timeStamp">Timestamp to check</param>
    void AddDoubleTime(TimeSpan timeStamp);
}
