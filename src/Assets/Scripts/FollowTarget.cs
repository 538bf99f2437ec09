/*
 * Copies the target's world position in LateUpdate, which runs after every Update has moved the
 * target.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {
	
	private Transform myTransform;
	
	public Transform target;
	
	void Start(){
		
		myTransform = transform;
	}
		
	void LateUpdate() {
			
		myTransform.position = target.position;
	}
}
