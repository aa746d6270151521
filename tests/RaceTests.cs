/*
 * Drives the Racing scene end to end through a test host. The constructor resets the static game
 * settings, and Load sets the track, play method and lap count before loading the level. Each test
 * then advances simulated time in fixed 1/30 s steps, feeds input axes, buttons and UI clicks, and
 * checks the game controller, the bikes, the HUD, audio and effects. Start runs 3.1 s past the
 * load, which the countdown test shows is when the race begins. Run stops on a deadline, WaitFor
 * on a condition or a deadline, and Ride also passes a throttle value to Scenes.Ride.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
    /// <summary>
    /// Reassigned by every Load, so the player shortcut below reads the bikes of the level loaded
    /// last.
    /// </summary>
    GameController gc;
    UIPlay ui => UIPlay.instance;
    /// <summary>
    /// Index 0 is the player's bike: rank checks for the player use 0, and the knock-out flag names
    /// it playerMoto.
    /// </summary>
    MotorController player => gc.motos[0];

    /// <summary>
    /// xUnit builds a new instance per test, so this resets the shared static settings each time:
    /// all 8 tutorial flags passed so no hints appear, the rate prompt already answered, sound on,
    /// every bike at level 0, bike 0, joystick steering and the quick-start state.
    /// </summary>
    public RaceTests()
    {
        GameData.hasPassTutorial = Enumerable.Repeat(true, 8).ToArray();
        GameData.hasRate = true;
        GameData.isSoundOn = true;
        GameData.motoLevel = new int[MotoData.MOTO_COUNT];
        GlobalData.currentPlayerMotoID = 0;
        GlobalData.isGravityControl = false;
        GlobalData.gameState = GameState.QuickStart;
    }

    /// <summary>
    /// The host is reset before registering scenes and setting the race globals, so state from an
    /// earlier load in the same test does not carry over; the globals must be set before LoadLevel
    /// reads them.
    /// </summary>
    void Load(int track = 0, PlayMethod method = PlayMethod.Normal, int laps = 1)
    {
        Host.Reset();
        Scenes.Register();
        GlobalData.currentTrackID = track;
        GlobalData.currentPlayMethod = method;
        GlobalData.laps = laps;
        Host.LoadLevel("Racing");
        gc = GameController.instance;
    }

    /// <summary>
    /// 3.1 s covers the countdown: the first test shows startRace turning true between 1.2 s and
    /// 3.1 s.
    /// </summary>
    void Start(int track = 0, PlayMethod method = PlayMethod.Normal, int laps = 1)
    {
        Load(track, method, laps);
        Run(3.1f);
    }

    bool Ride(float seconds, System.Func<bool> done, float throttle = 1f) => Scenes.Ride(seconds, done, throttle);

    void Run(float seconds) => Host.Run(seconds, 1f / 30f);

    /// <summary>
    /// The condition is checked again after the loop, so a condition met on the last step still
    /// returns true even when the time ran out.
    /// </summary>
    bool WaitFor(float seconds, System.Func<bool> done)
    {
        for (float t = 0; t < seconds && !done(); t += 1f / 30f) Host.Step(1f / 30f);
        return done();
    }

    /// <summary>
    /// In these tests index 1 is the wheel that takes motor torque and the Jump brake, and index 0
    /// takes the reverse-throttle brake and steering.
    /// </summary>
    WheelCollider Wheel(int i) => player.GetComponentsInChildren<WheelCollider>()[i];

    [Fact]
    public void CountdownStartsTheRaceAndHandsOverTheControls()
    {
        // Sound is off only for the load and the first step, so the 3-2-1 clip must not play yet;
        // it is switched back on before the countdown reaches the point where the clip is checked.
        GameData.isSoundOn = false;
        Load();
        Input.axes["Vertical"] = 1f;
        Host.Step();
        Assert.True(ui.countStartTime.activeInHierarchy);
        Assert.False(ui.btAddSpeed.isEnabled);
        // Before the start the rank shows the bare count of six bikes; once racing it shows
        // position over total.
        Assert.Equal("6", ui.rank.text);
        Assert.False(AudioController.instance.countDown321.isPlaying);
        GameData.isSoundOn = true;

        // At 1.2 s no light is lit and the bike has not moved despite full throttle, because
        // controls are held until the countdown ends.
        Run(1.2f);
        Assert.False(ui.greenLight.active);
        Assert.False(ui.yellowLight.active);
        Assert.True(AudioController.instance.countDown321.isPlaying);
        Assert.False(gc.startRace);
        Assert.Equal(0f, player.speed);

        // 1.2 + 1.9 = 3.1 s, the same span Start waits.
        Run(1.9f);
        Assert.True(gc.startRace);
        Assert.True(AudioController.instance.countDownGo.isPlaying);
        Assert.False(ui.countStartTime.activeInHierarchy);
        Assert.True(ui.btAddSpeed.isEnabled);
        Run(1f);
        Assert.True(player.speed > 5f);
        Assert.Equal("1/6", ui.rank.text);
    }

    [Fact]
    public void ThrottleBrakeAndSteeringDriveTheBike()
    {
        Start();
        Ride(1f, () => false);
        // After 1 s in first gear the bike shifts to second by 7 s and reaches 100 to 120.
        Assert.True(Wheel(1).motorTorque > 100f);
        Assert.Equal(1, player.currentGear);
        Ride(6f, () => false);
        Assert.Equal(2, player.currentGear);
        Assert.InRange(player.speed, 100f, 120f);

        // Jump brakes the wheel with index 1 and draws a skid mark. A mesh with n sections has 2n
        // vertices and (2n - 2) * 3 triangle indices, e.g. n = 4 gives 8 vertices and 18 indices,
        // two triangles for each gap between sections. Releasing Jump discards the mesh.
        Input.buttons.Add("Jump");
        Ride(0.1f, () => false);
        Assert.Equal(player.brakeTorque, Wheel(1).brakeTorque);
        Assert.True(BrakeMark.instance.hasInitMesh);
        Ride(0.5f, () => false);
        int n = BrakeMark.instance.markSectionCount;
        Assert.True(n > 3);
        Assert.Equal(2 * n, BrakeMark.instance.mesh.vertices.Length);
        Assert.Equal((2 * n - 2) * 3, BrakeMark.instance.mesh.triangles.Length);
        Input.buttons.Clear();
        Ride(0.1f, () => false);
        Assert.False(BrakeMark.instance.hasInitMesh);

        // Negative throttle brakes the wheel with index 0 and shows dust, and zero throttle stops
        // the dust.
        Ride(0.1f, () => false, -1f);
        Assert.Equal(player.brakeTorque, Wheel(0).brakeTorque);
        Assert.True(FXManager.instance.brakeDust.active);
        Ride(0.1f, () => false, 0f);
        Assert.False(FXManager.instance.isPlayingBrakeDust);
        Input.axes["Horizontal"] = 1f;
        Run(0.1f);
        Assert.True(Wheel(0).steerAngle > 1f);
    }

    [Fact]
    public void TheBikeFollowsTheTrackAndRidingBackwardsShowsTheSign()
    {
        Start();
        // Rides until the bike has passed three waypoints, checking that its target cursor matches
        // that count.
        Ride(8f, () => player.hasPassedPoint >= 3);
        Assert.Equal(3, player.currentTargetCursor);
        Assert.False(ui.wrongDirection.enabled);

        // Turning the bike round in place and stopping it brings up the wrong-direction sign, and
        // riding on lowers the passed-point count.
        player.transform.rotation = Quaternion.LookRotation(-player.transform.forward);
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Input.axes["Horizontal"] = 0f;
        Run(0.1f);
        Assert.True(ui.wrongDirection.enabled);
        Run(4f);
        Assert.True(player.hasPassedPoint < 3);
    }

    [Fact]
    public void ANormalRaceEndsWithTheResultScreenAndTheRatePrompt()
    {
        // With the rate flag cleared, finishing sets it and shows the rate prompt, which keeps
        // Retry disabled until it is closed.
        GameData.hasRate = false;
        Start(2);
        Vector3 grid = player.transform.position;
        Assert.Equal("1/1", ui.lapsValue.text);
        Assert.True(Ride(60f, () => gc.hasComplete));
        Assert.Equal(1, player.hasPassedLaps);
        // After the finish the player's bike goes on under AI control, as the speed check after
        // closing the prompt shows.
        Assert.True(player.isAI);
        Assert.True(GameData.bestSpeed > 160);
        Assert.False(ui.gameObject.active);
        var complete = UIComplete.instance;
        Assert.Equal(UIControlInPlay.instance.transform, complete.transform.parent);
        Assert.Equal("1/6", complete.rank.text);
        Assert.False(complete.btRetry.isEnabled);
        Assert.True(GameData.hasRate);

        UICamera.Click(UIRate.instance.btNo.gameObject);
        Run(0.1f);
        Assert.Null(UIRate.instance);
        Assert.True(complete.btRetry.isEnabled);
        Run(2f);
        Assert.True(player.speed > 50f);

        // Retry puts the player back on the grid with lap and state counters cleared and the HUD
        // shown again, without a reload, and the race can be ridden again before Main Menu loads
        // the MainMenu scene.
        UICamera.Click(complete.btRetry.gameObject);
        Host.Step();
        Assert.Null(UIComplete.instance);
        Assert.False(gc.startRace || gc.hasComplete || player.isAI);
        Assert.Equal(grid, player.transform.position);
        Assert.Equal(0, player.hasPassedLaps);
        Assert.True(ui.gameObject.active);
        Assert.Equal("1/1", ui.lapsValue.text);
        Assert.True(Ride(30f, () => player.hasPassedPoint >= 2));
        Assert.True(gc.startRace);

        Ride(30f, () => gc.hasComplete);
        UICamera.Click(UIComplete.instance.btMainMenu.gameObject);
        Host.Step();
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void EveryTrackIsAClosedLoopThatTheBikesRideInALap()
    {
        var shapes = new System.Collections.Generic.HashSet<string>();
        // Checks nine tracks. Each has a middle waypoint path of 12 to 24 points that no other
        // track shares, a left path of the same count, and right points 2 to 6 units from their
        // middle ones. The player must then ride a lap without crashing.
        for (int track = 0; track < 9; track++)
        {
            string name = TrackData.allTrack[track].wayPointName;
            Vector3[] m = AIWayPointReader.getWayPoints("M" + name);
            Assert.InRange(m.Length, 12, 24);
            Assert.Equal(m.Length, AIWayPointReader.getWayPointsCount("L" + name));
            Assert.True(shapes.Add(string.Join(";", m)));
            for (int i = 0; i < m.Length; i++)
                Assert.InRange(Vector3.Distance(AIWayPointReader.getWayPoints("R" + name)[i], m[i]), 2f, 6f);

            Start(track);
            int crashes = 0;
            // The condition runs on each check, so crashes counts every check that finds the bike
            // crashed, and any one fails the test.
            Assert.True(Ride(180f, () => { crashes += player.isCrash ? 1 : 0; return gc.hasComplete; }));
            Assert.Equal(0, crashes);
        }
    }

    [Fact]
    public void TheAIBikesRideALapAndRankByFinishingOrder()
    {
        Start(1);
        // No input is given, so the player stays last: the five AI bikes finish and take ranks 1
        // to 5 once each, and the race is not complete while the player is still out.
        Run(40f);
        Assert.All(gc.motos.Skip(1), m => Assert.True(m.hasCompleteRace));
        Assert.Equal(6, gc.getMotoRank(0));
        Assert.Equal(Enumerable.Range(1, 5), Enumerable.Range(1, 5).Select(gc.getMotoRank).OrderBy(r => r));
        Assert.False(gc.hasComplete);
    }

    [Fact]
    public void LeavingTheRoadCrashesAndPutsTheBikeBack()
    {
        Start();
        Input.axes["Vertical"] = 1f;
        // Full throttle with a steady 0.2 steer takes the bike off the road.
        Input.axes["Horizontal"] = 0.2f;
        Assert.True(WaitFor(10f, () => player.isCrash));
        // While crashed, pause is disabled, joystick drags are ignored and angular drag is 0. The
        // screen fades to black, then the bike is put back on the x of its previous waypoint with
        // angular drag 10, and the screen clears.
        Assert.False(ui.btPause.isEnabled);
        UICamera.Drag(ui.directionJoy.gameObject, new Vector2(9f, 0f));
        Assert.Equal(0f, ui.directionJoy.joyStickPosX);
        Assert.Equal(0f, player.GetComponent<Rigidbody>().angularDrag);
        Run(1f);
        Assert.True(ui.blackScreen.alpha >= 1f);

        Assert.True(WaitFor(1f, () => !player.isCrash));
        Assert.True(ui.btPause.isEnabled);
        Assert.Equal(10f, player.GetComponent<Rigidbody>().angularDrag);
        Assert.Equal(player.mWayPoints[player.previousTargetCursor].x, player.transform.position.x, 1);
        Run(1f);
        Assert.True(ui.blackScreen.alpha <= 0f);

        // An AI bike pushed 18 units sideways also crashes, but the pause button stays enabled
        // because only the player's crash disables it.
        var ai = gc.motos[3];
        ai.transform.position += ai.transform.right * 18f;
        Run(0.1f);
        Assert.True(ai.isCrash);
        Assert.True(ui.btPause.isEnabled);
    }

    [Fact]
    public void KnockOutPutsTheLastBikeOutEachRound()
    {
        Load(0, PlayMethod.KnockOut);
        // Set before the countdown runs, so the first knock-out comes 4 s after the start; the
        // laps label reads 0/0 in this mode.
        gc.knockOutTime = 4f;
        Run(3.1f);
        Assert.Equal("0/0", ui.lapsValue.text);
        Ride(3f, () => false);
        Assert.True(ui.timeHintInKnockOut.active);
        Ride(1.1f, () => false);
        // The knocked-out bike is found as the single non-player bike whose AI has been turned
        // off; it takes rank 6 and its name appears in the flag.
        var out1 = gc.motos.Single(m => !m.GetComponent<AIControl>().enabled && m != player);
        Assert.Equal(out1.name + " out", ui.outFlag.text);
        Assert.Equal(6, gc.getMotoRank(out1.currentLoadID));
        Assert.True(Ride(20f, () => gc.hasComplete));
        Assert.Equal(1, gc.getMotoRank(0));
        Assert.NotNull(UIComplete.instance);

        // Without Ride the player never moves and is last when the first knock-out comes at 3.1 +
        // 4 = 7.1 s. Running 7.2 s knocks the player out and ends the race with the player ranked
        // 6.
        Load(0, PlayMethod.KnockOut);
        gc.knockOutTime = 4f;
        Run(7.2f);
        Assert.True(gc.hasComplete);
        Assert.Equal("playerMoto out", ui.outFlag.text);
        Assert.Equal(6, gc.getMotoRank(0));
    }

    [Fact]
    public void TimeTrailAddsTimeEachLapAndEndsAtZero()
    {
        Start(2, PlayMethod.TimeTrail, 2);
        // Time trail starts with 60 s and each lap adds 20 s. The lower bound takes off the 3.1 s
        // countdown and gc.levelTime with 0.1 s of slack.
        Assert.Equal(60f, gc.timeTrailTimeLeft, 0);
        Assert.True(Ride(40f, () => player.hasPassedLaps == 1));
        Assert.True(gc.timeTrailTimeLeft > 60f + 20f - 3.1f - gc.levelTime - 0.1f);
        Assert.Equal("+ 20s", ui.addTimeHint.text);
        Assert.True(ui.addTimeHint.gameObject.active);
        Assert.Equal("2/2", ui.lapsValue.text);

        // With 5 s left the low-time hint shows after 1 s; the race ends once the clock runs out,
        // checked at 5.1 s.
        gc.timeTrailTimeLeft = 5f;
        Run(1f);
        Assert.True(ui.timeHintInTimaTrail.gameObject.active);
        Assert.False(gc.hasComplete);
        Run(4.1f);
        Assert.True(gc.hasComplete);
        Assert.NotNull(UIComplete.instance);
    }

    [Fact]
    public void PauseStopsTime()
    {
        Start();
        Ride(2f, () => false);
        Vector3 at = player.transform.position;
        UICamera.Click(ui.btPause.gameObject);
        Assert.Equal(GameState.Pause, GlobalData.gameState);
        Run(1f);
        // Pausing sets the time scale to 0, so a second of host steps leaves the bike exactly
        // where it was.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(at, player.transform.position);
    }

    [Fact]
    public void TouchControlsSwitchBetweenJoystickAndTilt()
    {
        Start();
        // On Android the on-screen controls drive the bike. A 30 unit joystick drag gives steer
        // 0.5 and 300 clamps to 1. Releasing the joystick and holding the reduce button gives
        // steer 0, speed ratio -1 and gear 0.
        Application.platform = RuntimePlatform.Android;
        UICamera.Press(ui.btAddSpeed.gameObject, true);
        Run(1f);
        Assert.Equal(1f, player.accel);
        UICamera.Drag(ui.directionJoy.gameObject, new Vector2(30f, 0f));
        Run(0.1f);
        Assert.Equal(0.5f, player.steer);
        UICamera.Drag(ui.directionJoy.gameObject, new Vector2(300f, 0f));
        Run(0.1f);
        Assert.Equal(1f, player.steer);
        UICamera.Press(ui.directionJoy.gameObject, false);
        UICamera.Press(ui.btAddSpeed.gameObject, false);
        UICamera.Press(ui.btReduceSpeed.gameObject, true);
        Run(1f);
        Assert.Equal(0f, player.steer);
        Assert.Equal(-1f, UIPlay.speedRatio);
        Assert.Equal(0, player.currentGear);

        // The control button switches to tilt and saves isGravity as 1, which the reload of prefs
        // confirms. Tilt steer is twice the x acceleration: -0.2 gives -0.4, and -0.9 clamps to
        // -1.
        UICamera.Click(ui.btControl.gameObject);
        Assert.True(GlobalData.isGravityControl);
        PlayerPrefs.Reload();
        Assert.Equal(1, PlayerPrefs.GetInt("isGravity"));
        Assert.False(ui.joyStick.activeInHierarchy);
        Input.acceleration = new Vector3(-0.2f, 0f, 0f);
        Run(0.1f);
        Assert.Equal(-0.4f, player.steer, 3);
        Input.acceleration = new Vector3(-0.9f, 0f, 0f);
        Run(0.1f);
        Assert.Equal(-1f, player.steer);
        UICamera.Click(ui.btControl.gameObject);
        Assert.False(GlobalData.isGravityControl);
        Assert.True(ui.joyStick.activeInHierarchy);
    }

    [Fact]
    public void SwitchVisionLooksBack()
    {
        Start();
        Ride(1f, () => false);
        Transform cam = Camera.main.transform;
        // A dot product above 0.5 means the camera looks the bike's way; below -0.5 it looks back,
        // only while the button is held.
        Assert.True(Vector3.Dot(cam.forward, player.transform.forward) > 0.5f);
        UICamera.Press(ui.btSwitchVision.gameObject, true);
        Run(0.1f);
        Assert.True(Vector3.Dot(cam.forward, player.transform.forward) < -0.5f);
        UICamera.Press(ui.btSwitchVision.gameObject, false);
        Run(0.1f);
        Assert.True(Vector3.Dot(cam.forward, player.transform.forward) > 0.5f);
    }

    [Fact]
    public void TheBikesTakeTheirValuesFromMotoDataAndTheLevel()
    {
        // Bike 4 at level 2 scales its values by 1.1: max speed 170 becomes 187 on every bike,
        // torque 370 becomes 407 and brake 1300 becomes 1430 on the player.
        GlobalData.currentPlayerMotoID = 4;
        GameData.motoLevel[4] = 2;
        Start();
        Assert.All(gc.motos, m => Assert.Equal(170f * 1.1f, m.motoMaxSpeed, 3));
        Assert.Equal(370f * 1.1f, player.motoTorque, 3);
        Assert.Equal(1300f * 1.1f, player.brakeTorque, 3);
        Ride(12f, () => false);
        Assert.InRange(player.speed, 170f, 200f);
    }

    [Fact]
    public void TheTutorialHintsWaitForTheButtons()
    {
        // All tutorial flags cleared, so the tutorial runs. Pressing accelerate sets flag 3, and
        // pressing brake after the brake hint sets flag 7 and ends the tutorial.
        GameData.hasPassTutorial = new bool[8];
        Load();
        var tutorial = TurtorialManager.instance;
        Assert.True(tutorial.isInTurtorial);
        Run(3.1f);
        Assert.True(tutorial.hintAccelerate.active);
        UICamera.Press(ui.btAddSpeed.gameObject, true);
        Assert.True(GameData.hasPassTutorial[3]);
        Assert.False(tutorial.hintAccelerate.active);
        UICamera.Press(ui.btAddSpeed.gameObject, false);

        // The brake hint appears once the bike passes 90, by which point the controller has
        // stopped watching the speed.
        Ride(10f, () => tutorial.hintBrake.active);
        Assert.True(player.speed > 90f);
        Assert.False(gc.isDetectSpeed);
        Ride(2f, () => false);
        Assert.True(tutorial.hintBrake.active);
        UICamera.Press(ui.btReduceSpeed.gameObject, true);
        Assert.True(GameData.hasPassTutorial[7]);
        Assert.False(tutorial.hintBrake.active);
        Assert.False(tutorial.isInTurtorial);
    }

    [Fact]
    public void SandSlowsTheBikeWithItsSoundAndDust()
    {
        Start();
        Ride(4f, () => false);
        var sand = GameObject.Find("sand").transform.position;
        // Places the bike 3 units short of the sand. On the sand the engine torque drops to 0 and
        // the sand sound and dust play at the dust point; both stop within 3 s once the bike is
        // past.
        player.transform.position = sand + player.transform.forward * -3f;
        Run(0.1f);
        Assert.True(AudioController.instance.isPlayingShatu);
        Assert.True(AudioController.instance.shatu.isPlaying);
        Assert.True(FXManager.instance.isPlayingSandDust);
        Assert.Equal(player.dustPlayPoint.position, FXManager.instance.dustParticle.transform.position);
        Assert.Equal(0f, Wheel(1).motorTorque);
        Assert.True(WaitFor(3f, () => !player.isCrash && !AudioController.instance.isPlayingShatu));
        Assert.False(AudioController.instance.shatu.isPlaying);
        Assert.False(FXManager.instance.dustParticle.active);
    }
}
