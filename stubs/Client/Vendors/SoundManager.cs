// Stand-in for AntiLunchBox's Sound Manager Pro (SoundManager): no audio is played; it keeps the music volume the game sets (the sound button reads it back).
using UnityEngine;

public static class SoundManager
{
	public static float MusicVolume = 1f;

	public static void PlaySFX(string clipName, bool looping = false, float delay = 0f) { }

	public static void Play(AudioClip clip, bool loop) { }

	public static void PlayConnection(string levelName, bool immediately, int index) { }

	public static void SetVolumeMusic(float volume)
	{
		MusicVolume = volume;
	}

	public static float GetVolumeMusic()
	{
		return MusicVolume;
	}

	public static void SetVolumeSFX(float volume) { }
}
