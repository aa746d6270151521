public class TrackData
{
    public string wayPointName;

    public TrackData(string wayPointName)
    {
        this.wayPointName = wayPointName;
    }

    public static TrackData[] allTrack = new TrackData[]
    {
        new TrackData("Oval"),
        new TrackData("Square"),
        new TrackData("Triangle"),
        new TrackData("Hairpin"),
        new TrackData("Lshape"),
        new TrackData("Diamond"),
        new TrackData("Zigzag"),
        new TrackData("Trapeze"),
        new TrackData("Pentagon")
    };
}
