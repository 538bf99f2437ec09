/*
 * Turns off this object's collider for timeLimit seconds so repeated button presses are blocked,
 * then turns it back on.
 */
using UnityEngine;

public class ButtonTriggerControl : MonoBehaviour {

	public float timeLimit;
	
	public void LimitButtonTrigger(){
		
		collider.enabled = false;
		
		Invoke("Restore",timeLimit);
	}
	
	private void Restore(){
		
		collider.enabled = true;
	}
}
