/*
 * Static helper around one SoundManager component. Init finds or creates it; GetClip loads clips
 * from Resources under "Sounds/" and caches them by name. PlaySound puts an AudioSource on the
 * target and records it in sources, so Mute and UnMute can switch every known source at once. The
 * main sound plays on the manager's own object, which is kept across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	const string SOUND_PATH = "Sounds/";

	public Dictionary<string, AudioClip> sounds;

	public List<AudioSource> sources;

	public static bool MUTED = false;

    /// <summary>
    /// Caso for carregar a cena em sequencias năo precisa chamar Inti a cada cena
    /// </summary>
	private static bool inited = false;

	private List<AudioClip> _loopSounds;

	private static SoundManager _instance = null;

	/// <summary>
	/// Runs once per process, and again once the instance's object was destroyed; later scenes
	/// reuse the cached instance and dictionaries.
	/// </summary>
	public static void Init ()
	{
		if (!inited || _instance == null) {

			_instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;

			if (_instance == null) {
				_instance = new GameObject ().AddComponent<SoundManager> ();
			}

			// Both collections are replaced, so any clips and sources collected before a re-init
			// are dropped.
			_instance.sounds = new Dictionary<string, AudioClip> ();
			_instance.sources = new List<AudioSource> ();
			inited = true;
		}
	}

	public static void Mute ()
	{
		Init ();
		MUTED = true;

		foreach (AudioSource source in _instance.sources) {
			if (source != null) {
				source.mute = true;
			}
		}

		// The main source is set here as well because ReleaseSounds empties sources, which would
		// otherwise leave the music out of a later mute.
		if (_mainSound != null && _mainSound.audio != null) {
			_mainSound.audio.mute = true;
		}
	}

	public static void Mute (bool muted)
	{
		Flurry.LogEvent ("Mudo: " + muted.ToString ());
		if (muted) {
			Mute ();
		} else {
			UnMute ();
		}
	}

	public static void UnMute ()
	{
		Init ();
		MUTED = false;

		foreach (AudioSource source in _instance.sources) {
			if (source != null) {
					source.mute = false;
			}
		}

		if (_mainSound != null && _mainSound.audio != null) {
			_mainSound.audio.mute = false;
		}
	}

	public static void AddLibrary (AudioClip clip)
	{
		// Init is not called here, so it must have run first. A clip with an existing name
		// replaces the cached one.
		_instance.sounds [clip.name] = clip;
	}

	private static GameObject _mainSound;

	public static AudioSource PlaySound (GameObject target, string soundName, float volume, bool loop, float pitch)
	{
		Init ();

		// target.audio is the object's AudioSource component; one is added when missing so the
		// settings below have something to apply to.
		if (target.audio == null) {
			target.AddComponent (typeof(AudioSource));
		}

		target.audio.loop = loop;
		target.audio.volume = volume;
		target.audio.pitch = pitch;

		AudioClip audiClip = GetClip (soundName);

		// A looping clip becomes the source's own clip so it keeps playing until stopped.
		// PlayOneShot leaves source.clip unchanged and lets short sounds overlap.
		if (loop) {
			target.audio.clip = audiClip;
			target.audio.Play ();
		} else {
			target.audio.PlayOneShot (audiClip);
		}

		// A linear scan keeps each source in the list once, even when the same target plays many
		// sounds.
		if (!_instance.HasAudioSource (target.audio)) {
			_instance.sources.Add (target.audio);
		}

		// The global mute is applied after every play, so a newly created source also follows
		// MUTED.
		target.audio.mute = MUTED;

		return target.audio;
	}

	public static void StopMainSound ()
	{
		if(_mainSound != null && _mainSound.audio != null && _mainSound.audio.isPlaying)
			_mainSound.audio.Stop();
	}

	public static bool isPlaySoundOnMain()
	{
		if (_mainSound != null) {
			return _mainSound.audio.isPlaying;
		}

		return false;

	}

	public static void PlayMainSound (string soundName, float volume, bool loop, float pich)
	{
		Init ();
		if (_mainSound == null) {
			// Reusing the manager's object and marking it DontDestroyOnLoad keeps the music, and
			// the cached instance, alive across scene changes.
			_mainSound = _instance.gameObject;
			DontDestroyOnLoad (_mainSound);
		}
		
		PlaySound (_mainSound, soundName, volume, loop, pich);
	}
	
	public bool HasAudioSource (AudioSource audioSource)
	{
		foreach (AudioSource source in _instance.sources) {
			if (source == audioSource)
				return true;
		}

		return false;
	}
	
	public static void ReleaseSounds ()
	{
		_instance.StopAllCoroutines ();

		_instance.sources.Clear ();
		_instance.sounds.Clear ();
	}

	public static void PlaySound (GameObject target, string soundName, float volume, bool loop)
	{
		PlaySound (target, soundName, volume, loop, 1f);
	}
	
	public static AudioClip GetClip(string soundName)
	{
		
		// The cache key is clip.name, so a soundName with a subfolder such as "ui/click" is stored
		// as "click", and looking it up again goes back to Resources.
		if (!_instance.sounds.ContainsKey (soundName)) {

			AudioClip audio = Resources.Load (SOUND_PATH + soundName, typeof(AudioClip)) as AudioClip;

			if (audio != null) {
				AddLibrary (audio);
				return audio;
			}

			// The missing clip is logged and null is returned, and PlaySound then passes that null
			// on to the source.
			Debug.LogError (SOUND_PATH + soundName + " not found at Resources sounds folder");

			return null;	
		}

		return _instance.sounds [soundName];
	}
}
