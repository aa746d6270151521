/*
 * Checks two scene scripts through the same test host: PlayAnimationWhenPause, which moves
 * animation states on real time while the game time scale is 0, and RearFollowWheel, which turns a
 * part away from its target. Parallel test runs are turned off for the assembly because the host,
 * time and game settings are static and shared by every test class.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneScriptTests
{
    public SceneScriptTests()
    {
        // Each test gets a new instance, so the host starts fresh for each test.
        Host.Reset();
    }

    /// <summary>
    /// Sets the time scale to 0 and takes one 0.1 s step, so the component has had its first update
    /// before a test plays anything.
    /// </summary>
    static PlayAnimationWhenPause Player()
    {
        var player = new GameObject("PlayAnimationWhenPause").AddComponent<PlayAnimationWhenPause>();
        Time.timeScale = 0f;
        Host.Step(0.1f);
        return player;
    }

    [Fact]
    public void PausedAnimationRunsOnRealTimeAndEndsOnce()
    {
        var player = Player();
        var anim = new AnimationState { length = 0.5f, wrapMode = WrapMode.Once };
        int ended = 0;
        player.playAnimation(anim, a => ended++);
        Assert.True(anim.enabled);

        // After 0.3 s the 0.5 s clip is at about 0.3 s and not ended. After 0.8 s it has ended
        // once, is disabled and rewound, and game time is still 0 because the time scale is 0.
        Host.Run(0.3f, 0.1f);
        Assert.InRange(anim.time, 0.29f, 0.31f);
        Assert.Equal(0, ended);

        Host.Run(0.5f, 0.1f);
        Assert.Equal(1, ended);
        Assert.False(anim.enabled);
        Assert.Equal(0f, anim.time);
        Assert.Equal(0f, Time.time);
    }

    [Fact]
    public void AnimationPlayedBeforeFirstUpdateStartsFromItsBeginning()
    {
        // Five seconds pass before the component exists, yet one 0.1 s step moves the clip only
        // 0.1 s, so the time before it was added is not counted.
        Host.Run(5f, 0.1f);
        var player = new GameObject("PlayAnimationWhenPause").AddComponent<PlayAnimationWhenPause>();
        var anim = new AnimationState { length = 1f, wrapMode = WrapMode.Once };
        player.playAnimation(anim);

        Host.Step(0.1f);
        Assert.InRange(anim.time, 0.09f, 0.11f);
    }

    [Fact]
    public void LoopingAnimationKeepsGoingUntilStopped()
    {
        var player = Player();
        var loop = new AnimationState { length = 0.2f, wrapMode = WrapMode.Loop };
        var stopped = new AnimationState { length = 5f };
        int ended = 0;
        player.playAnimation(loop);
        player.playAnimation(stopped, a => ended++);

        // The 0.2 s loop plays on past its length and still reads about 1 s after 1 s; stopping
        // the other clip calls its callback once and disables it.
        Host.Run(1f, 0.1f);
        Assert.True(loop.enabled);
        Assert.InRange(loop.time, 0.99f, 1.01f);

        player.stopAnimation(stopped);
        Assert.Equal(1, ended);
        Assert.False(stopped.enabled);
    }

    [Fact]
    public void RearPartTurnsAwayFromItsTarget()
    {
        var bike = new GameObject("bike");
        var target = Scenes.Child(bike.transform, "front").transform;
        var rear = Scenes.Child(bike.transform, "rear").AddComponent<RearFollowWheel>();
        rear.target = target;
        // A target 1 unit ahead turns the rear to face -z, and a target on +x turns it to face -x.
        target.localPosition = new Vector3(0f, 0f, 1f);
        Host.Step();
        Assert.Equal(Vector3.forward * -1f, rear.transform.forward);

        target.localPosition = new Vector3(1f, 0f, 0f);
        Host.Step();
        Assert.Equal(Vector3.right * -1f, rear.transform.forward);
    }
}
