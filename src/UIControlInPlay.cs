using UnityEngine;

public class UIControlInPlay : MonoBehaviour
{
    public static UIControlInPlay instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
