/*
 * Stores, per event ID, the date an event was dismissed in PlayerPrefs as yyyyMMdd. CheckTodayView
 * returns true unless the stored string equals today's local date, so a dismissal lasts until the
 * local date changes.
 */
using System;

public class Util
{
    public static bool CheckTodayView(string eventID)
    {
        bool isoneday = true;

        string checkDay = UnityEngine.PlayerPrefs.GetString(eventID);
        string today = DateTime.Now.ToString("yyyyMMdd");

        if (checkDay.Equals(today))
        {
            isoneday = false;
        }

        return isoneday;
    }

    public static void StopTodayView(string eventID)
    {
        string today = DateTime.Now.ToString("yyyyMMdd");

        UnityEngine.PlayerPrefs.SetString(eventID, today);
    }

    public static string GetPackageName()
    {
        return "com.cymeto.tearless";
    }
}
