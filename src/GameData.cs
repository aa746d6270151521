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

    public static void setMoney(int money)
    {
    }

    public static void setGold(int gold)
    {
    }

    public static void setHasRate(bool rate)
    {
    }

    public static void setHasBuySale(bool buy)
    {
    }

    public static void setGravity(bool isGravity)
    {
    }

    public static void setCurrentTrackID(int trackID)
    {
    }

    public static void saveData()
    {
    }
}
