/*
 * Keeps audio clips, loaded by name from Resources/Sounds, in one dictionary that every call
 * shares. It plays them through two sources on a single object: a looping one for music and one
 * for one-shot sounds. Each play or volume call first rebuilds the sources if they are gone. A
 * name must be loaded before it is played, or the dictionary lookup throws.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AudioManager
{
	private static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	private static AudioSource music;
	private static AudioSource sound;

	public static void Load(string[] names)
	{
		// Loading a name again replaces its clip; a missing resource is stored as null.
		foreach (string name in names) clips[name] = Resources.Load("Sounds/" + name) as AudioClip;
	}

	// The scene is rebuilt between runs while the clips stay, so the sources are made again when gone.
	private static void MakeSources()
	{
		if (!music)
		{
			GameObject source = new GameObject("AudioManager");
			music = source.AddComponent<AudioSource>();
			music.loop = true;
			sound = source.AddComponent<AudioSource>();
		}
	}

	public static void PlayMusic(string name, int startTime, bool restart)
	{
		MakeSources();
		// Without restart, asking for the clip that is already playing leaves it running where it
		// is; in every other case the clip starts at startTime seconds.
		if (!restart && music.isPlaying && music.clip == clips[name]) return;
		music.clip = clips[name];
		music.time = startTime;
		music.Play();
	}

	public static void PlaySound(string name)
	{
		MakeSources();
		sound.PlayOneShot(clips[name]);
	}

	public static void SetMusicVolume(float volume)
	{
		MakeSources();
		music.volume = volume;
	}
}
