using UnityEngine;

/// <summary>
/// Time actions type
/// </summary>
public enum TimeTriggerAction
{
    NONE = 0,

    //When timer update
    ON_TIMER_UPDATE,

    // When time duration is completed
    ON_COMPLETED
}

//Time trigger types
public enum TimeTriggerType
{
    /// <summary>
    /// NONE is 0 in both enums here, so an unassigned field reads as NONE.
    /// </summary>
    NONE = 0,
    ENERGY,
    UNLIMITED_ENERGY
}
