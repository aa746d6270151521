using UnityEngine;

public class GravityControl : MonoBehaviour
{
    public static GravityControl instance;

    public float inputRatio;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
