/*
 * Extends TimeSpan with a localized countdown label that uses the largest unit present: days, then
 * hours, then minutes and seconds.
 */
using SmartLocalization;
using System;
using UnityEngine;

public static class DateTimeEx
{
    /// <summary>
    /// Calculating time string
    /// </summary>    
    public static string ToTimeLeft(this TimeSpan time)
    {
        var labelText = string.Empty;

        // Only component fields are read, so 1 day 23 hours gives "1 day", and 5 min 7 s gives
        // "05:07".
        if (time.Days == 1)
        {
            labelText = string.Format("1 {0}", LanguageManager.Instance.GetTextValue("day"));
        }
        else if (time.Days > 1)
        {
            labelText = string.Format("{0} {1}", time.Days, LanguageManager.Instance.GetTextValue("days"));
        }
        else if (time.Hours > 1)
        {
            labelText = string.Format("{0} {1}", time.Hours, LanguageManager.Instance.GetTextValue("hours"));
        }
        else if (time.Hours == 1)
        {
            labelText = string.Format("1 {0}", LanguageManager.Instance.GetTextValue("hour"));
        }
        else
        {
            // Hours are zero here, so the label covers under an hour, and D2 pads each part to two
            // digits.
            labelText = string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
        }
        return labelText;
    }
}
