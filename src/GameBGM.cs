/*
 * Plays background music on an AudioSource it adds to itself, fading the volume up at the start
 * and down before a stop or a track change. The isVolumeUping and isVolumeDowning flags let a new
 * fade cut the opposite one short. A track change while music plays fades out first, then calls
 * PlayBGM again.
 */
using UnityEngine;
using System.Collections;

public class GameBGM : MonoBehaviour {

	private AudioSource myAudioSource;
	[SerializeField]
	private bool isVolumeUping = false;
	[SerializeField]
	private bool isVolumeDowning = false;

	public delegate void DelegatePlay(AudioClip bgmAudioClip, float maxVolume, bool loop);

	private void Awake()
	{
		myAudioSource = gameObject.AddComponent<AudioSource>();
	}

	private void Pause()
	{
		myAudioSource.Pause();
	}

	public void Stop()
	{
		myAudioSource.Stop();
	}

	public void FadeOutStop()
	{
		StartCoroutine(VolumeDown());
	}

	public void CutBGM(DelegatePlay delegatePlay, AudioClip bgmAudioClip, float maxVolume, bool loop)
	{
		StartCoroutine(VolumeDown(delegatePlay, bgmAudioClip, maxVolume, loop));
	}

	public void PlayBGM(AudioClip bgmAudioClip, float maxVolume, bool loop)
	{
		if(GameOptions.BGM == 1)
		{
			if(myAudioSource.isPlaying)
			{
				// After the fade, Stop leaves the source idle, so the second PlayBGM call takes
				// the start branch.
				CutBGM(new DelegatePlay(PlayBGM), bgmAudioClip, maxVolume, loop);
			}
			else
			{
				// Volume rises by the frame time, about one unit per second, up to maxVolume. A
				// new AudioSource starts at volume 1, so a first play with maxVolume 1 has no
				// ramp.
				StartCoroutine("VolumeUp", maxVolume);

				myAudioSource.clip = bgmAudioClip;
				myAudioSource.loop=loop;
				myAudioSource.Play();
			}
		}
	}

	IEnumerator VolumeUp(float maxVolume)
	{
		if(isVolumeDowning)
		{
			isVolumeDowning = false;
		}

		isVolumeUping = true;
		
		float volume = myAudioSource.volume;
		while(volume < maxVolume)
		{
			volume += Time.deltaTime;
			volume = volume > maxVolume ? maxVolume:volume;
			myAudioSource.volume = volume;

			yield return null;
			if(isVolumeDowning)	break;
		}

		isVolumeUping = false;
	}

	IEnumerator VolumeDown(DelegatePlay delegatePlay, AudioClip bgmAudioClip, float maxVolume, bool loop)
	{	
		if(isVolumeUping)
		{
			isVolumeUping = false;
		}

		isVolumeDowning = true;

		float volume = myAudioSource.volume;
		while(volume > 0)
		{
			volume -= Time.deltaTime;
			volume = volume < 0 ? 0 : volume;
			myAudioSource.volume = volume;

			yield return null;
			if(isVolumeUping)	break;
		}

		isVolumeDowning = false;

		// If a fade-up started during the fade-out, the old track is neither stopped nor replaced.
		if(!isVolumeUping)
		{
			Stop();
			delegatePlay(bgmAudioClip, maxVolume, loop);
		}
	}

	IEnumerator VolumeDown()
	{
		if(isVolumeUping)
		{
			isVolumeUping = false;
		}
		
		isVolumeDowning = true;
		
		float volume = myAudioSource.volume;
		while(volume > 0)
		{
			volume -= Time.deltaTime;
			volume = volume < 0 ? 0 : volume;
			myAudioSource.volume = volume;
			
			yield return null;
			if(isVolumeUping)	break;
		}
		
		isVolumeDowning = false;

		// Unlike the callback version, this stops the source even when a fade-up cut the loop
		// short.
		Stop();
	}
}
