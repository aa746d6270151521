using UnityEngine;

public class UIExit : MonoBehaviour
{
    public static UIExit instance;

    public UIButton btYes;

    public UIButton btNo;

    public void onPlatfomFullScreenSmallClosed()
    {
        btYes.isEnabled = true;
        btNo.isEnabled = true;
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
