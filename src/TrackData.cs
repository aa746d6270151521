public class TrackData
{
    public string wayPointName;

    public static TrackData[] allTrack = new TrackData[9];
}
