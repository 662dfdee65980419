// Stand-in for the Unity engine (UnityEngine): audio, animation and particles as plain holders of what is set
// on them; nothing is heard or drawn. Clips that were never loaded are blank, of length 0.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		bool _playing;
		float _startedAt;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float time;

		/// <summary>Not part of Unity: the clips played once, in order.</summary>
		public readonly List<AudioClip> oneShots = new List<AudioClip>();

		// A clip plays for its length in unscaled time; a looping one until stopped.
		public bool isPlaying
		{
			get {
				if (!_playing) return false;
				if (loop) return true;
				float length = clip != null ? clip.length : 0f;
				return Time.realtimeSinceStartup - _startedAt < length;
			}
		}

		public void Play() { if (clip == null) return; _playing = true; _startedAt = Time.realtimeSinceStartup; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { if (clip == null) return; _playing = true; _startedAt = Time.realtimeSinceStartup + delay; }
		public void Stop() { _playing = false; }
		public void Pause() { _playing = false; }
		public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(clip); }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	// Serialized with its Animation, so the clips added survive Instantiate as in Unity.
	[System.Serializable]
	public class AnimationState
	{
		[SerializeField] internal AnimationClip clip;
		public string name;
		public bool enabled;
		public float weight;
		public float speed = 1f;
		public float time;
		public WrapMode wrapMode;
		public int layer;
		/// <summary>Not part of Unity: the transforms added with AddMixingTransform.</summary>
		public readonly List<Transform> mixingTransforms = new List<Transform>();
		public void AddMixingTransform(Transform mix) { mixingTransforms.Add(mix); }
		public void AddMixingTransform(Transform mix, bool recursive) { mixingTransforms.Add(mix); }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] List<AnimationState> _states = new List<AnimationState>();

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) { s = new AnimationState { name = newName }; _states.Add(s); }
			s.clip = clip;
		}

		// A state that was not added is made blank, with a clip of length 0, as a missing engine asset.
		public AnimationState this[string name]
		{
			get {
				AnimationState s = _states.Find(x => x.name == name);
				if (s == null) { s = new AnimationState { name = name, clip = new AnimationClip { name = name } }; _states.Add(s); }
				return s;
			}
		}

		public AnimationClip GetClip(string name) { return this[name].clip; }

		public bool isPlaying { get { return _states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = _states.Find(x => x.name == name); return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			foreach (AnimationState s in _states) s.enabled = false;
			AnimationState state = this[animation];
			state.enabled = true;
			state.time = 0;
			state.weight = 1;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		public void Blend(string animation, float targetWeight, float fadeLength) { AnimationState s = this[animation]; s.enabled = true; s.weight = targetWeight; }
		public void Stop() { foreach (AnimationState s in _states) s.enabled = false; }
		public void Stop(string name) { this[name].enabled = false; }
		public void Rewind() { foreach (AnimationState s in _states) s.time = 0f; }
		public void Sample() { }

		public IEnumerator GetEnumerator() { return _states.ToArray().GetEnumerator(); }
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		public bool enabled = true;
		public float minSize;
		public float maxSize;
		public float minEnergy;
		public float maxEnergy;
		/// <summary>Not part of Unity: how many bursts Emit was asked for.</summary>
		public int emitCalls;

		public void Emit() { emitCalls++; }
		public void Emit(int count) { emitCalls++; }
		public void ClearParticles() { }
	}

	public class ParticleSystem : Component
	{
		bool _playing;

		public bool loop;
		public bool playOnAwake = true;
		public float duration;
		public bool isPlaying { get { return _playing; } }
		public bool isStopped { get { return !_playing; } }

		public void Play() { _playing = true; }
		public void Play(bool withChildren) { _playing = true; }
		public void Stop() { _playing = false; }
		public void Stop(bool withChildren) { _playing = false; }
		public void Clear() { }
		public void Emit(int count) { }
	}

	public class ParticleAnimator : Component
	{
		public bool autodestruct;
	}

	public class ParticleRenderer : Renderer { }
}
