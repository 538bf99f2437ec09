using UnityEngine;

public class GameFrameSetting : MonoBehaviour {

	public int frameRate = 60;

	// Use this for initialization
	void Start () 
	{
		// Applied once at Start, so changing frameRate afterwards has no effect.
		Application.targetFrameRate = frameRate;
	}
}
