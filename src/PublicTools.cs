/*
 * Static helpers: float equality within 0.01, and a Vector3 reduced to (x, z).
 */
using UnityEngine;

public class PublicTools : MonoBehaviour {
		
	public static bool isFloatEqual(float a, float b)
	{
		if(Mathf.Abs(a-b)<0.01f)
		{
			return true;
		}
		
		return false;
	}
    
    
    public static Vector2 vector3ToVector2ExceptY(Vector3 temp)
    {
        return new Vector2(temp.x, temp.z);
    }
}
