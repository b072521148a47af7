using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton holding the game's sounds; Play plays the clip of that name once through the AudioSource on its
/// object.
/// </summary>
public class SoundManager : MonoBehaviour {
	public List<AudioClip> clips = new List<AudioClip>();

	public static SoundManager instance = null;

	public static SoundManager GetInstance() {
		return instance;
	}

	void Awake() {
		if(GetInstance() == null) {
			instance = this;
		}
	}

	public static void Play(string name) {
		var clip = GetInstance().clips.Find(c => c.name == name);
		if(clip != null) {
			GetInstance().GetComponent<AudioSource>().PlayOneShot(clip);
		}
	}
}
