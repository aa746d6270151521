using UnityEngine;

public class RearFollowWheel : MonoBehaviour {
	
	public Transform target;
	
	Transform myTransform;
	
	Vector3 direction = new Vector3();
	Quaternion tempRot = new Quaternion();
	// Use this for initialization
	void Start () {
		myTransform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		direction = myTransform.localPosition - target.localPosition;
		tempRot =  Quaternion.LookRotation(direction);
		myTransform.localRotation = tempRot;
	}
}
