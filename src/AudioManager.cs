using UnityEngine;
using System.Collections;

/// <summary>
/// Owns one AudioItem and one AudioSource per name in AudioNames, all on this GameObject. Init must
/// run before the other calls.
/// </summary>
public class AudioManager : MonoBehaviour
{	
	#region Fields
	public AudioManagerType type = AudioManagerType.SoundFx;
	public string AudioFolder = "NONE";
	public bool AutoLoad = false;
	public string[] AudioNames;
	private AudioItem[] _audioItems;
	private int _audioAmount;
	private bool _initialized;
	public const string CUSTOM_ONE_SHOT_AUDIO_TAG = "CustomOneShotAudio";
	public int MaxOneShotAudiosPerTime = 6;
	/// <summary>
	/// Live one-shot copies per name, indexed by position in AudioNames, so at most 100 names fit.
	/// </summary>
	private int[] _oneShotAudios = new int[100];
	#endregion
	
	#region Properties
	/// <summary>
	/// Mute flags are read from the stored player preference on every access.
	/// </summary>
	public bool isSoundTrackMuted  { get { return BasePlayerPreference<JaltaNiaPreference>.Get().isSoundTrackMute; } }
	public bool isSoundFxMuted  { get { return BasePlayerPreference<JaltaNiaPreference>.Get().isSoundFxMute; } }
		
	#endregion
	
	#region MonoBehaviour
	void Awake()
	{
		// "NONE" is the inspector default and means the folder was never set.
		if(AudioFolder == "NONE") 
			Debug.LogError(this + ":: AudioFolder is empty");
	}

	/// <summary>
	/// FindGameObjectsWithTag is global, so one-shot objects of every manager are removed, not only
	/// this one's.
	/// </summary>
	void OnDestroy()
	{
		ClearOneShotAudios();
	}
	#endregion
	
	#region Methods
	/// <summary>
	/// Inicializa as configurações da instancia de áudio
	/// </summary>
	public void Init()
	{
		// Calling Init again adds a second set of components.
		_audioAmount = AudioNames.Length;
		_audioItems = new AudioItem[_audioAmount];
		for(int i = 0; i < _audioAmount; i++)
		{
			AudioItem ai = gameObject.AddComponent<AudioItem>();
			ai.Name 	 = AudioNames[i];
			ai.index 	 = i;
			ai.folder 	 = AudioFolder;
			ai.source 	 = gameObject.AddComponent<AudioSource>();
			// Without AutoLoad, clips load on first lookup through ReadyItem.
			if(AutoLoad)
				ai.CheckAndLoadAudioClip();
			ai.State     = (ai.clip == null) 
				? AudioItemState.NotLoaded : AudioItemState.Stopped;
			_audioItems[i] = ai;
		}
		
		// Uses the mute preference that matches this manager's type.
		MuteAllSounds(	type == AudioManagerType.SoundFx ? isSoundFxMuted : isSoundTrackMuted );
		
		_initialized = true;
	}
	
	void CheckInitialization()
	{
		if(!_initialized)
			Debug.LogWarning(this + " not initialized! <<<< ");
	}
	
	
	/// <summary>
	/// Stops all audio
	/// </summary>
	public void StopAllSounds()
	{
		// Before Init, _audioAmount is 0 and these loops do nothing.
		for(int i = 0; i < _audioAmount; i ++)
			_audioItems[i].Stop();
	}
	
	
	/// <summary>
	/// Mute the specified mute.
	/// </summary>
	public void MuteAllSounds(bool mute = true)
	{
		for(int i = 0; i < _audioAmount; i++)
			_audioItems[i].Mute(mute);
	}
	
