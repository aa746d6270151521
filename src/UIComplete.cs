using UnityEngine;

public class UIComplete : MonoBehaviour
{
    public static UIComplete instance;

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
