using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds from Resources/Audio.
/// </summary>
public class SlotsAudioManager
{
	private static SlotsAudioManager instance;

	private System.Random Random = new System.Random();

	public static SlotsAudioManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SlotsAudioManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Plays one clip of the set, chosen at random.
	/// </summary>
	public void PlayFromSet(List<string> clipNames)
	{
		this.Play(Resources.Load("Audio/" + clipNames[this.Random.Next(clipNames.Count)]) as AudioClip);
	}

	public void Play(AudioClip clip)
	{
		this.Play(clip, 1f, 0f, clip.length);
	}

	/// <summary>
	/// Returns how long the clip plays: its length, cut at maxLength.
	/// </summary>
	public float Play(AudioClip clip, float volume, float delay, float maxLength)
	{
		float length = Math.Min(clip.length, maxLength);
		Debug.Log("Playing " + clip.name + " at volume " + volume + " after " + delay + "s for " + length + "s");
		return length;
	}
}