	/// <summary>
	/// Flips and saves this manager's mute preference, then mutes or unmutes every sound to match.
	/// </summary>
	public void ToggleMute()
	{
		JaltaNiaPreference preference = BasePlayerPreference<JaltaNiaPreference>.Get();
		if(type == AudioManagerType.SoundFx) preference.SoundFxMute = !preference.SoundFxMute;
		else preference.SoundTrackMute = !preference.SoundTrackMute;
		BasePlayerPreference<JaltaNiaPreference>.Save();
		MuteAllSounds(type == AudioManagerType.SoundFx ? isSoundFxMuted : isSoundTrackMuted);
	}
	
	
	/// <summary>
	/// Fades the volume to specified amount.
	/// </summary>
	public void FadeVolume(string audioName, float volume, float lerpFactor = 0.05f, bool autoStop = false)
	{
		AudioItem ai = GetAudioItemByName(audioName);
		ai.FadeVolume(volume, lerpFactor, autoStop);
	}
	
	/// <summary>
	/// Sets the volume of audioItem
	/// </summary>
	public void SetVolume(string audioName, float volume, AudioItemState state)
	{
		AudioItem ai = GetAudioItemByName(audioName);
		// Cancels the pending stop timer and any fade so the given state holds. A volume at or
		// below 0.001 still replaces it.
		ai.CancelInvoke("ChangeStateToStopped");
		ai.StopCoroutine("VolumeFader");
		ai.State = state;
		ai.Volume = volume;
	}
	
	/// <summary>
	/// The one shot settings.
	/// </summary>
	/// <param name="audioName">Name of audio.</param>
	/// <param name="position">Position.</param>
	/// <param name="volume">Volume.</param>
	/// <param name="autoDispose">If set to <c>true</c> auto-dispose the specified audio.</param>
	public void PlayOneShotAudio(string audioName, Vector3 position = default(Vector3), float volume = 1f, bool autoDispose = false, float pitch = 1f)
	{
		// An unknown name gives -1, and indexing _oneShotAudios with it throws.
		int i = GetAudioIndexByName(audioName);
		// With the default of 6, counts 0 to 5 pass, so up to six copies can be alive.
		if(_oneShotAudios[i] < MaxOneShotAudiosPerTime)
		{
			AudioItem ai = GetAudioItemByName(audioName);
			ai.Mute(type == AudioManagerType.SoundFx ? isSoundFxMuted : isSoundTrackMuted);
			// This checks the mute flag of this manager's type, just given to the item.
			if(!ai.isMuted)
			{
				_oneShotAudios[i] ++;
				var oneShotObject = new GameObject(CUSTOM_ONE_SHOT_AUDIO_TAG);
				oneShotObject.name = "Audio_" + audioName + "_" + _oneShotAudios[i].ToString();
				// The tag must exist in the project's tag list, or assigning it throws.
				oneShotObject.tag = CUSTOM_ONE_SHOT_AUDIO_TAG;
				oneShotObject.transform.position = position;
				AudioSource aS = oneShotObject.AddComponent<AudioSource>();
				aS.clip = ai.clip;
				aS.volume = volume;
				aS.pitch = pitch;
				aS.playOnAwake = false;
				aS.Play();
				// The slot is released after clip.length seconds, and pitch is not taken into
				// account.
				StartCoroutine(DisposeOneShotAudio(oneShotObject, i, aS.clip.length));	
			}
			// Runs even when the copy was skipped while muted, and destroys the pooled item's
			// component.
			if(autoDispose)	
				ai.AutoDispose();
		}		
	}
	
	IEnumerator DisposeOneShotAudio(GameObject audioGameObject, int audioIndex, float audioLength)
	{
		yield return new WaitForSeconds(audioLength);
		Destroy(audioGameObject);
		_oneShotAudios[audioIndex] --;
		// Clamped so the count never goes below zero.
		_oneShotAudios[audioIndex] = _oneShotAudios[audioIndex] < 0 ? 0 : _oneShotAudios[audioIndex];
	}	
	
	/// <summary>
	/// Clears all the oneShot audios.
	/// </summary>
	public void ClearOneShotAudios()
	{
		GameObject[] oneShotObjects = GameObject.FindGameObjectsWithTag(CUSTOM_ONE_SHOT_AUDIO_TAG);
		Tools.DestroyItemsIn(oneShotObjects, false);
	}
	
