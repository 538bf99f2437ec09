/*
 * Keeps a static cache of five integer settings backed by PlayerPrefs. LoadData fills the cache
 * once per process, guarded by wasInitialized. Each setter updates the cache and writes the same
 * value to PlayerPrefs at once. Before LoadData runs, every getter returns 0.
 */
using UnityEngine;

public class GameOptions : MonoBehaviour {

	private static bool wasInitialized;
	private static int _gameFrameRate;//fps
	private static int _imageQuality;//pixelLightCount
	private static int _bgm;//audioManager.BGM
	private static int _soundEffect;//audioManager.SoundEffect
	private static int _shadow;//yes or no

	//只執行一次
	public static void LoadData () {
		if(!wasInitialized) {
			wasInitialized = true;
			// Sound effect and BGM default to 1 when no key exists. Frame rate, image quality and
			// shadow default to 0.
			_soundEffect = PlayerPrefs.GetInt("SoundEffect", 1);
			_bgm = PlayerPrefs.GetInt("BGM", 1);
			_gameFrameRate = PlayerPrefs.GetInt("GameFrameRate");
			_imageQuality = PlayerPrefs.GetInt("ImageQuality");
			_shadow = PlayerPrefs.GetInt("Shadow");
		}
	}

	public static int GameFrameRate {
		get { return _gameFrameRate; }
		set {
			_gameFrameRate = value;
			PlayerPrefs.SetInt("GameFrameRate", _gameFrameRate);
		}
	}

	public static int ImageQuality {
		get { return _imageQuality; }
		set {
			_imageQuality = value;
			PlayerPrefs.SetInt("ImageQuality", _imageQuality);
		}
	}

	public static int BGM {
		get { return _bgm; }
		set {
			_bgm = value;
			PlayerPrefs.SetInt("BGM", _bgm);
		}
	}

	public static int SoundEffect {
		get { return _soundEffect; }
		set {
			_soundEffect = value;
			PlayerPrefs.SetInt("SoundEffect", _soundEffect);
		}
	}

	public static int Shadow {
		get { return _shadow; }
		set {
			_shadow = value;
			PlayerPrefs.SetInt("Shadow", _shadow);
		}
	}
	
}
