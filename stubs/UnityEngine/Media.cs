// Stand-in for the Unity engine (UnityEngine): audio, animation and particles as plain holders of what is set
// on them; nothing is heard or drawn. Clips that were never loaded are blank, of length 0.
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
		public void PlayDelayed(float delay) { if (clip == null) return; _playing = true; _startedAt = Time.realtimeSinceStartup + delay; }
		public void Stop() { _playing = false; }
		public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0 }

	public class AnimationClip : Object
	{
		public float length;
	}

	// Serialized with its Animation, so the clips added survive Instantiate as in Unity.
	[System.Serializable]
	public class AnimationState
	{
		[SerializeField] internal AnimationClip clip;
		public string name;
		public bool enabled;
		public WrapMode wrapMode;
		public int layer;
		/// <summary>Not part of Unity: the transforms added with AddMixingTransform.</summary>
		public readonly List<Transform> mixingTransforms = new List<Transform>();
		public void AddMixingTransform(Transform mix) { mixingTransforms.Add(mix); }
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public class Animation : Behaviour
	{
		[SerializeField] List<AnimationState> _states = new List<AnimationState>();

		public AnimationClip clip;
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

		public bool IsPlaying(string name) { AnimationState s = _states.Find(x => x.name == name); return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			foreach (AnimationState s in _states) s.enabled = false;
			AnimationState state = this[animation];
			state.enabled = true;
			return true;
		}

		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight, float fadeLength) { AnimationState s = this[animation]; s.enabled = true; }
		public void Stop(string name) { this[name].enabled = false; }
		public void Rewind() { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit;

		public void Emit() { }
		public void Emit(int count) { }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
	}
}
