using UnityEngine;

public class UIMoney : MonoBehaviour
{
    public static UIMoney instance;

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
