/*
 * Turns sideways device tilt into a steering value each frame: with sensitivity 2, an acceleration
 * x of 0.3 gives 0.6, clamped to ±1.
 */
using UnityEngine;

public class GravityControl : MonoBehaviour
{
    public static GravityControl instance;

    public float sensitivity = 2f;

    public float inputRatio;

    void Update()
    {
        inputRatio = Mathf.Clamp(Input.acceleration.x * sensitivity, -1f, 1f);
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
