using UnityEngine;

public static partial class Scenes
{
    static void MainMenu()
    {
        new GameObject("MainMenuGameControl").AddComponent<MainMenuGameControl>();
    }
}
