/*
 * After Rotate is called, spins the object about its own Y axis at -5 degrees per second until
 * Reset zeroes the local rotation.
 */
using UnityEngine;

public class CameraRotate : MonoBehaviour {

	private Transform myTransform;
	private bool rotating = false;
	
	void Start(){
		
		myTransform = transform;
	}
	
	public void Rotate(){
		
		rotating = true;
	}
	
	public void Reset(){
		
		rotating = false;
		
		transform.localEulerAngles = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
	
		if (rotating == true){
			
			myTransform.Rotate(0, Time.deltaTime * -5f, 0);
		}
	}
}
