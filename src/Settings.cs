/*
 * Holds the sound and music switches in static fields, reading them from PlayerPrefsX once through
 * InitializeSettings and writing each change back and saving it immediately.
 */
using UnityEngine;

public static class Settings
{
	private static bool _isMusicOn;
	private static bool _initialized;
	private static bool _isSoundsOn = false;

	public static void InitializeSettings()
	{
		// Both switches default to on when nothing is stored; until this runs, the getters return
		// false.
		Settings._isSoundsOn = PlayerPrefsX.GetBool("IsSoundsOn", true);
		Settings._isMusicOn = PlayerPrefsX.GetBool("IsMusicOn", true);
		Settings._initialized = true;
	}

	public static bool IsInitialized
	{
		get
		{
			return Settings._initialized;
		}
	}

	public static bool IsSoundsOn
	{
		get
		{
			return Settings._isSoundsOn;
		}
		set
		{
			Settings._isSoundsOn = value;
			PlayerPrefsX.SetBool("IsSoundsOn", Settings._isSoundsOn);
			PlayerPrefs.Save();
		}
	}

	public static bool IsMusicOn
	{
		get
		{
			return Settings._isMusicOn;
		}
		set
		{
			Settings._isMusicOn = value;
			PlayerPrefsX.SetBool("IsMusicOn", Settings._isMusicOn);
			PlayerPrefs.Save();
		}
	}
}
