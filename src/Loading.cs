using UnityEngine;

public class Loading : MonoBehaviour
{
    public static bool hasGet100 = false;

    public static void loadLevel(string name)
    {
        Application.LoadLevel(name);
    }
}
