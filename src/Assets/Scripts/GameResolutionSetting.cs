/*
 * On Awake, stretches a 720x1280 base to the display's aspect ratio and, if that width is below
 * the screen width, applies it fullscreen. The static fields keep the size for later instances;
 * for example, a 1080x2340 screen gives 720x1560.
 */
using UnityEngine;

public class GameResolutionSetting : MonoBehaviour 
{
	static int scaleWidth = 0;
	static int scaleHeight;
	void Awake(){
		SetGameResolution();
	}
	private static void SetGameResolution(){
		if(scaleWidth == 0 && scaleHeight == 0){
			int screenWidth = Screen.currentResolution.width;
			int screenHeight = Screen.currentResolution.height;
			
			int width = 720;
			int height = 1280;
			float f = (float)width/height;
			float f2 = (float)screenWidth/screenHeight;
			
			if(f < f2){
				width = Mathf.FloorToInt(height*f2);
			}
			else if(f > f2){
				height = Mathf.FloorToInt(width/f2);
			}
			
			float disWidgth = (float)width/screenWidth;
			if(disWidgth < 1){
				scaleWidth = width;
				scaleHeight = height;
			}			
		}

		if (scaleWidth > 0 && scaleHeight > 0) {
			// The width moves by one, from even to odd or odd to even, so on each later call the
			// static value flips back.
			if (scaleWidth%2 ==0) {
				scaleWidth++;
			} else {
				scaleWidth--;
			}
			Screen.SetResolution (scaleWidth, scaleHeight, true);
		}
	}
}
