/*
 * Static helpers that create a new GameObject holding an AudioSource, set its clip, minDistance,
 * volume and pitch, play it and return the source. The one-shot variants destroy the object after
 * clip.length / |pitch| seconds: a 2 s clip at pitch 0.5 lives 4 s. The AsChild variants parent
 * the object to father so the sound moves with it.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
	
	public static AudioSource PlayAudioClip_OneShot(AudioClip clip,	Vector3 position,float minDistance,float volume,float pitch = 1f){
		
		GameObject go = new GameObject("One shot audio");
		go.transform.position = position;
		
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.minDistance = minDistance;
		source.volume = volume;
		source.pitch = pitch;
		
		source.Play ();
		
		// A negative pitch plays the clip backwards, and Abs keeps the lifetime positive.
		Destroy (go, clip.length / Mathf.Abs(pitch));
		
		return source;
	}
	
	public static AudioSource PlayAudioClip_OneShotAsChild(AudioClip clip,	Transform father,float minDistance,float volume,float pitch = 1f){

		GameObject go = new GameObject("One shot audio");
		go.transform.position = father.position;
		go.transform.parent = father;

		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.minDistance = minDistance;
		source.volume = volume;
		source.pitch = pitch;

		source.Play ();

		Destroy (go, clip.length / Mathf.Abs(pitch));

		return source;
	}
	
	/// <summary>
	/// Nothing destroys this object; the caller owns it and must destroy it or its parent.
	/// </summary>
	public static AudioSource PlayAudioClip_LoopAsChild(AudioClip clip,	Transform father,float minDistance,float volume,float pitch = 1f){

		GameObject go = new GameObject("One shot audio");
		go.transform.position = father.position;
		go.transform.parent = father;

		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.minDistance = minDistance;
		source.volume = volume;
		source.pitch = pitch;

		source.loop = true;

		source.Play ();

		return source;
	}
}
