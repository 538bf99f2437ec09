/*
 * Until the Over5 flag is set, returns true once floorCount reaches 8 and sets the flag. After
 * that it adds floorCount to RateFloor, returning true and zeroing it when the total reaches 20.
 */
using UnityEngine;

public class GameRateSystem : MonoBehaviour {

	public bool IsNeedOpenRateWindows(int floorCount){
		if (PlayerPrefs.GetInt ("Over5") == 0) {
			if (floorCount >= 8) {
				PlayerPrefs.SetInt("Over5",1);
				PlayerPrefs.Save();
				return true;
			} else {
				return false;
			}
		} else {
			int rateFloor = PlayerPrefs.GetInt("RateFloor");
			rateFloor+=floorCount;
			if(rateFloor>=20){
				PlayerPrefs.SetInt("RateFloor",0);
				PlayerPrefs.Save();
				return true;
			} else {
				PlayerPrefs.SetInt("RateFloor",rateFloor);
				PlayerPrefs.Save();
				return false;
			}
		}
	}
}
