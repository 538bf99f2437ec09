/*
 * Each LateUpdate sets local X to the target's local X times distance / ldrag.separationDistance,
 * and pins Y at 0 and Z at -60000.
 */
using UnityEngine;

public class FollowTargetRate2 : MonoBehaviour {
	
	private Transform myTransform;
	
	public Transform target;

	public LDrag ldrag;
	
	public float rate;

	public float distance;
	
	void Start(){
		
		myTransform = transform;
	}
	
	void LateUpdate() {
		
		myTransform.localPosition = new Vector3(distance / ldrag.separationDistance * target.localPosition.x, 0, -60000f);
	}
}
