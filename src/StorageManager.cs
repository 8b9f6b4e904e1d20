/*
 * Static holder whose constructor creates the level progress and audio settings and loads them on
 * first access; ClearAll deletes every PlayerPrefs key.
 */
using UnityEngine;

public static class StorageManager
{
	public static LevelsInfo Levels;

	public static readonly AudioSettings Audio;

	static StorageManager()
	{
		Levels = new LevelsInfo();
		Audio = new AudioSettings();
		LoadSettings();
	}

	private static void LoadSettings()
	{
		Levels.Load();
		Audio.Load();
	}

	private static void SaveSettings()
	{
		Levels.Save();
		Audio.Save();
	}

	public static void ClearAll()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
}
