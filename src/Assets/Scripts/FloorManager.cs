/*
 * Keeps floor objects in the order they were added and hides older ones, so only the 15 newest
 * stay active: the 16th add hides index 0, the 17th hides index 1. Reset forgets the floors
 * without changing whether they are active.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorManager : MonoBehaviour {

	private int nowFloorCount = 0;
	private List<GameObject> floorGOs = new List<GameObject>();

	public void Reset(){
		
		nowFloorCount = 0;
		floorGOs.Clear ();
	}
	
	public void AddFloor(GameObject floorGO){
		
		floorGOs.Add (floorGO);
		
		nowFloorCount += 1;

		if (nowFloorCount - 16 >= 0) {

			HideFloor(nowFloorCount - 16);
		}
	}

	public void ShowAllFloors(){

		foreach (GameObject floorGO in floorGOs) {

			floorGO.SetActive(true);
		}
	}
	
	private void HideFloor(int index){

		floorGOs [index].SetActive (false);
	}
}
