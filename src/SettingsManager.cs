/*
 * Typed wrapper over PlayerPrefs for int, string, bool and float: Set picks the matching setter by
 * T and saves at once, Get returns the default for an absent key and otherwise converts the stored
 * value back with Convert.ChangeType.
 */
using System;
using UnityEngine;

public class SettingsManager
{
	public static T ConvertValue<T, U>(U value) where U : IConvertible
	{
		return (T)Convert.ChangeType(value, typeof(T));
	}

	public static void Set<T>(string key, T value) where T : IConvertible
	{
		if (typeof(T) == typeof(int))
		{
			PlayerPrefs.SetInt(key, ConvertValue<int, T>(value));
		}
		else if (typeof(T) == typeof(string))
		{
			PlayerPrefs.SetString(key, ConvertValue<string, T>(value));
		}
		else if (typeof(T) == typeof(bool))
		{
			// Bools are stored as ints, true as 1 and false as 0; Get turns any non-zero int back
			// into true.
			PlayerPrefs.SetInt(key, ConvertValue<int, T>(value));
		}
		else if (typeof(T) == typeof(float))
		{
			PlayerPrefs.SetFloat(key, ConvertValue<float, T>(value));
		}
		// Other types write nothing but still save, and Get then returns default(T) for an
		// existing key.
		PlayerPrefs.Save();
	}

	public static T Get<T>(string key, T defaultValue) where T : IConvertible
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return defaultValue;
		}
		if (typeof(T) == typeof(int))
		{
			return ConvertValue<T, int>(PlayerPrefs.GetInt(key));
		}
		if (typeof(T) == typeof(string))
		{
			return ConvertValue<T, string>(PlayerPrefs.GetString(key));
		}
		if (typeof(T) == typeof(bool))
		{
			return ConvertValue<T, int>(PlayerPrefs.GetInt(key));
		}
		if (typeof(T) == typeof(float))
		{
			return ConvertValue<T, float>(PlayerPrefs.GetFloat(key));
		}
		return default(T);
	}

	public static bool IsFBConnected
	{
		get
		{
			return Get("IsFBConnected", false);
		}
		set
		{
			Set("IsFBConnected", value);
		}
	}
}
