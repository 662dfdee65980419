using UnityEngine;
using System.Collections;

/// <summary>
/// One per entry of AudioManager.AudioNames, each paired with its own AudioSource on the same
/// GameObject.
/// </summary>
public class AudioItem : MonoBehaviour
{
	
	#region Fields
	
	public AudioClip clip;

	public AudioSource source;

	public string folder;

	public int index;

	private bool _loop;
	
	private bool _mute;
	
	private string _name;

	private AudioItemState _state;
	
	private AudioItemState _lastState;
	
	#endregion
	
	#region Properties
	
	public float Volume
	{ 
		get{ return source.volume; }
		set
		{
			// Clamps to [0,1]: 1.3 becomes 1, -0.2 becomes 0.
			float volumeChecked = (value) > 1f ? 1f : (value < 0f) ? 0f : value;
			source.volume = volumeChecked;
			// At or below 0.001 counts as silence, which also overrides a Fading state with Paused
			// or Stopped.
			if(volumeChecked <= 0.001f)
			{
				source.volume = 0;
				State = source.isPlaying
					? AudioItemState.Paused : AudioItemState.Stopped;
			}
		}
	}

	public string Name
	{ 
		get { return _name; }
		set { _name = value; }
	}
	
	public bool Loop
	{ 
		get { return _loop; }
		set 
		{ 
			_loop = value; 
			source.loop = _loop;
		}
	}
	
	public AudioItemState State
	{ 
		get { return _state; }
		set
		{
			// The previous state is recorded on every assignment, even when the value is
			// unchanged.
			_lastState = _state;
			_state = value;
		}
	}

	public AudioItemState LastState { get { return _lastState; } }
	
	public bool isMuted { get { return _mute; } }
	
	#endregion
	

	#region Actions
	
	/// <summary>
	/// Starts playing the audio
	/// </summary>
	public void Play(float delay = 0f)
	{
		// Calls while Playing are ignored, so a new delay does not restart the clip.
		if(State != AudioItemState.Playing)
		{
			CancelInvoke("ChangeStateToStopped");
			State = AudioItemState.Playing;
			CheckAndLoadAudioClip();
			source.PlayDelayed(delay);
			source.mute = isMuted;
			// The stop timer runs the delay plus clip.length seconds from now.
			if(!Loop) 
				Invoke( "ChangeStateToStopped", clip.length + delay );
		}
	}
	
	private void ChangeStateToStopped()
	{
		State = AudioItemState.Stopped;
	}

	/// <summary>
	/// Stops the audio
	/// </summary>
	public void Stop()
	{
		CancelInvoke ("ChangeStateToStopped");
		// The fade is stopped so it cannot set the state back to Playing after Stop.
		StopCoroutine("VolumeFader");
		CheckAndLoadAudioClip();
		source.Stop();
		State = AudioItemState.Stopped;
	}
	
	/// <summary>
	/// Mutes the audioSource
	/// </summary>
	public void Mute(bool mute = true)
	{
		_mute = mute;
		if(source != null) 
			source.mute = mute;
	}
	
	/// <summary>
	/// Readies AudioItem's clip and state.
	/// </summary>
	public AudioItem ReadyItem()
	{
		if(clip == null)
			State = AudioItemState.Stopped;
		CheckAndLoadAudioClip();
		return this;
	}
	
	/// <summary>
	/// Checks and the load audioClip needed.
	/// </summary>
	public AudioClip CheckAndLoadAudioClip()
	{
		// Loaded lazily from Resources at folder + name with no separator added, so folder must
		// end with one.
		if(clip == null) 
			clip = Resources.Load(folder + _name, typeof(AudioClip)) as AudioClip;
		if(clip == null) 
			Debug.LogError(this + ":: Audio not found: " + folder + _name);
		source.clip = clip;
		source.playOnAwake = false;
		return clip;
	}
	
	/// <summary>
	/// Fades the volume to specified amount.
	/// </summary>
	public void FadeVolume(float volume, float fadeLerpFactor = 0.05f, bool autoStop = false)
	{
		// One fade at a time; StartCoroutine by name takes a single argument, hence the object
		// array.
		StopCoroutine("VolumeFader");
		var parms = new object[] {volume, fadeLerpFactor, autoStop};
		StartCoroutine("VolumeFader", parms);
	}
	IEnumerator VolumeFader(object[] parms)
	{
		bool ok = false;
		float targetVolume = (float) parms[0];
		float lerpFactor = (float) parms[1];
		bool autoStop = (bool) parms[2];
		State = AudioItemState.Fading;
			while(!ok)
			{
				// Each frame covers the fraction lerpFactor of the remaining gap. The loop ends only
				// when the rounded value equals targetVolume, so targetVolume should lie in [0,1]
				// with at most two decimals.
				float nextVolume = Mathf.Lerp(Volume, targetVolume, lerpFactor);
				Volume = nextVolume;
				if (Mathf.Approximately (Tools.Round(nextVolume, 2), targetVolume)) 
					ok = true;
				yield return null;
			}
		State = AudioItemState.Playing;
		Volume = targetVolume;
		if(autoStop) Stop();
	}
	
	
	
	
	/// <summary>
	/// Auto dispose object
	/// </summary>
	public void AutoDispose()
	{
		// Needs a loaded clip; disposal follows one clip length later.
		Invoke ("Dispose", clip.length);
	}

	/// <summary>
	/// Clears all audio object and this component
	/// </summary>
	public void Dispose()
	{
		// A second call does nothing, because clip is already null.
		if(clip != null)
		{
			Stop ();
			clip = null;
			// Only this component is destroyed; its AudioSource stays.
			Destroy(this);
		}
	}	
	#endregion
}
