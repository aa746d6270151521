using UnityEngine;

public class BrakeMark : MonoBehaviour
{
    public static BrakeMark instance;

    public float markSectionLength = 0.5f;
    [HideInInspector]
    public int markSectionCount;
    [HideInInspector]
    public bool hasInitMesh;

    public void initMesh()
    {
    }

    public void addPoint(Vector3 point, Vector3 sidewaysDir)
    {
    }

    public void updateMesh()
    {
    }

    public void stopUpdate()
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
