using UnityEngine;

public class UIJoyStick : MonoBehaviour
{
    public float joyStickPosX;

    public void resetPos()
    {
        joyStickPosX = 0f;
    }
}
