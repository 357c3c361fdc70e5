/*
 * Static persistence layer over PlayerPrefs. Each value has a string key, a getter that supplies a
 * default when the key is absent, and a setter that writes the value. Booleans are stored as the
 * ints 1 or 0, unlocks use one key per name, and dates are stored as sortable strings. No method
 * here calls PlayerPrefs.Save, so when writes reach disk depends on PlayerPrefs itself.
 */
using UnityEngine;
using System;
using System.Globalization;

public static class GameData
{

    public static void SetCash(int cash)
    {
        PlayerPrefs.SetInt("CASH", cash);
    }

    public static int GetCash()
    {
        return PlayerPrefs.GetInt("CASH", 0);
    }

    public static void SetBestDistance(float distance)
    {
        PlayerPrefs.SetFloat("BESTDISTANCE", distance);
    }

    public static float GetBestDistance()
    {
        return PlayerPrefs.GetFloat("BESTDISTANCE", 0f);
    }

    public static void SetBestDistanceToday(float distance)
    {
        PlayerPrefs.SetFloat("BESTDISTANCETODAY", distance);
    }

    public static float GetBestDistanceToday()
    {
        return PlayerPrefs.GetFloat("BESTDISTANCETODAY", 0f);
    }

    public static void SetAdsCooldown(float time)
    {
        // Negative cooldowns are clamped, so -3.5 is stored as 0.
        if (time < 0f)
        {
            time = 0f;
        }
        PlayerPrefs.SetFloat("ADSCOOLDOWN", time);
    }

    public static float GetAdsCooldown()
    {
        // The 60 default applies only if nothing has been written. AdsInit resets the key to 90 at
        // startup, so later reads return 90 or whatever SetAdsCooldown stored.
        return PlayerPrefs.GetFloat("ADSCOOLDOWN", 60f);
    }

    public static void ResetAdsCooldown()
    {
        // Writes a fixed 90 seconds, regardless of the 60 default in GetAdsCooldown.
        PlayerPrefs.SetFloat("ADSCOOLDOWN", 90f);
    }


    public static bool GetSound()
    {
        int value = PlayerPrefs.GetInt("SOUND", 1);
        // Only a stored 1 reads as true, and any other int reads as false. A missing key defaults
        // to 1, so sound starts enabled.
        return value == 1 ? true : false;
    }
    public static void SetSound(bool enabled)
    {
        int value = enabled ? 1 : 0;
        PlayerPrefs.SetInt("SOUND", value);
    }

    public static float GetSoundVolume()
    {
        return PlayerPrefs.GetFloat("SOUND_VOLUME", 0.5f);
    }
    public static void SetSoundVolume(float volume)
    {
        PlayerPrefs.SetFloat("SOUND_VOLUME", volume);
    }


    public static bool GetMusic()
    {
        int value = PlayerPrefs.GetInt("MUSIC", 1);
        return value == 1 ? true : false;
    }
    public static void SetMusic(bool enabled)
    {
        int value = enabled ? 1 : 0;
        PlayerPrefs.SetInt("MUSIC", value);
    }

    public static float GetMusicVolume()
    {
        return PlayerPrefs.GetFloat("MUSIC_VOLUME", 0.5f);
    }
    public static void SetMusicVolume(float volume)
    {
        PlayerPrefs.SetFloat("MUSIC_VOLUME", volume);
    }

    public static bool GetNotifications()
    {
        // Reads and writes must use the exact same key text, or stored settings are lost.
        int value = PlayerPrefs.GetInt("NOTIFICAITONS_ENABLED", 1);
        return value == 1 ? true : false;
    }

    public static void SetNotifications(bool enabled)
    {
        int value = enabled ? 1 : 0;
        PlayerPrefs.SetInt("NOTIFICAITONS_ENABLED", value);
    }


    public static bool GetGameServicesAuthenticate()
    {
        int value = PlayerPrefs.GetInt("GAMESERVICESAUTHENTICATE", 1);
        return value == 1 ? true : false;
    }
    public static void SetGameServicesAuthenticate(bool enabled)
    {
        int value = enabled ? 1 : 0;
        PlayerPrefs.SetInt("GAMESERVICESAUTHENTICATE", value);
    }

