/*
 * Runs the in-race HUD and turns player input into the static speedRatio, directionRatio and
 * isBrake values. The button callbacks wired in Awake only set flags. FixedUpdate turns those
 * flags into a ramped speedRatio on Android, or reads Unity's input axes on other platforms.
 * Update reads the player's MotorController each frame to refresh speed, timer, rank, the fade
 * overlay and the tutorial prompts. init must run first, because it finds the player bike and
 * derives the acceleration rate; show and reset clear the press flags and rebuild the visible
 * widgets. Short-lived hints hide themselves through Invoke after a fixed delay.
 */
using UnityEngine;

public class UIPlay : MonoBehaviour {
    /// <summary>
    /// Throttle input, kept between -1 and 1 on the Android path. Because it is static, other code
    /// reads it as UIPlay.speedRatio without a reference to the component.
    /// </summary>
    public static float speedRatio;

    /// <summary>
    /// Steering input: on Android it comes from the tilt control or the joystick's X position, and
    /// elsewhere from the Horizontal axis.
    /// </summary>
    public static float directionRatio;

    /// <summary>
    /// Only written on the non-Android path, from the Jump button; init and reset clear it.
    /// </summary>
    public static bool isBrake;

    /// <summary>
    /// Seconds needed to ramp speedRatio from 0 to 1. init turns it into acc; a zero value leaves
    /// acc untouched.
    /// </summary>
    public float addSpeedTime = 0;

    public float directionJoyLeprpSpeed;

    /// <summary>
    /// Alpha change per second for the black-screen fade; at 2, a full fade from 0 to 1 takes half
    /// a second.
    /// </summary>
    public float alphaChangeSpeed = 2;

    public GameObject gravity;

    public GameObject joyStick;

    public UIButton btPause;

    public UIButton btControl;

    public UIButton btAddSpeed;

    public UIButton btReduceSpeed;

    public UIButton btSwitchVision;

    public UISprite wrongDirection;

    public UISprite blackScreen;

    public UILabel lapsValue;

    public UILabel speedValue;

    public UILabel timeValue;

    public UILabel rank;

    public UILabel outFlag;

    public GameObject finalLapFlag;

    public GameObject countStartTime;

    public GameObject redLight;

    public GameObject yellowLight;

    public GameObject greenLight;

    public UIJoyStick directionJoy;
    #region add display time

    public UILabel timeHintInTimaTrail;

    public GameObject timeHintInKnockOut;

    public UILabel timeHintValueInKnockOut;

    #endregion

    /// <summary>
    /// Change of speedRatio per second, set to 1 / addSpeedTime; for addSpeedTime 2 it is 0.5.
    /// </summary>
    private float acc;

    public UILabel addTimeHint;
    
    [HideInInspector]
    public MotorController playerMoto;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no HUD component is alive.
    /// </summary>
    public static UIPlay instance;

    private float showSpeed;

    private float speedPercent;

    /// <summary>
    /// Whether the accelerate button is physically held, whether or not the race has started yet.
    /// </summary>
    private bool isBtAddSpeedPressed = false;

    public bool isReduceSpeed = false;

    public bool isAddSpeed = false;

    /// <summary>
    /// Set instead of isAddSpeed when accelerate is pressed before the race starts.
    /// </summary>
    public bool isReadyAddSpeed = false;

    /// <summary>
    /// Fade requests: setToBlackScreen and setToNormalScreen each clear the other flag, so at most
    /// one fade runs at a time.
    /// </summary>
    private bool isSetNormalScreen = false;

    private bool isSetBlackScreen = false;

    void Awake()
    {
        instance = this;
        UIEventListener.Get(btPause.gameObject).onClick = pause;
        UIEventListener.Get(btControl.gameObject).onClick = control;
        // Accelerate, reduce and vision use onPress, so their handlers get both the press and the
        // release.
        UIEventListener.Get(btAddSpeed.gameObject).onPress = addSpeed;
        UIEventListener.Get(btReduceSpeed.gameObject).onPress = reduceSpeed;
        UIEventListener.Get(btSwitchVision.gameObject).onPress = switchVision;
    }

