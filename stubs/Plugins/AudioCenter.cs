// Stand-in for the AudioCenter native audio plug-in: loading gives an id, playing makes no sound.
public static class AudioCenter {
	private static int loaded;

	public static int loadSound(string name) {
		return loaded++;
	}

	public static void playSound(int soundId, float volume = 1f) {}
}