    public static string GetCharacterSelected()
    {
        // An empty string means no character has been stored yet.
        return PlayerPrefs.GetString("CHARACTERSELECTED", string.Empty);
    }
    public static void SetCharacterSelected(string characterName)
    {
        PlayerPrefs.SetString("CHARACTERSELECTED", characterName);
    }


    public static DateTime GetFirstTimePlayed()
    {
        // The first call stamps today's date, so every later call returns that stored date, not
        // the current day.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("FIRSTTIMEPLAYED", string.Empty)))
            PlayerPrefs.SetString("FIRSTTIMEPLAYED", DateTime.Today.ToString("s"));
        // Dates are stored in the sortable form, which no culture changes; a date stored before in
        // the current culture's format is still read in it.
        return ParseDate(PlayerPrefs.GetString("FIRSTTIMEPLAYED", DateTime.Today.ToString("s")));
    }
    public static void SetFirstTimePlayed()
    {
        PlayerPrefs.SetString("FIRSTTIMEPLAYED", DateTime.Today.ToString("s"));
    }
    public static DateTime GetLastTimePlayed()
    {
        // With no stored value the default is one year before today, so a first run reads as long
        // since the last play.
        return ParseDate(PlayerPrefs.GetString("LASTTIMEPLAYED", DateTime.Today.AddYears(-1).ToString("s")));
    }
    public static void SetLastTimePlayed()
    {
        // Stores Now, including the time of day, whereas the first-played date uses Today, which
        // is midnight.
        PlayerPrefs.SetString("LASTTIMEPLAYED", DateTime.Now.ToString("s"));
    }
    private static DateTime ParseDate(string date)
    {
        DateTime parsed;
        // Tries the invariant sortable format first and falls back to DateTime.Parse in the
        // current culture. A string that neither accepts makes Parse throw a FormatException.
        return DateTime.TryParseExact(date, "s", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed) ? parsed : DateTime.Parse(date);
    }
    public static int GetNumPlaysToday()
    {
        return PlayerPrefs.GetInt("NUMPLAYSTODAY", 0);
    }
    public static void SetNumPlaysToday(int numPlays)
    {
        PlayerPrefs.SetInt("NUMPLAYSTODAY", numPlays);
    }

    public static void SetControlType(CarControl.ControlType controlType)
    {
        PlayerPrefs.SetInt("CONTROL_TYPE", (int)controlType);
    }
    public static CarControl.ControlType GetControlType()
    {
        // Casts the stored int straight to the enum with no range check; the default 0 maps to
        // whichever member has the value 0.
        return (CarControl.ControlType)PlayerPrefs.GetInt("CONTROL_TYPE", 0);
    }


    public static bool GetLocationUnloked(string locationName)
    {
        // Names are upper-cased with the invariant culture, so "City" and "CITY" share the key
        // LOCATION_CITY. A null name throws.
        int value = PlayerPrefs.GetInt("LOCATION_" + locationName.ToUpperInvariant(), 0);
        return value == 1 ? true : false;
    }
    public static void SetLocationUnloked(string locationName)
    {
        // Through this class an unlock can only be set, never revoked.
        PlayerPrefs.SetInt("LOCATION_" + locationName.ToUpperInvariant(), 1);
    }
    public static bool GetCarUnloked(string carName)
    {
        int value = PlayerPrefs.GetInt("CAR_" + carName.ToUpperInvariant(), 0);
        return value == 1 ? true : false;
    }
    public static void SetCarUnloked(string carName)
    {
        PlayerPrefs.SetInt("CAR_" + carName.ToUpperInvariant(), 1);
    }

    public static bool GetShowRateUsDialog()
    {
        // Defaults to 1, so the dialog stays enabled until it is explicitly turned off.
        int value = PlayerPrefs.GetInt("SHOWRATEUSDIALOG", 1);
        return value == 1 ? true : false;
    }
    public static void SetShowRateUsDialog(bool enabled)
    {
        int value = enabled ? 1 : 0;
        PlayerPrefs.SetInt("SHOWRATEUSDIALOG", value);
    }
}
