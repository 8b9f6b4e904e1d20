using System.Linq;

/// <summary>
/// Interface for work with app settings
/// </summary>
public interface ISettingsService : IService
{
    /// <summary>
    /// Save value in persistent data
    /// </summary>
    void Set<T>(string key, T value);

    /// <summary>
    /// Retrieve data from persistent data
    /// </summary>
    T Get<T>(string key);

    /// <summary>
    /// Retrieve data from persistent data
    /// </summary>
    T Get<T>(string key, T defaultValue);

    /// <summary>
    /// Has key in our persistent data
    /// </summary>
    bool HasKey(string key);

    /// <summary>
    /// Clear all data
    /// </summary>
    void Clear();
}
