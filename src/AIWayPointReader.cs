/*
 * Reads a text resource with one "x,y,z" line per waypoint into Vector3s, skipping empty lines;
 * each part must parse as an integer. getWayPointsCount loads and parses the whole file just to
 * count.
 */
using UnityEngine;

public class AIWayPointReader
{
    public static int getWayPointsCount(string name)
    {
        return getWayPoints(name).Length;
    }

    public static Vector3[] getWayPoints(string name)
    {
        string[] lines = ((TextAsset)Resources.Load(name)).text.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        Vector3[] points = new Vector3[lines.Length];
        for (int i = 0; i < lines.Length; i++)
        {
            string[] xyz = lines[i].Split(',');
            points[i] = new Vector3(int.Parse(xyz[0]), int.Parse(xyz[1]), int.Parse(xyz[2]));
        }
        return points;
    }
}
