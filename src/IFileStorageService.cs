using System.Linq;
using UnityEngine;

/// <summary>
/// Interface for saving and load information from phone
/// </summary>
public interface IFileStorageService : IService
{
    /// <summary>
    /// Argument order differs: content comes first here, while the generic Save takes the path
    /// first.
    /// </summary>
    void Save(string fileContent, string filepath);
    string Load(string filepath);

    void Save<T>(string filepath, T fileContent);

    T LoadFromResource<T>(string filepath);
    T Load<T>(string filepath);
}
