/// <summary>
/// Static values shared between scenes: the chosen bike, track, mode and lap count for the race,
/// plus menu state and options.
/// </summary>
public class GlobalData
{
    public static bool isGoodDevice = true;
    public static int currentPlayerMotoID = 0;
    public static int currentTrackID = 0;
    public static PlayMethod currentPlayMethod = PlayMethod.Normal;
    public static int laps = 1;
    public static GameState gameState = GameState.HomePage;
    public static bool isGravityControl = false;
    public static bool canPressVedioReward = false;
}
