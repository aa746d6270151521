using UnityEngine;

public class AIControl : MonoBehaviour
{
    public void init()
    {
    }

    public void getCurrentRoad()
    {
    }
}
