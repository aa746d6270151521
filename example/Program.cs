// The host: starts the game and plays it as a player would, printing what the game shows.
// Usage: dotnet run --project example -- [track 0-8]
using System;
using UnityEngine;

// The track index comes from the first argument and defaults to 0; a non-numeric argument makes
// int.Parse throw.
int track = args.Length > 0 ? int.Parse(args[0]) : 0;
Scenes.Start();
while (Application.loadedLevelName != "MainMenu") Host.Step();
Host.Step();
Console.WriteLine("Main menu");

MainMenuGameControl.instance.setState(GameState.QuickStart);
Host.Step();
var list = UIQuickStart.instance.myscrollview;
// The list starts at x = 0, so dragging by -track * TrackSpacing centres that track: for track 2
// the list moves to -600, where child 2 at 600 is nearest.
UICamera.Drag(list.gameObject, new Vector2(-track * Scenes.TrackSpacing, 0f));
Console.WriteLine("Quick start: track " + list.curSelectItem);
UICamera.Click(UIQuickStart.instance.NextBtn);
Host.Step();
Console.WriteLine("Racing on " + TrackData.allTrack[GlobalData.currentTrackID].wayPointName + ", " + GlobalData.laps + " lap");

// shown holds the last whole second printed, so the HUD line prints at most once per second of
// level time.
int shown = 0;
Scenes.Ride(600f, () =>
{
    var hud = UIPlay.instance;
    if ((int)Time.timeSinceLevelLoad > shown && hud.gameObject.active)
    {
        shown = (int)Time.timeSinceLevelLoad;
        Console.WriteLine($"{hud.speedValue.text}  time {hud.timeValue.text}  rank {hud.rank.text}  lap {hud.lapsValue.text}");
    }
    // Riding stops once the completion screen exists, or after 600 seconds.
    return UIComplete.instance != null;
});
Console.WriteLine($"Result: rank {UIComplete.instance.rank.text}, time {GameController.instance.levelTime:F1} s, best speed {GameData.bestSpeed} km/h");
