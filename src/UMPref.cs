/*
 * Stores user-made level data in PlayerPrefs: a level count, the current and last-played IDs, and
 * saved and draft JSON per level. The per-level keys are a prefix, an underscore and the level ID.
 * Every setter calls PlayerPrefs.Save right away. Reading a missing key gives the PlayerPrefs
 * defaults: 0 for the integers and an empty string for content.
 */
using System;
using UnityEngine;

public static class UMPref
{
    private static string nLevelKey = "numlevel";
    private static string currentLevel = "UMCL";

    private static string contentKey = "UMC";
	private static string preContentKey = "PUMCP";

    private static string lastPlayLevelKey = "LPL";

    public static void setCurrentLevelID(int ID)
    {
        PlayerPrefs.SetInt(currentLevel, ID);
        PlayerPrefs.Save();
    }

    public static int getCurrentLevelID()
    {
        return PlayerPrefs.GetInt(currentLevel, 0);
    }

    public static int numberOfLevel()
    {
        return PlayerPrefs.GetInt(nLevelKey, 0);
    }

    static void setNumberOfLevel(int number)
    {
        PlayerPrefs.SetInt(nLevelKey, number);
        PlayerPrefs.Save();
    }

    public static String loadLevelContent( int levelID)
    {
		return PlayerPrefs.GetString(contentKey + "_" + levelID);
	}

	public static String loadLevelPreContent( int levelID)
	{
		return PlayerPrefs.GetString (preContentKey + "_" + levelID);
	}

	public static void saveLevel( int levelID, String content)
    {
		PlayerPrefs.SetString( contentKey + "_" + levelID, content );
        PlayerPrefs.Save();
        // Grows the count to cover the saved ID but never shrinks it: with 2 levels, saving ID 4
        // sets 5, and saving ID 0 afterwards leaves 5.
        setNumberOfLevel( Mathf.Max( numberOfLevel(), levelID+1));
    }

	public static void savePreLevel( int levelID, String preContent)
	{
		PlayerPrefs.SetString( preContentKey + "_" + levelID, preContent );
		PlayerPrefs.Save();
	}

    public static int getLastPlayLevel()
    {
        return PlayerPrefs.GetInt(lastPlayLevelKey, 0);
    }

    public static void setLastPlayLevel(int levelID)
    {
        PlayerPrefs.SetInt(lastPlayLevelKey, levelID);
        PlayerPrefs.Save();
    }
}