    void addSpeed(GameObject obj, bool isPressed)
    {
        // A press before the start only marks readiness; FixedUpdate promotes a held press to
        // isAddSpeed once startRace becomes true. A release clears all three flags at once.
        if (isPressed)
        {
            isBtAddSpeedPressed = true;
                if (GameController.instance.startRace)
                {
                    isAddSpeed = true;
                }
                else
                {
                    isReadyAddSpeed = true;
                }

            if (!GameData.hasPassTutorial[3])
            {
                TurtorialManager.instance.onButtonClick();
            }
        }
        else
        {
            isBtAddSpeedPressed = false;
            isAddSpeed = false;
            isReadyAddSpeed = false;
        }
    }

    void reduceSpeed(GameObject obj, bool isPressed)
    {
        if (isPressed)
        {
            // Held state is read every physics step by FixedUpdate. The press is also passed to
            // the tutorial while hasPassTutorial[7] is false.
            isReduceSpeed = true;

            if (!GameData.hasPassTutorial[7])
            {
                TurtorialManager.instance.onButtonClick();
            }
        }
        else
        {
            isReduceSpeed = false;
        }
    }

    /// <summary>
    /// set black screen
    /// </summary>
    public void setToBlackScreen()
    {
        // Update raises blackScreen.alpha until it reaches 1 and then clears this flag.
        isSetBlackScreen=true;
        isSetNormalScreen = false;
    }

    /// <summary>
    /// set normal screen
    /// </summary>
    public void setToNormalScreen()
    {
        isSetNormalScreen=true;
        isSetBlackScreen = false;
    }

    void pause(GameObject obj)
    {
        AudioController.instance.play(AudioType.Button_Press);
        // Sets the game state to Pause, then asks the SDK singleton to show an interstitial.
        GameController.instance.setState(GameState.Pause);
            CytarenSdk.Instance.ShowInterstitial();
    }

    void control(GameObject obj)
    {
        AudioController.instance.play(AudioType.Button_Press);
        // Flips between tilt and joystick steering, shows the matching widget, and saves the
        // choice through GameData.
        if (GlobalData.isGravityControl)
        {
            GlobalData.isGravityControl = false;
        }
        else
        {
            GlobalData.isGravityControl = true;
        }
        setControl(GlobalData.isGravityControl);

        GameData.setGravity(GlobalData.isGravityControl);
        GameData.saveData();
    }

    void switchVision(GameObject obj, bool isPressed)
    {
        if (isPressed)
        {
            // The vision switch lasts only while the button is held; release sets the flag back to
            // false.
            GameController.instance.isSwitchVision = true;
        }
        else
        {
            GameController.instance.isSwitchVision = false;
        }
    }
    
