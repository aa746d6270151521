using UnityEngine;

public class TurtorialManager : MonoBehaviour
{
    public static TurtorialManager instance;

    [HideInInspector]
    public bool isInTurtorial;

    public void onButtonClick()
    {
    }

    public void onHintBrake()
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
