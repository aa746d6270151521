/*
 * Scrolls horizontally by drag and selects the child nearest the view centre: with children 300
 * apart and the list at x = -600, child 2 at 600 is at distance 0.
 */
using UnityEngine;

public class MyScrollView : MonoBehaviour
{
    public int curSelectItem;

    void OnDrag(Vector2 delta)
    {
        transform.localPosition += new Vector3(delta.x, 0f, 0f);
        float nearest = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            float distance = Mathf.Abs(transform.localPosition.x + transform.GetChild(i).localPosition.x);
            if (distance < nearest)
            {
                nearest = distance;
                curSelectItem = i;
            }
        }
    }
}
