using UnityEngine;

public class MyScrollView : MonoBehaviour
{
    public int curSelectItem;
}
