using UnityEngine;

public class UISelectMoto : MonoBehaviour
{
    public static UISelectMoto instance;

    public UIButton btNext;

    public void enableControl()
    {
    }

    public void disableControl()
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
