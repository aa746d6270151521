using UnityEngine;

public class UIExit : MonoBehaviour
{
    public static UIExit instance;

    public void onPlatfomFullScreenSmallClosed()
    {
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
