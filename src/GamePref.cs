/*
 * Keeps the player's progress in PlayerPrefs under short key prefixes joined to ids, such as the
 * stars of map 1, level 4 under "S1.4" and its hint under "H1.4". A level's star value is -1 when
 * never set, -2 when bought, and otherwise the stars earned, read capped at 3. Every setter except
 * setMapPreOpen saves at once.
 */
using UnityEngine;

public static class GamePref {
    private static int maximumStar = 3;
    private static string coinKey = "Coin", starKey = "S", soundKey = "M",
                   dailyRewardKey = "RW",
                    mapPlayingKey = "P",
                    hintKey = "H",
                    mapKey = "Map", firstCoin = "firstCoin",
                    objKey = "obj";
    public static void loadOrAddFirstTimeCoin(int numberOfCoin)
    {
        // The flag is set before adding because addCoin calls getCoin, which calls back here; a
        // fresh save thus gets 150 coins once.
        if (!PlayerPrefs.HasKey(firstCoin))
        {
            PlayerPrefs.SetInt(firstCoin, 1);
            addCoin(numberOfCoin);
        }
    }

    public static void addCoin(int number)
    {
        // Never below zero: 100 plus -500 stores 0.
        PlayerPrefs.SetInt(coinKey, Mathf.Max(0, (getCoin() + number)));
        PlayerPrefs.Save();
    }

    public static int getCoin()
    {
        loadOrAddFirstTimeCoin(150);
        return PlayerPrefs.GetInt(coinKey, 0);
    }

    public static void addStar(int mapID, int levelID, int number)
    {
        string keyAll = starKey, keyByLevel = starKey + mapID + "." + levelID;
        // A -1 or -2 level counts as 0, so 3 stars on a bought level store 3 and add 3 to the
        // total under "S".
        int star = Mathf.Max(0, getStarPerLevel(mapID, levelID));
        int starAll = getStarAll();
        int newStar = star + number;
        int newAll = starAll + number;
        PlayerPrefs.SetInt(keyAll, newAll);
        PlayerPrefs.SetInt(keyByLevel, newStar);
        PlayerPrefs.Save();
    }

    public static int getStarAll()
    {
        return PlayerPrefs.GetInt(starKey, 0);
    }

    public static int getStarPerLevel(int mapID, int levelID)
    {
        return Mathf.Min(PlayerPrefs.GetInt(starKey + mapID + "." + levelID, -1), maximumStar);
    }

    public static void preopenLevel(int mapID, int levelID)
    {
        string keyByLevel = starKey + mapID + "." + levelID;
        PlayerPrefs.SetInt(keyByLevel, -2);
        PlayerPrefs.Save();
    }

    public static void setHintOpened(int mapID, int levelID)
    {
        string keyByLevel = hintKey + mapID + "." + levelID;
        PlayerPrefs.SetInt(keyByLevel, 1);
        PlayerPrefs.Save();
    }

    public static bool isHintOpened(int mapID, int levelID)
    {
        string keyByLevel = hintKey + mapID + "." + levelID;
        return PlayerPrefs.GetInt(keyByLevel, 0) == 1;
    }

    public static bool isSoundEnable()
    {
        // Off is stored as 2, and any value but 1 reads as off; reading also applies the volume.
        bool enable = PlayerPrefs.GetInt(soundKey, 1)==1;
        AudioListener.volume = enable ? 1 : 0;
        return enable;
    }

    public static void setSoundEnable(bool enable)
    {
        PlayerPrefs.SetInt(soundKey, enable ? 1 : 2);
        PlayerPrefs.Save();
        AudioListener.volume = enable ? 1 : 0;
    }

    public static void setPlayingMap(int mapID)
    {
        string key = mapPlayingKey + "_map";
        PlayerPrefs.SetInt(key, mapID);
        PlayerPrefs.Save();
    }

    public static int getPlayingMap()
    {
        string key = mapPlayingKey + "_map";
        return PlayerPrefs.GetInt(key, 0);
    }

    public static void setMapPlayingLevel(int mapID, int levelID)
    {
        // Per-map key such as "P1_" for map 1, separate from the "P_map" key of getPlayingMap.
        string key = mapPlayingKey + mapID + "_";
        PlayerPrefs.SetInt(key, levelID);
        PlayerPrefs.Save();
    }

    public static int getMapPlayingLevel(int mapID)
    {
        string key = mapPlayingKey + mapID + "_";
        return PlayerPrefs.GetInt(key, 0);
    }

    public static int todayRewardCount()
    {
        // One key per local calendar day, so the first call of each day claims the reward.
        string cur = System.DateTime.Now.ToString("dd/MM/yyyy");
        string countKey = dailyRewardKey + "Count";
        string key = dailyRewardKey + cur;

        bool all = PlayerPrefs.GetInt(key, 0) == 1;
        if (all)
        {
            return -1;
        }
        else
        {
            PlayerPrefs.SetInt(key, 1);
            // The count starts at -1, so the first claiming day returns 0 and the next returns 1,
            // however many days lie between; a repeat on the same day returns -1.
            int count = PlayerPrefs.GetInt(countKey, -1);
            PlayerPrefs.SetInt(countKey, count + 1);
            PlayerPrefs.Save();
            return count + 1;
        }
    }

    public static void setUnActiveObject(string name)
    {
        PlayerPrefs.SetInt(objKey + name, 1);
        PlayerPrefs.Save();
    }

    public static bool isUnActiveObject(string name)
    {
        return PlayerPrefs.GetInt(objKey + name, 0) == 1;
    }

    public static bool isMapPreOpen(int mapID)
    {
        return PlayerPrefs.GetInt(mapKey + mapID.ToString(), 0) == 1;
    }

    public static void setMapPreOpen(int mapID)
    {
        PlayerPrefs.SetInt(mapKey + mapID.ToString(), 1);
    }
}
