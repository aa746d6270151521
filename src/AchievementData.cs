public class AchievementData
{
    public int num;

    public static AchievementData[] achievementItems = new AchievementData[8];
}
