using System;

/// <summary>
/// Interface for work with lifes
/// </summary>
public interface ILifeService : IService
{
    Action<int> TakeEnergyAction { get; set; }
    Action<int> AddEnergyAction { get; set; }
    /// <summary>
    /// Set by callers to react when unlimited energy ends; EnableUnlimitedEnergy starts it for a
    /// given duration.
    /// </summary>
    Action OnDisableUnlimitedEnergy { get; set; }

    /// <summary>
    /// FillMaxEnergy and EnergyIsFull use this cap. TakeEnergyAction and AddEnergyAction take an
    /// int count, and each is separately settable.
    /// </summary>
    int MaxEnergyCount { get; set; }
    bool IsUnlimitedEnergy { get; set; }

    /// <summary>
    /// Take concrete quantity of lifes
    /// </summary>
    void TakeEnergy(int count);

    /// <summary>
    /// Return current life count
    /// </summary>
    int GetCurrentEnergy();

    /// <summary>
    /// Set current energy to value
    /// </summary>
    void SetCurrentEnergy(int count);

    /// <summary>
    /// Add concrete quantity of lifes
    /// </summary>
    /// <param name="count">Count of lifes need to add</param>
    void AddEnergy(int count);

    /// <summary>
    /// Fulfill all lifes
    /// </summary>
    void FillMaxEnergy();

    /// <summary>
    /// Returns if energy = max
    /// </summary>
    bool EnergyIsFull();

    /// <summary>
    /// Enable unltimited energy
    /// </summary>
    /// <param name="timeOfUnlimitedEnergy">How many unlimited</param>
    void EnableUnlimitedEnergy(TimeSpan timeOfUnlimitedEnergy);

    /// <summary>
    /// Add extra energy
    /// </summary>
    void AddExtraEnergy(int count);

    /// <summary>
    /// Check notifications
    /// </summary>
    void CheckNotifications();

    /// <summary>
    /// Show dialog if energy is full
    /// </summary>
    bool IsFullEnergyWithShowDialog();

    /// <summary>
    /// Delayed add for show "fake" timer
    /// </summary>
    void DelayedAddEnergy(int count);

    /// <summary>
    /// Enable timer if current energy not full
    /// </summary>
    void ProofEnergy();

}
