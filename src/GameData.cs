/*
 * Holds the player's saved progress in static fields. readData loads money and coins through
 * Platform and the rest from PlayerPrefs, with arrays stored as comma-joined strings. saveData
 * writes the remaining values back and flushes. The set methods write one value straight to
 * storage without changing the matching static field.
 */
using System;
using UnityEngine;

public class GameData
{
    public static int currentMoney;
    public static int currentGold;
    public static bool isSoundOn = true;
    public static bool hasRate;
    public static bool hasBuySale;
    public static int rewardVideoCount;
    public static int bestSpeed;
    public static int[] motoLevel = new int[MotoData.MOTO_COUNT];
    public static bool[] hasPassTutorial = new bool[8];
    public static int[] canGetAchievementIndex = new int[] { -1, -1, -1, -1, -1, -1, -1, -1 };
    public static int[] nextAchievementGetIndex = new int[8];

    public static void readData()
    {
        currentMoney = Platform.readMoney();
        currentGold = Platform.readCoins();
        // Sound defaults to on when never saved, and the other flags default to off.
        isSoundOn = PlayerPrefs.GetInt("isSoundOn", 1) == 1;
        hasRate = PlayerPrefs.GetInt("hasRate") == 1;
        hasBuySale = PlayerPrefs.GetInt("hasBuySale") == 1;
        rewardVideoCount = PlayerPrefs.GetInt("rewardVideoCount");
        bestSpeed = PlayerPrefs.GetInt("bestSpeed");
        GlobalData.isGravityControl = PlayerPrefs.GetInt("isGravity") == 1;
        GlobalData.currentTrackID = PlayerPrefs.GetInt("currentTrackID");
        motoLevel = readArray("motoLevel", MotoData.MOTO_COUNT, 0);
        // Tutorial flags are stored as 1 or 0 in the same comma format.
        hasPassTutorial = Array.ConvertAll(readArray("hasPassTutorial", 8, 0), i => i == 1);
        canGetAchievementIndex = readArray("canGetAchievementIndex", 8, -1);
        nextAchievementGetIndex = readArray("nextAchievementGetIndex", 8, 0);
    }

    static int[] readArray(string key, int count, int value)
    {
        string[] saved = PlayerPrefs.GetString(key).Split(',');
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            // A saved string with the wrong number of parts is dropped whole and every slot takes
            // the default. For example, "1,2" with count 8 gives eight defaults. A missing key
            // splits into one empty part, so at the counts used here (6 and 8) it falls back too.
            // A non-numeric part in a string of the right length makes int.Parse throw.
            values[i] = saved.Length == count ? int.Parse(saved[i]) : value;
        }
        return values;
    }

    static void saveArray(string key, int[] values)
    {
        PlayerPrefs.SetString(key, string.Join(",", values));
    }

    static void saveBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static void setMoney(int money)
    {
        Platform.saveMoney(money);
    }

    public static void setGold(int gold)
    {
        Platform.saveCoins(gold);
    }

    public static void setHasRate(bool rate)
    {
        saveBool("hasRate", rate);
    }

    public static void setHasBuySale(bool buy)
    {
        saveBool("hasBuySale", buy);
    }

    public static void setGravity(bool isGravity)
    {
        saveBool("isGravity", isGravity);
    }

    public static void setCurrentTrackID(int trackID)
    {
        PlayerPrefs.SetInt("currentTrackID", trackID);
    }

    public static void saveData()
    {
        // Money, gold, rate, sale, gravity and track ID are not written here; their own setters
        // store them.
        saveBool("isSoundOn", isSoundOn);
        PlayerPrefs.SetInt("bestSpeed", bestSpeed);
        PlayerPrefs.SetInt("rewardVideoCount", rewardVideoCount);
        saveArray("motoLevel", motoLevel);
        saveArray("hasPassTutorial", Array.ConvertAll(hasPassTutorial, b => b ? 1 : 0));
        saveArray("canGetAchievementIndex", canGetAchievementIndex);
        saveArray("nextAchievementGetIndex", nextAchievementGetIndex);
        // Flushes the PlayerPrefs writes to storage.
        PlayerPrefs.Save();
    }
}
