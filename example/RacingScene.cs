/*
 * Builds the racing scene in code. It sets up a GameController wired to its UI root and result
 * templates, the play HUD with joystick and tilt control, the audio, effect and brake-mark
 * objects, and a camera. It then adds ground colliders and six bikes in a grid behind the first
 * waypoint of the current track. Ride drives the player's bike for the host by writing Input axes
 * before each frame step.
 */
using System;
using UnityEngine;

public static partial class Scenes
{
    static void Racing()
    {
        var gc = new GameObject("GameController").AddComponent<GameController>();
        var ui = new GameObject("UIControlInPlay").AddComponent<UIControlInPlay>();
        gc.thisRoot = ui.gameObject.AddComponent<UIRoot>();
        gc.uiComplete = Prefab<UIComplete>();
        gc.uiRate = Prefab<UIRate>();
        Fill(gc);

        var play = Child(ui, "UIPlay").AddComponent<UIPlay>();
        play.addSpeedTime = 0.5f;
        play.joyStick = Child(play, "joyStick");
        play.directionJoy = Child(play.joyStick.transform, "thumb").AddComponent<UIJoyStick>();
        play.gravity = Child(play, "gravity");
        play.gravity.AddComponent<GravityControl>();
        // Fill returns the component, so the blackScreen it has just created can start fully
        // transparent.
        Fill(play).blackScreen.alpha = 0f;
        Fill(Child(ui, "TurtorialManager").AddComponent<TurtorialManager>());
        Fill(new GameObject("AudioController").AddComponent<AudioController>());
        Fill(new GameObject("FXManager").AddComponent<FXManager>());
        new GameObject("BrakeMark").AddComponent<BrakeMark>();
        new GameObject("PlayAnimationWhenPause").AddComponent<PlayAnimationWhenPause>();
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();

        // Loads the middle waypoint line by prefixing "M" to the track's waypoint name; the bikes
        // and the sand patch are placed from this list.
        Vector3[] road = AIWayPointReader.getWayPoints("M" + TrackData.allTrack[GlobalData.currentTrackID].wayPointName);
        // dir points from the last waypoint to the first, the direction of travel across the
        // start, and side is horizontal and perpendicular to it.
        Vector3 dir = (road[0] - road[road.Length - 1]).normalized, side = Vector3.Cross(Vector3.up, dir);
        Ground("ground", Vector3.zero, 1000f);
        // An 8-unit sand square sits 10 units behind the first waypoint and 14 to the side, tagged
        // "Sand".
        Ground("sand", road[0] - dir * 10f + side * 14f, 8f).tag = "Sand";

        // Slot 0 is the player and slots 1 to 5 are AI; GameController takes the non-AI bike as
        // the player.
        gc.motos = new MotorController[6];
        for (int i = 0; i < 6; i++)
        {
            var bike = new GameObject(i == 0 ? "playerMoto" : "AIMoto" + i);
            bike.AddComponent<Rigidbody>().mass = 200f;
            var moto = gc.motos[i] = bike.AddComponent<MotorController>();
            moto.isAI = i > 0;
            moto.lowSpeedSteerAngle = 30f;
            moto.highSpeedSteerAngle = 30f;
            moto.axleFront = Axle(moto, "Front", 0.7f, out moto.wheelFront);
            moto.axlelBack = Axle(moto, "Back", -0.7f, out moto.wheelBack);
            Child(moto, "rear").AddComponent<RearFollowWheel>().target = moto.axlelBack;
            Fill(moto, "engineAudio");
            bike.AddComponent<AIControl>().enabled = moto.isAI;
            // Grid of rows of two, 5 units apart, starting 5 behind the first waypoint, with lanes
            // 2 units either side. For i = 3 the row is 1, so the bike sits 10 back, and i % 2 = 1
            // gives +2 to the side.
            bike.transform.position = road[0] - dir * (5f + 5f * (i / 2)) + side * (i % 2 * 4f - 2f);
            bike.transform.rotation = Quaternion.LookRotation(dir);
        }
    }

    static GameObject Ground(string name, Vector3 position, float size)
    {
        var box = new GameObject(name).AddComponent<BoxCollider>();
        box.transform.position = position;
        box.size = new Vector3(size, 1f, size);
        // The box is 1 unit high and its centre is lowered by half of that, so its top face sits
        // at the given position's height.
        box.center = new Vector3(0f, -0.5f, 0f);
        return box.gameObject;
    }

    /// <summary>
    /// Returns an axle child 0.5 up and at z along the bike, with a wheel child whose transform
    /// goes out through wheel.
    /// </summary>
    static Transform Axle(Component bike, string name, float z, out Transform wheel)
    {
        Transform axle = Child(bike, "axle" + name).transform;
        wheel = Child(axle, "wheel" + name).transform;
        axle.localPosition = new Vector3(0f, 0.5f, z);
        return axle;
    }

    // The host's rider: holds the throttle (full by default) and steers the player's bike at its next
    // waypoint, frame by frame until done() or the time is up.
    public static bool Ride(float seconds, Func<bool> done, float throttle = 1f, float dt = 1f / 30f)
    {
        // Each pass steps the engine by dt and stops on done() or when seconds run out; with the
        // defaults, 600 s is 18000 steps.
        for (float t = 0f; t < seconds && !done(); t += dt)
        {
            Host.Step(dt);
            var moto = GameObject.Find("playerMoto").GetComponent<MotorController>();
            // Takes the player's current target on the middle line in the bike's local space,
            // where x is sideways and z is forward.
            Vector3 target = moto.transform.InverseTransformPoint(moto.mWayPoints[moto.currentTargetCursor]);
            Input.axes["Vertical"] = throttle;
            // Steering is the target's bearing doubled and clamped: a target 15° to the right
            // gives about 0.52, and 30° or more gives full lock.
            Input.axes["Horizontal"] = Mathf.Clamp(Mathf.Atan2(target.x, target.z) * 2f, -1f, 1f);
        }
        // Returns whether done() held at the end, so false means the time ran out.
        return done();
    }
}
