using UnityEngine;

public class AIWayPointReader
{
    public static int getWayPointsCount(string name)
    {
        return 0;
    }

    public static Vector3[] getWayPoints(string name)
    {
        return new Vector3[0];
    }
}
