using UnityEngine;

/// <summary>
/// Pauses and resumes game time. A pause stops Time.timeScale, so tweens that must run while paused
/// use TimeScaleIndependentUpdate, and whatever sets it back to 1 ends the pause. A change asked for
/// with a time takes effect after that many real seconds; until a pause is in force WillPause is true.
/// </summary>
public static class TimeManager
{
	private static bool _willPause;
	private static float _playScale = 1f;
	private static TimeManagerClock _clock;

	public static bool IsPaused {
		get { return Time.timeScale == 0f; }
	}

	public static bool WillPause {
		get { return _willPause; }
	}

	/// <summary>
	/// Per-tick factor for scripts that move on their own: 0 while paused.
	/// </summary>
	public static float Scale {
		get { return Time.timeScale; }
	}

	public static void Pause() {
		Pause(0f);
	}

	public static void Pause(float time) {
		_willPause = true;
		Schedule(time, true, 0f);
	}

	public static void Play() {
		Play(0f, _playScale);
	}

	public static void Play(float time, float scale) {
		_willPause = false;
		Schedule(time, false, scale);
	}

	public static void TogglePause() {
		TogglePause(0f);
	}

	public static void TogglePause(float time) {
		TogglePause(time, _playScale);
	}

	public static void TogglePause(float time, float scale) {
		if (IsPaused || _willPause) {
			Play(time, scale);
		} else {
			Pause(time);
		}
	}

	private static void Schedule(float time, bool pause, float scale) {
		if (_clock != null) {
			Object.Destroy(_clock.gameObject);
			_clock = null;
		}
		if (time <= 0f) {
			Apply(pause, scale);
			return;
		}
		GameObject go = new GameObject("TimeManagerClock");
		_clock = go.AddComponent<TimeManagerClock>();
		_clock.Setup(Time.realtimeSinceStartup + time, pause, scale);
	}

	internal static void Apply(bool pause, float scale) {
		_willPause = false;
		if (pause) {
			Time.timeScale = 0f;
		} else {
			_playScale = scale;
			Time.timeScale = scale;
		}
	}

	/// <summary>
	/// Applies a delayed pause or play in real time, since game time may be stopped.
	/// </summary>
	internal class TimeManagerClock : MonoBehaviour
	{
		private float _at;
		private bool _pause;
		private float _scale;

		public void Setup(float at, bool pause, float scale) {
			_at = at;
			_pause = pause;
			_scale = scale;
		}

		void Update() {
			if (Time.realtimeSinceStartup >= _at) {
				TimeManager._clock = null;
				Apply(_pause, _scale);
				Destroy(gameObject);
			}
		}
	}
}
