/*
 * Builds a strip mesh for brake marks. addPoint pushes a vertex half markWidth to each side of a
 * point, and updateMesh joins each pair to the next with two triangles. initMesh starts a new
 * empty mesh, and updateMesh needs it first because mesh is null until then; stopUpdate only
 * clears hasInitMesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class BrakeMark : MonoBehaviour
{
    public static BrakeMark instance;

    public float markSectionLength = 0.5f;
    public float markWidth = 0.2f;
    [HideInInspector]
    public int markSectionCount;
    [HideInInspector]
    public bool hasInitMesh;
    [HideInInspector]
    public Mesh mesh;

    private List<Vector3> points = new List<Vector3>();

    public void initMesh()
    {
        mesh = new Mesh();
        points.Clear();
        markSectionCount = 0;
        hasInitMesh = true;
    }

    public void addPoint(Vector3 point, Vector3 sidewaysDir)
    {
        points.Add(point - sidewaysDir * (markWidth * 0.5f));
        points.Add(point + sidewaysDir * (markWidth * 0.5f));
    }

    public void updateMesh()
    {
        // Points come in pairs, and each pair after the first adds a quad of two triangles. For
        // example, 6 points make 2 quads, which is 12 indices, matching (6 − 2) * 3; with 0 or 2
        // points the array is empty.
        int[] triangles = new int[Mathf.Max(0, points.Count - 2) * 3];
        for (int i = 0; i + 3 < points.Count; i += 2)
        {
            int t = i * 3;
            triangles[t] = i;
            triangles[t + 1] = i + 2;
            triangles[t + 2] = i + 1;
            triangles[t + 3] = i + 1;
            triangles[t + 4] = i + 2;
            triangles[t + 5] = i + 3;
        }
        mesh.Clear();
        mesh.vertices = points.ToArray();
        mesh.triangles = triangles;
    }

    public void stopUpdate()
    {
        hasInitMesh = false;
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
