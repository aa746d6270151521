using UnityEngine;

public static partial class Scenes
{
    static void Racing()
    {
        new GameObject("GameController").AddComponent<GameController>();
    }
}
