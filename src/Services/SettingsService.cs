/*
 * Picks the storage form from the value's runtime type on Set but from T on Get, so a key must be
 * read as the type it was written as; a missing key gives the default passed in.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Services
{
    /// <summary>
    /// Settings over PlayerPrefs: int, float, bool and string through SettingsManager, DateTime as
    /// ticks, other convertible values as invariant text, any other type as JSON.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        public void Set<T>(string key, T value)
        {
            // Boxing lets the is checks see the runtime type; int, float, bool and DateTime are
            // also IConvertible, so they must come first.
            object v = value;
            if (v is int)
                SettingsManager.Set(key, (int)v);
            else if (v is float)
                SettingsManager.Set(key, (float)v);
            else if (v is bool)
                SettingsManager.Set(key, (bool)v);
            else if (v is DateTime)
                SettingsManager.Set(key, ((DateTime)v).Ticks.ToString(CultureInfo.InvariantCulture));
            else if (v is IConvertible || v == null)
                SettingsManager.Set(key, Convert.ToString(v, CultureInfo.InvariantCulture));
            else
                SettingsManager.Set(key, JsonUtility.ToJson(v));
        }

        public T Get<T>(string key)
        {
            // A missing key reads as default(T): 0, false or null.
            return Get(key, default(T));
        }

        public T Get<T>(string key, T defaultValue)
        {
            if (!HasKey(key))
                return defaultValue;

            var type = typeof(T);
            object v;
            if (type == typeof(int))
                v = SettingsManager.Get(key, 0);
            else if (type == typeof(float))
                v = SettingsManager.Get(key, 0f);
            else if (type == typeof(bool))
                v = SettingsManager.Get(key, false);
            else
            {
                var text = SettingsManager.Get(key, string.Empty);
                // Text that is not a tick count makes long.Parse throw; only a missing key falls
                // back to the default.
                if (type == typeof(DateTime))
                    v = new DateTime(long.Parse(text, CultureInfo.InvariantCulture));
                else if (typeof(IConvertible).IsAssignableFrom(type))
                    v = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                else
                    v = JsonUtility.FromJson(text, type);
            }
            return (T)v;
        }

        public bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public void Clear()
        {
            // Deletes every PlayerPrefs key, not only those written here, and Save writes the
            // change to disk at once.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
    }
}
