using UnityEngine;

public class UIExit : MonoBehaviour
{
    public static UIExit instance;

    public UIButton btYes;

    public UIButton btNo;

    public void show()
    {
        transform.parent = UIControlInMainMenu.instance.transform;
        setControl(false);
        Platform.showFullScreenSmallExit();
    }

    public void onPlatfomFullScreenSmallClosed()
    {
        setControl(true);
    }

    void setControl(bool isEnabled)
    {
        btYes.isEnabled = isEnabled;
        btNo.isEnabled = isEnabled;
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
