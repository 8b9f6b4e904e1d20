using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using DG.Tweening.Plugins.Core.PathCore;

public static class ScenesManager
{
    private const string MainSceneName = "MainScene";
    private const string GameSceneName = "GameScene"; 
    private const string EditorSceneName = "EditorScene"; 
    public static int CurrentLevel;
    public static long CurrentLevelVersion;
    //hashtable so you can add new vars without creating new load methods
    static Hashtable sceneArguments = new Hashtable();

    //The most basic Scene loading method
    public static void LoadScene(string sceneName, Hashtable arguments)
    {
        sceneArguments = arguments;
        Application.LoadLevel(sceneName);
    }

    //GetArguments method for beginning of the Update() function of the scene controller
    public static Hashtable GetSceneArguments()
    {

        return sceneArguments;
    }

    //Get single arguments in the scene controller
    public static T GetSceneArgument<T>(string key)
    {
        if (sceneArguments.ContainsKey(key) && sceneArguments[key] is T)
        {
            return (T)sceneArguments[key];
        }
        return default(T);
    }

    //Load Game with level number
    public static void LoadLevel(int levelNumber)
    {
        CurrentLevel = levelNumber;
        // A version of -1 is what this overload stores when no version is given.
        CurrentLevelVersion = -1;
        // This overload loads the scene asynchronously, while the versioned one loads it
        // synchronously.
        SceneManager.LoadSceneAsync(GameSceneName);
    }

    public static void LoadLevel(int levelNumber, long version)
    {
        CurrentLevel = levelNumber;
        CurrentLevelVersion = version;
        Application.LoadLevel(GameSceneName);
    }

    public static void LoadMainMenu(bool goToLevels)
    {
        Hashtable args = new Hashtable();
        args.Add("goToLevels", goToLevels);
        LoadScene(MainSceneName, args);
    }
}
