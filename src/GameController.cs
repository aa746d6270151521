using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController instance;

    public AudioSource engineAudio;
    public UIRoot thisRoot;
    public bool testTrackLength = false;
    [HideInInspector]
    public int trackID;
    [HideInInspector]
    public bool startRace;
    [HideInInspector]
    public bool hasComplete;
    [HideInInspector]
    public bool isDetectSpeed;
    [HideInInspector]
    public bool isSwitchVision;
    [HideInInspector]
    public float startRaceTime;
    [HideInInspector]
    public float levelTime;
    [HideInInspector]
    public float knockOutLeftTime;
    [HideInInspector]
    public float timeTrailTimeLeft;
    [HideInInspector]
    public int playerLoadID;

    public void setState(GameState state)
    {
    }

    public int getMotoRank(int loadID)
    {
        return 1;
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