    void FixedUpdate()
    {
         // Carries a press held through the countdown into the race, so the rider need not press
         // accelerate again once startRace turns true.
         if (!isAddSpeed && isBtAddSpeedPressed && GameController.instance.startRace)
        {
            isAddSpeed = true;            
        }

        // Android uses the HUD's own controls; every other platform takes the else branch, which
        // reads the Horizontal and Vertical axes and the Jump button directly on each step.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (GlobalData.isGravityControl)
            {
                directionRatio = GravityControl.instance.inputRatio;
            }
            else
            {
                directionRatio = directionJoy.joyStickPosX;
            }

            //add speed or reduce speed
                if (isAddSpeed)
                {
                    // Inside FixedUpdate, Time.deltaTime is the fixed step. With acc 0.5 and a
                    // 0.02 s step, speedRatio grows by 0.01 per step and is capped at 1.
                    if (!isReduceSpeed)
                    {
                        speedRatio = speedRatio + Time.deltaTime * acc;

                        if (speedRatio > 1)
                        {
                            speedRatio = 1;
                        }
                    }
                }
                else
                {
                    // Releasing accelerate drops any forward value straight to 0 instead of
                    // ramping it down.
                    if (speedRatio > 0)
                    {
                        speedRatio = 0;
                    }
                }

                // Runs after the accelerate block, which skips its increase while reduce is held,
                // so holding both buttons lowers speedRatio toward -1 at the same rate.
                if (isReduceSpeed)
                {
                    speedRatio = speedRatio - Time.deltaTime * acc;

                    if (speedRatio < -1)
                    {
                        speedRatio = -1;
                    }
                }
                else
                {
                    // Releasing reduce snaps any negative value back to 0.
                    if (speedRatio < 0)
                    {
                        speedRatio = 0;
                    }
                }
        }
        else
        {
            //horizontal
            directionRatio = Input.GetAxis("Horizontal");

            //vertical
            speedRatio = Input.GetAxis("Vertical");

            //brake
            isBrake = Input.GetButton("Jump");
        }
    }

    void Update()
    {
        // Shows the brake hint when the bike goes over 90 while that tutorial step is unpassed,
        // with no crash, race not complete and the game not paused.
        if (GameController.instance.isDetectSpeed && playerMoto.speed > 90 && !GameData.hasPassTutorial[7] && !playerMoto.isCrash && !GameController.instance.hasComplete && GlobalData.gameState != GameState.Pause)
        {
            TurtorialManager.instance.onHintBrake();
        }

        #region vignette (blackscreen)
        if (isSetBlackScreen)
        {
            // Fades the overlay in or out by alphaChangeSpeed per second, and clears the active
            // flag once alpha reaches its bound.
            blackScreen.alpha += Time.deltaTime * alphaChangeSpeed;

            if (blackScreen.alpha >= 1f)
            {
                isSetBlackScreen = false;
            }
        }
        else if (isSetNormalScreen)
        {
            blackScreen.alpha -= Time.deltaTime * alphaChangeSpeed;

            if (blackScreen.alpha <= 0f)
            {
                isSetNormalScreen = false;
            }
        }
        #endregion

        // Fraction of top speed, clamped to the range 0 to 1; for example, speed 60 with
        // motoMaxSpeed 120 gives 0.5.
        speedPercent = Mathf.Clamp01(playerMoto.speed / playerMoto.motoMaxSpeed);
        // The displayed speed is the bike speed times 1.5, so a speed of 100 shows as 150. The
        // best speed is stored truncated to an int.
        showSpeed = playerMoto.speed * 1.5f;
        if (showSpeed > GameData.bestSpeed)
        {
            GameData.bestSpeed = (int)showSpeed;
        }

        #region change achievement index
        // Moves canGetAchievementIndex[1] through -1, 0, 1, 2, 3 at 120, 160, 180 and 200. Each
        // band promotes only from the value directly below it, so the index climbs one step for
        // each band the displayed speed enters.
        if (showSpeed >= 200)
        {
            if (GameData.canGetAchievementIndex[1] == 2)
            {
                GameData.canGetAchievementIndex[1] = 3;
            }
        }
        else if (showSpeed >= 180)
        {
            if (GameData.canGetAchievementIndex[1] == 1)
            {
                GameData.canGetAchievementIndex[1] = 2;
            }
        }
        else if (showSpeed >= 160)
        {
            if (GameData.canGetAchievementIndex[1] == 0)
            {
                GameData.canGetAchievementIndex[1] = 1;
            }
        }
        else if (showSpeed >= 120)
        {
            if (GameData.canGetAchievementIndex[1] == -1)
            {
                GameData.canGetAchievementIndex[1] = 0;
            }
        }
        #endregion

        // The "000" format rounds and pads the value, so 85.6 shows as "086 km/h".
        speedValue.text = showSpeed.ToString("000") + " km/h";

        if (GlobalData.currentPlayMethod != PlayMethod.TimeTrail)
        {
            // Normal races show the elapsed level time; knock-out shows the time left instead.
            float showTime = GameController.instance.levelTime;
            if (GlobalData.currentPlayMethod == PlayMethod.KnockOut)
            {
                showTime = GameController.instance.knockOutLeftTime;
            }
            // Minutes and seconds are both truncated, so 125.7 seconds shows as "02:05".
            timeValue.text = ((int)(showTime / 60)).ToString("00") + ":" + ((int)(showTime % 60)).ToString("00");

            if (GlobalData.currentPlayMethod == PlayMethod.KnockOut)
            {
                // During the last 6 seconds before a knock-out, the countdown hint is switched on
                // once and then updated each frame with the whole seconds left.
                if (GameController.instance.knockOutLeftTime > 0 && GameController.instance.knockOutLeftTime <= 6)
                {
                    if (!timeHintInKnockOut.active)
                    {
                        timeHintInKnockOut.SetActiveRecursively(true);
                    }

                    showOutTimeHint((int)GameController.instance.knockOutLeftTime);
                }
                else
                {
                    if (timeHintInKnockOut.active)
                    {
                        hideOutTimeHint();
                    }
                }
            }
        }
        else
        {
            float timeTrail = GameController.instance.timeTrailTimeLeft;
            int minute = (int)(timeTrail / 60);
            int second = (int)(timeTrail % 60);
            timeValue.text = minute.ToString("00") + ":" + second.ToString("00");

            // In time trial, under 6 seconds left turns the timer red and shows the countdown
            // hint. The active checks make the colour change only on the frame the hint appears or
            // disappears.
            if (timeTrail <= 6)
            {
                if (!timeHintInTimaTrail.gameObject.active)
                {
                    timeHintInTimaTrail.gameObject.SetActiveRecursively(true);
                    timeValue.color = new Color(1, 0, 0, 1);
                }

                showTimeTrailHint(second);
            }
            else
            {
                if (timeHintInTimaTrail.gameObject.active)
                {
                    hideTimeTrailHint();
                    // Puts back the timer's normal grey when the hint goes away.
                    timeValue.color = new Color(0.39f, 0.39f, 0.39f, 1);
                }
            }
        }

        if (GameController.instance.startRace)
        {
            // Shows the player's position over a fixed 6; before the start the label reads just
            // "6".
            rank.text = GameController.instance.getMotoRank(GameController.instance.playerLoadID) + "/6";
        }
        else
        {
            rank.text = "6";
        }

        //wrong direction
        if (playerMoto != null)
        {
            // Mirrors the bike's wrong-direction flag onto the warning sprite each frame.
            if (playerMoto.isWrongDirection)
            {
                wrongDirection.enabled = true;
            }
            else
            {
                wrongDirection.enabled = false;
            }
        }
    }

    public void showStartTime(int time)
    {
        // Plays the 3-2-1 tick while startRaceTime is above zero, and the go sound after that.
        if (GameController.instance.startRaceTime > 0)
        {
            AudioController.instance.play(AudioType.CountDown321);
        }
        else
        {
            AudioController.instance.play(AudioType.CountDownGo);
        }

        countStartTime.gameObject.SetActiveRecursively(true);

        // At count 2 the green and yellow lights are hidden, and at count 1 only green is hidden;
        // other values leave the light objects as they are.
        if (time == 2)
        {
            greenLight.SetActiveRecursively(false);
            yellowLight.SetActiveRecursively(false);
        }
        else if (time == 1)
        {
            greenLight.SetActiveRecursively(false);
        }
    }

    public void hideStartTime()
    {
        countStartTime.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Shows the added time hint.
    /// </summary>
    /// <param name='addedTime'>
    /// Added time in seconds
    /// </param>
    public void showAddTimeHint(float addedTime)
    {
        // The "00" format rounds to whole seconds and pads to two digits, so 5 shows as "+ 05s".
        // The hint hides itself after 1 second.
        addTimeHint.text = "+ " + addedTime.ToString("00") + "s";
        addTimeHint.gameObject.SetActiveRecursively(true);

        Invoke("hideAddTimeHint", 1);
    }

    public void hideAddTimeHint()
    {
        addTimeHint.gameObject.SetActiveRecursively(false);
    }
    /// <summary>
    /// Shows the laps.
    /// </summary>
    public void showLaps()
    {        
        // Knock-out has no lap count, so the label is fixed at "0/0".
        if (GlobalData.currentPlayMethod == PlayMethod.KnockOut)
        {
            lapsValue.text = "0/0";
        }
        else
        {
            // Entering the last lap, where passed laps + 1 equals the total, also triggers the
            // final-lap flag.
            if (GlobalData.currentPlayMethod != PlayMethod.KnockOut && playerMoto.hasPassedLaps + 1 == GlobalData.laps)
            {
                showFinalLap();
            }

            int curLaps = playerMoto.hasPassedLaps + 1;
            // The count is capped at the total, so with 3 laps and 3 passed the label reads "3/3"
            // rather than "4/3".
            if (curLaps > GlobalData.laps) curLaps = GlobalData.laps;

            lapsValue.text = curLaps + "/" + GlobalData.laps;
        }
    }

    void showFinalLap()
    {
        // The flag appears only once the race has started, and hides after 3 seconds.
        if (GameController.instance.startRace)
        {
            finalLapFlag.SetActiveRecursively(true);
            Invoke("hideFinalLap", 3);
        }
    }

    void hideFinalLap()
    {
        finalLapFlag.SetActiveRecursively(false);
    }

    public void show()
    {
        // Clears held-button state so a press from an earlier session cannot carry over.
        isBtAddSpeedPressed = false;
        isAddSpeed = false;
        isReadyAddSpeed = false;
        isReduceSpeed = false;

        gameObject.SetActiveRecursively(true);

        // SetActiveRecursively(true) on the root has just turned on every child, so the transient
        // hints are switched off again afterwards.
        outFlag.gameObject.SetActiveRecursively(false);
        addTimeHint.gameObject.SetActiveRecursively(false);
        timeHintInKnockOut.SetActiveRecursively(false);
        timeHintInTimaTrail.gameObject.SetActiveRecursively(false);

        finalLapFlag.SetActiveRecursively(false);
        showLaps();
        wrongDirection.enabled = false;

        // The countdown display stays visible only when the HUD is shown before the race starts.
        if (GameController.instance.startRace)
        {
            countStartTime.gameObject.SetActiveRecursively(false);
        }

        setControl(GlobalData.isGravityControl);
    }

    public void hide()
    {
        gameObject.SetActiveRecursively(false);
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void init()
    {
        // Resets the shared input values and restores normal time scale.
        speedRatio = 0;
        directionRatio = 0;
        isBrake = false;
        Time.timeScale = 1;

        // Needs a scene object named "playerMoto" with a MotorController; Update reads this
        // reference every frame.
        playerMoto = GameObject.Find("playerMoto").GetComponent<MotorController>();

        // acc is only recomputed when addSpeedTime is non-zero, which avoids dividing by zero.
        if (!PublicTools.isFloatEqual(0, addSpeedTime))
        {
            acc = 1 / addSpeedTime;
        }

        show();
    }

    public void reset()
    {
        // Unlike init, this also stops any fade and clears the overlay and timer colour; it keeps
        // the existing playerMoto and acc.
        isReduceSpeed = false;
        isAddSpeed = false;
        isBtAddSpeedPressed = false;
        isReadyAddSpeed = false;
        isSetBlackScreen = false;
        isSetNormalScreen = false;
        blackScreen.alpha=0;
        speedRatio = 0;
        directionRatio = 0;
        isBrake = false;
        timeValue.color = new Color(0.39f, 0.39f, 0.39f, 1);
        show();
    }

    public void disableControl()
    {
        btPause.isEnabled = false;
        btAddSpeed.isEnabled = false;
        btReduceSpeed.isEnabled = false;
        directionJoy.enabled = false;
        // Recentres the joystick so steering does not stay at its last position while the controls
        // are disabled.
        directionJoy.resetPos();
        btSwitchVision.isEnabled = false;
    }

    public void enableControl()
    {
        btPause.isEnabled = true;

        if (!btAddSpeed.isEnabled)
        {
            btAddSpeed.isEnabled = true;
        }

        btReduceSpeed.isEnabled = true;
        directionJoy.enabled = true;
        btSwitchVision.isEnabled = true;
    }

    void setControl(bool isGravityControl)
    {
        // Exactly one of the tilt widget and the joystick widget is active, matching the chosen
        // control mode.
        gravity.gameObject.SetActiveRecursively(isGravityControl);
        joyStick.gameObject.SetActiveRecursively(!isGravityControl);
    }

    public void showOutFlag(string name)
    {
        outFlag.gameObject.SetActiveRecursively(true);
        // Shows the given name followed by " out" and hides it after 3 seconds.
        outFlag.text = name + " out";

        Invoke("hideOutFlag", 3);
    }

    void hideOutFlag()
    {
        outFlag.gameObject.SetActiveRecursively(false);
    }

    void hideOutTimeHint()
    {
        timeHintInKnockOut.SetActiveRecursively(false);
    }

    void showOutTimeHint(int timeNum)
    {
        // Writes the whole seconds left, for example 5 for 5.8 seconds.
        timeHintValueInKnockOut.text = "" + timeNum;
    }

    public void showTimeTrailHint(int timeNum)
    {
        timeHintInTimaTrail.text = "" + timeNum;
    }

    public void hideTimeTrailHint()
    {
        timeHintInTimaTrail.gameObject.SetActiveRecursively(false);
    }
}
