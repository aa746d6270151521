using UnityEngine;

public class UIJoyStick : MonoBehaviour
{
    public float radius = 60f;

    public float joyStickPosX;

    private float offsetX;

    void OnDrag(Vector2 delta)
    {
        if (enabled)
        {
            offsetX = Mathf.Clamp(offsetX + delta.x, -radius, radius);
            transform.localPosition = new Vector3(offsetX, 0f, 0f);
            joyStickPosX = offsetX / radius;
        }
    }

    void OnPress(bool isPressed)
    {
        if (!isPressed)
        {
            resetPos();
        }
    }

    public void resetPos()
    {
        offsetX = 0f;
        joyStickPosX = 0f;
        transform.localPosition = Vector3.zero;
    }
}
