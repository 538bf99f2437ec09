/*
 * Registers sound-effect clips with AudioCenter by name once in Start and keeps the returned ids.
 * It plays them only while GameOptions.SoundEffect is 1: touch and put-down sounds are picked at
 * random, grid-moving sounds in turn.
 */
using UnityEngine;

public class GameAudio : MonoBehaviour {

	public AudioClip bgm;
	public AudioClip enterMainMenuSound;
	public AudioClip[] touchSquareSounds;
	public AudioClip[] putDownSquareSounds;
	public AudioClip[] squareMovingInTheGridSounds;
	public AudioClip floorUpSounds;
	public AudioClip perfectSound;

	private int[] touchSquareSoundsIndex;
	private int[] putDownSquareSoundsIndex;
	private int[] squareMovingInTheGridSoundsIndex;
	private int floorUpSoundsIndex;
	private int perfectSoundIndex;

	private int movingIndex = 0;

	public void Reset()
	{
		
	}

	/// <summary>
	/// The play methods index these arrays, so Start must run before any of them.
	/// </summary>
	private void Start()
	{
		touchSquareSoundsIndex = new int[touchSquareSounds.Length];
		putDownSquareSoundsIndex = new int[putDownSquareSounds.Length];
		squareMovingInTheGridSoundsIndex = new int[squareMovingInTheGridSounds.Length];
	
		for(int i = 0; i < touchSquareSounds.Length; i++)
		{
			touchSquareSoundsIndex[i] = AudioCenter.loadSound(touchSquareSounds[i].name);
		}
		for(int i = 0; i < putDownSquareSounds.Length; i++)
		{
			putDownSquareSoundsIndex[i] = AudioCenter.loadSound(putDownSquareSounds[i].name);
		}
		for(int i = 0; i < squareMovingInTheGridSounds.Length; i++)
		{
			squareMovingInTheGridSoundsIndex[i] = AudioCenter.loadSound(squareMovingInTheGridSounds[i].name);
		}
		floorUpSoundsIndex = AudioCenter.loadSound(floorUpSounds.name);
		perfectSoundIndex = AudioCenter.loadSound(perfectSound.name);
	}

	public void PlayTouchSquareSound()
	{
		// Random.Range with ints excludes the upper bound, so any clip in the array can be chosen.
		if(GameOptions.SoundEffect == 1)
			AudioCenter.playSound(touchSquareSoundsIndex[Random.Range(0, touchSquareSoundsIndex.Length)]);
	}

	public void PlayPutDownSquareSound()
	{
		if(GameOptions.SoundEffect == 1)
			AudioCenter.playSound(putDownSquareSoundsIndex[Random.Range(0, putDownSquareSoundsIndex.Length)]);
	}

	public void PlaySquareMovingInTheGridSound()
	{
		if(GameOptions.SoundEffect == 1)
		{
			// The index moves on before playing, so with three clips the order is 1, 2, 0, 1; with
			// one clip it stays at 0.
			movingIndex++;
			movingIndex = movingIndex > squareMovingInTheGridSoundsIndex.Length-1? 0 : movingIndex;
			AudioCenter.playSound(squareMovingInTheGridSoundsIndex[movingIndex], 0.6f);
		}
	}

	public void PlayFloorUpSound()
	{
		if(GameOptions.SoundEffect == 1)
			AudioCenter.playSound(floorUpSoundsIndex);
	}

	public void PlayPerfectSound()
	{
		// Plays through a temporary AudioSource at the world origin, not through AudioCenter.
		if(GameOptions.SoundEffect == 1)
			AudioSource.PlayClipAtPoint(perfectSound, Vector3.zero);
	}
}
