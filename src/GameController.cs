/*
 * Runs a race. Start configures each bike and finds the player, and a 3-second countdown follows.
 * After it, each frame tracks laps, finishing order, off-road crashes and the mode timers
 * (knock-out eliminations or the time-trail clock) until complete saves data and shows the result
 * screen. FixedUpdate copies the HUD controls onto the player's bike, and LateUpdate keeps the
 * camera on it. Ranks come from a progress score that puts finished bikes first and knocked-out
 * bikes last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
    public static GameController instance;

    public AudioSource engineAudio;
    public UIRoot thisRoot;
    public bool testTrackLength = false;
    public MotorController[] motos;
    public UIComplete uiComplete;
    public UIRate uiRate;
    public float knockOutTime = 30f;
    public float timeTrailTime = 60f;
    public float timeTrailAddTime = 20f;
    public float crashResetTime = 1.5f;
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

    private MotorController player;

    private Transform view;

    private int countTime;

    private List<MotorController> finishedMotos = new List<MotorController>();

    private List<MotorController> outMotos = new List<MotorController>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        trackID = GlobalData.currentTrackID;
        for (int i = 0; i < motos.Length; i++)
        {
            // currentLoadID is the bike's slot in motos, which getMotoRank takes as loadID.
            motos[i].currentLoadID = i;
            motos[i].currentMotoID = GlobalData.currentPlayerMotoID;
            motos[i].setMotoAttribute(motos[i].currentMotoID, motos[i].isAI);
            motos[i].init();
            // The non-AI bike becomes the player, and its slot is kept in playerLoadID.
            if (!motos[i].isAI)
            {
                playerLoadID = i;
                player = motos[i];
            }
        }
        view = Camera.main.transform;
        // The HUD is set up after every bike, then startGame begins the countdown.
        UIPlay.instance.init();
        startGame();
    }

    void startGame()
    {
        startRace = false;
        hasComplete = false;
        // countTime starts above the first shown value, so the countdown shows 3 on its first
        // frame.
        startRaceTime = 3f;
        countTime = 4;
        levelTime = 0f;
        knockOutLeftTime = knockOutTime;
        timeTrailTimeLeft = timeTrailTime;
        finishedMotos.Clear();
        outMotos.Clear();
        foreach (MotorController moto in motos)
        {
            if (moto.isAI)
            {
                moto.GetComponent<AIControl>().enabled = true;
                moto.GetComponent<AIControl>().init();
            }
        }
        // Speed detection stays on until tutorial 7 has been passed.
        isDetectSpeed = !GameData.hasPassTutorial[7];
        UIPlay.instance.disableControl();
    }

    /// <summary>
    /// Resets every bike and the HUD, then reruns startGame, which also clears the finish and
    /// knock-out lists.
    /// </summary>
    public void restart()
    {
        foreach (MotorController moto in motos)
        {
            moto.reset();
        }
        UIPlay.instance.reset();
        startGame();
    }

    public void setState(GameState state)
    {
        GlobalData.gameState = state;
        // Pause sets time scale to zero, and any other state restores normal speed.
        Time.timeScale = state == GameState.Pause ? 0f : 1f;
    }

    public int getMotoRank(int loadID)
    {
        // Rank is 1 plus the number of bikes strictly ahead, so ties share a rank: with progresses
        // 12, 12 and 10, both 12s rank 1 and the 10 ranks 3.
        int rank = 1;
        foreach (MotorController moto in motos)
        {
            if (getProgress(moto) > getProgress(motos[loadID]))
            {
                rank++;
            }
        }
        return rank;
    }

    /// <summary>
    /// Finished bikes score 1e6 minus finish order, and knocked-out bikes score knock-out order
    /// minus 1e6, so earlier eliminations rank lower. The rest score waypoints passed minus a small
    /// distance term: 40 passed and 20 units from the target gives 39.998.
    /// </summary>
    float getProgress(MotorController moto)
    {
        if (finishedMotos.Contains(moto))
        {
            return 1e6f - finishedMotos.IndexOf(moto);
        }
        if (outMotos.Contains(moto))
        {
            return outMotos.IndexOf(moto) - 1e6f;
        }
        return moto.hasPassedPoint - Vector3.Distance(moto.transform.position, moto.mWayPoints[moto.currentTargetCursor]) * 1e-4f;
    }

    void FixedUpdate()
    {
        // Player input applies only after the countdown and while not crashed.
        if (startRace && !player.isAI && !player.isCrash)
        {
            player.accel = UIPlay.speedRatio;
            player.steer = UIPlay.directionRatio;
            player.brake = UIPlay.isBrake;
        }
    }

    void Update()
    {
        if (!startRace)
        {
            countDown();
            return;
        }
        foreach (MotorController moto in motos)
        {
            updateMoto(moto);
        }
        if (hasComplete)
        {
            return;
        }
        levelTime += Time.deltaTime;
        if (GlobalData.currentPlayMethod == PlayMethod.KnockOut)
        {
            knockOutLeftTime -= Time.deltaTime;
            if (knockOutLeftTime <= 0f)
            {
                knockOut();
            }
        }
        else if (GlobalData.currentPlayMethod == PlayMethod.TimeTrail)
        {
            timeTrailTimeLeft -= Time.deltaTime;
            if (timeTrailTimeLeft <= 0f)
            {
                timeTrailTimeLeft = 0f;
                complete();
            }
        }
    }

    void countDown()
    {
        startRaceTime -= Time.deltaTime;
        // CeilToInt shows 2.4 s left as 3, and the HUD updates only when the whole second drops.
        // The final 0 is sent in the same frame as hideStartTime.
        int time = Mathf.Max(0, Mathf.CeilToInt(startRaceTime));
        if (time < countTime)
        {
            countTime = time;
            UIPlay.instance.showStartTime(time);
        }
        if (startRaceTime <= 0f)
        {
            startRaceTime = 0f;
            startRace = true;
            UIPlay.instance.hideStartTime();
            UIPlay.instance.enableControl();
            if (!GameData.hasPassTutorial[3])
            {
                TurtorialManager.instance.showHint(3);
            }
        }
    }

    void updateMoto(MotorController moto)
    {
        // The lap count comes from waypoints passed. With 50 waypoints per lap, 101 passed gives
        // 100 / 50 = 2; with 0 passed, -1 / 50 truncates to 0.
        int laps = (int)(moto.hasPassedPoint - 1) / moto.wayPointsCount;
        // True only on a frame where the player's lap count changes before completion.
        bool isPlayerLap = moto == player && laps != moto.hasPassedLaps && !hasComplete;
        if (isPlayerLap && laps > moto.hasPassedLaps && GlobalData.currentPlayMethod == PlayMethod.TimeTrail)
        {
            timeTrailTimeLeft += timeTrailAddTime;
            UIPlay.instance.showAddTimeHint(timeTrailAddTime);
        }
        moto.hasPassedLaps = laps;
        if (isPlayerLap)
        {
            UIPlay.instance.showLaps();
        }
        // Knock-out races never finish by laps; they end through knockOut.
        if (!moto.hasCompleteRace && laps >= GlobalData.laps && GlobalData.currentPlayMethod != PlayMethod.KnockOut)
        {
            moto.hasCompleteRace = true;
            finishedMotos.Add(moto);
            if (moto == player)
            {
                complete();
            }
        }
        // isCrash is set at the start of crash, so one crash starts one coroutine.
        if (!moto.isCrash && isOffRoad(moto))
        {
            StartCoroutine(crash(moto));
        }
    }

    bool isOffRoad(MotorController moto)
    {
        Vector3 from = moto.mWayPoints[moto.previousTargetCursor];
        Vector3 road = moto.mWayPoints[moto.currentTargetCursor] - from;
        Vector3 position = moto.transform.position - from;
        // along is the bike's projection onto the segment from the previous waypoint (0) to the
        // current one (1). Inside the segment, the bike counts as off-road when its horizontal
        // distance from the line exceeds 1.5 times the road width at the target: with width 10,
        // beyond 15 units.
        float along = Vector3.Dot(position, road) / Vector3.Dot(road, road);
        float roadWidth = Vector3.Distance(moto.lWayPoints[moto.currentTargetCursor], moto.rWayPoints[moto.currentTargetCursor]);
        return along >= 0f && along <= 1f && PublicTools.vector3ToVector2ExceptY(position - road * along).magnitude > roadWidth * 1.5f;
    }

    /// <summary>
    /// isCrash is set before the first mass-centre and drag calls and cleared before the second
    /// pair, so those calls run with the crashed state and then the normal state. The player is
    /// blacked out and loses control until the WaitForSeconds, which counts scaled time, ends.
    /// </summary>
    IEnumerator crash(MotorController moto)
    {
        bool isPlayer = !moto.isAI;
        moto.isCrash = true;
        moto.resetControlData();
        moto.setMassCenter();
        moto.setAngularDrag();
        if (isPlayer)
        {
            UIPlay.instance.setToBlackScreen();
            UIPlay.instance.disableControl();
        }
        yield return new WaitForSeconds(crashResetTime);
        moto.resetAfterCrash();
        moto.isCrash = false;
        moto.setMassCenter();
        moto.setAngularDrag();
        if (isPlayer)
        {
            UIPlay.instance.setToNormalScreen();
            UIPlay.instance.enableControl();
        }
    }

    void knockOut()
    {
        MotorController last = null;
        foreach (MotorController moto in motos)
        {
            // Picks the lowest-progress bike not yet out; on a tie the earlier slot stays.
            if (!outMotos.Contains(moto) && (last == null || getProgress(moto) < getProgress(last)))
            {
                last = moto;
            }
        }
        outMotos.Add(last);
        UIPlay.instance.showOutFlag(last.name);
        last.GetComponent<AIControl>().enabled = false;
        last.resetControlData();
        knockOutLeftTime = knockOutTime;
        // Ends when the player is knocked out or only one bike remains.
        if (last == player || outMotos.Count == motos.Length - 1)
        {
            complete();
        }
    }

    void complete()
    {
        // Setting hasComplete first stops Update's timers and further player lap events.
        hasComplete = true;
        player.complete();
        GameData.saveData();
        UIPlay.instance.hide();
        Instantiate(uiComplete).show();
    }

    void LateUpdate()
    {
        Transform moto = player.transform;
        // The camera sits 6 units behind and 2.5 up, or 6 ahead when isSwitchVision is set,
        // looking at a point 1 unit above the bike.
        view.position = moto.position - moto.forward * (isSwitchVision ? -6f : 6f) + Vector3.up * 2.5f;
        view.LookAt(moto.position + Vector3.up);
    }

    void OnDestroy()
    {
        instance = null;
    }
}
