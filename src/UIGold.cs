using UnityEngine;

public class UIGold : MonoBehaviour
{
    public static UIGold instance;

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
