/*
 * Eight achievement entries whose num values come from the fixed list.
 */
using System;

public class AchievementData
{
    public int num;

    public static AchievementData[] achievementItems = Array.ConvertAll(new int[] { 3, 4, 3, 3, 3, 3, 3, 3 }, n => new AchievementData { num = n });
}
