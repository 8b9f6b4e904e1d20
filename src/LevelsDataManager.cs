/*
 * Converts LevelData to and from JSON and moves it between three stores. These are a text file
 * under the project's data folder, a Resources asset, and a versioned key-value service from
 * ServiceLocator that keeps each level under "L" plus its number. UpdateLevelsFromServer copies
 * the latest server version of every level into the local files.
 */
using System;
using System.IO;
using UnityEngine;

public class LevelsDataManager : MonoBehaviour
{
    /// <summary>
    /// Filled with the level number after Application.dataPath; level 7 becomes the data path plus
    /// "/RubesLab/Resources/Levels/L7.txt".
    /// </summary>
    private static string _filePath = "/RubesLab/Resources/Levels/L{0}.txt";

    public static void SaveLevelData(LevelData levelData, int levelNumber)
    {
        var levelDataJson = JsonUtility.ToJson(levelData);
        var fileName = string.Format(Application.dataPath + _filePath, levelNumber);
        File.WriteAllText(fileName, levelDataJson);
    }

    public static LevelData LoadFromResources(int levelNumber)
    {
        // The Resources path has no extension and is relative to a Resources folder, for example
        // "Levels/L7". The asset is read as a TextAsset.
        var path = string.Format("Levels/L{0}", levelNumber);
        var file = Resources.Load(path) as TextAsset;
        var levelData = JsonUtility.FromJson<LevelData>(file.text);
        return levelData;
    }

    public static LevelData LoadFromFile(int levelNumber)
    {
        var fileName = string.Format(Application.dataPath + _filePath, levelNumber);
        var levelDataJson = File.ReadAllText(fileName);
        var levelData = JsonUtility.FromJson<LevelData>(levelDataJson);
        return levelData;
    }

    /// <summary>
    /// Loads the latest version. The callback also gets the level number, so a caller that sends
    /// many requests can tell the replies apart.
    /// </summary>
    public static void LoadFromServer(int levelNumber, Action<LevelData, int, long, long> callback)
    {
        var platformService = ServiceLocator.Get<IPlatformService>();
        platformService.LoadValue("L" + levelNumber, (data) =>
        {
            var levelData = JsonUtility.FromJson<LevelData>(data.value);
            callback.Invoke(levelData, levelNumber, data.version, data.maxVersion);
        });
    }

    /// <summary>
    /// Loads the requested version. The callback gets the version returned and the highest version
    /// available.
    /// </summary>
    public static void LoadFromServer(int levelNumber, long version, Action<LevelData, long, long> callback)
    {
        var platformService = ServiceLocator.Get<IPlatformService>();
        platformService.LoadValue("L" + levelNumber, version, (data) =>
        {
            var levelData = JsonUtility.FromJson<LevelData>(data.value);
            callback.Invoke(levelData, data.version, data.maxVersion);
        });
    }

    public static void SaveLevelDataToServer(LevelData levelData, int levelNumber, Action<ApplicationDataDto> callback)
    {
        var platformService = ServiceLocator.Get<IPlatformService>();
        platformService.SaveValue("L" + levelNumber, JsonUtility.ToJson(levelData), callback);
    }

    public static void UpdateLevelsFromServer()
    {
        // Covers levels 0 through 40. Replies may arrive in any order, and each is written to the
        // file of the level number it reports.
        for (int levelNumber = 0; levelNumber < 41; levelNumber++)
        {
            LoadFromServer(levelNumber, (levelData, loadedLevel, version, maxVersion) =>
            {
                Debug.Log("Update Level" + loadedLevel);
                SaveLevelData(levelData, loadedLevel);
            });
        }
    }
}