	/// <summary>
	/// Plays audios in queue
	/// </summary>
	public void PlayAudiosInQueue(string firstAudioName, string secondAudioName, float volume = 1f, bool secondAudioLoop = false)
	{
		
		AudioItem ai  	= GetAudioItemByName(firstAudioName);
		AudioItem aiTrack 	= GetAudioItemByName(secondAudioName);
		// Both items get the same volume.
		ai.Volume 		= aiTrack.Volume = volume; 
		aiTrack.Loop = secondAudioLoop;
		ai.Mute(type == AudioManagerType.SoundFx ? isSoundFxMuted : isSoundTrackMuted);
		aiTrack.Mute(type == AudioManagerType.SoundFx ? isSoundFxMuted : isSoundTrackMuted);
		ai.Play();
		// The second item is delayed by the first clip's length so it starts as the first ends.
		aiTrack.Play(ai.clip.length);	
	}
	
	
	/// <summary>
	/// Plays the specified audio
	/// </summary>
	public void PlayAudio(string audioName, bool loop = false, float volume = 1f, float delay = 0f)
	{
		AudioItem ai = GetAudioItemByName(audioName);
		// An item already playing keeps its loop and volume.
		if(ai.State == AudioItemState.Playing)
			return;
		ai.Loop = loop;
		ai.Volume = volume;
		ai.Play(delay);
		ai.Mute(type == AudioManagerType.SoundFx ? isSoundFxMuted : isSoundTrackMuted);
	}
	
	
	/// <summary>
	/// Stops the specified audio
	/// </summary>
	public void StopAudio(string audioName)
	{
		AudioItem ai = GetAudioItemByName(audioName);
		ai.Stop();
	}
	
	
	/// <summary>
	/// Mutes the specified audio
	/// </summary>
	public void MuteAudio(string audioName, bool mute = true)
	{
		AudioItem ai = GetAudioItemByName(audioName);
		ai.Mute(mute);
	}
	
	
	
	/// <summary>
	/// Gets the index of audio.
	/// </summary>
	public int GetAudioIndexByName(string audioName)
	{
		int i = Tools.IndexOf(AudioNames, audioName);
		if(i == -1)
			Debug.LogError(audioName + " : Not found in the AudioNames Array");
		// -1 is returned after logging; callers that index with it throw.
		return i;
	}
	
	
	/// <summary>
	/// Gets the audio item by name.
	/// </summary>
	public AudioItem GetAudioItemByName(string audioName)
	{
		// Every lookup readies the item, which may load its clip from Resources.
		int audioIndex = GetAudioIndexByName(audioName);
		if(audioIndex != - 1)
			return  _audioItems[audioIndex].ReadyItem();
		else
			return null;
	}
	
	
	/// <summary>
	/// Disposes the audio.
	/// </summary>
	public void DisposeAudio(string audioName)
	{
		int i = GetAudioIndexByName(audioName);
		if(i != -1) _audioItems[i].Dispose();
	}
	
	
	
	/// <summary>
	/// Clears all audios and this instance.
	/// </summary>
	public void Dispose()
	{
		// Entries become null but _audioAmount keeps its value, so later loops over the items
		// reach null.
		for(int i = 0; i < _audioAmount; i++)
		{
			_audioItems[i].Dispose();
			_audioItems[i] = null;
		}
	}
	
	/// <summary>
	/// Is audio playing?
	/// </summary>
	public bool IsPlaying(string audioName)
	{
		// Fading counts as playing. Each GetAudioItemByName call readies the item again.
		return GetAudioItemByName(audioName).State == AudioItemState.Playing || GetAudioItemByName(audioName).State == AudioItemState.Fading;
	}
	
	/// <summary>
	/// Is audio fading?
	/// </summary>
	public bool IsFading(string audioName)
	{
		return GetAudioItemByName(audioName).State == AudioItemState.Fading;
	}
	
	
	/// <summary>
	/// Is audio stopped?
	/// </summary>
	public bool IsStopped(string audioName)
	{
		return GetAudioItemByName(audioName).State == AudioItemState.Stopped;
	}
	
	
	#endregion
}
