// Stand-in for AntiLunchBox's Sound Manager Pro (SoundManager): no audio is played; it records what the game plays and the volumes it sets.
using System.Collections.Generic;
using UnityEngine;

public static class SoundManager
{
	public static readonly List<string> SFX = new List<string>();
	public static readonly List<string> Music = new List<string>();
	public static float MusicVolume = 1f;
	public static float SFXVolume = 1f;

	public static void PlaySFX(string clipName, bool looping = false, float delay = 0f)
	{
		SFX.Add(clipName);
	}

	public static void Play(AudioClip clip, bool loop)
	{
		Music.Add(clip == null ? null : clip.name);
	}

	public static void PlayConnection(string levelName, bool immediately, int index)
	{
		Music.Add(levelName);
	}

	public static void SetVolumeMusic(float volume)
	{
		MusicVolume = volume;
	}

	public static float GetVolumeMusic()
	{
		return MusicVolume;
	}

	public static void SetVolumeSFX(float volume)
	{
		SFXVolume = volume;
	}
}
