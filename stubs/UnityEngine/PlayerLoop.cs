// Stand-in for the Unity engine (UnityEngine): the frame loop that Unity runs, driven here by the host or a test.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static float _time;
		internal static float _deltaTime;
		internal static float _unscaledDeltaTime;
		internal static float _realtime;
		static float _timeScale = 1f;

		public static float time { get { return _time; } }
		public static float deltaTime { get { return _deltaTime; } }
		public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return _realtime; } }
		public static float timeScale { get { return _timeScale; } set { _timeScale = value < 0 ? 0 : value; } }
	}

	/// <summary>
	/// Not part of Unity: lets the host and the tests run frames. Step runs one frame of the given real
	/// length; Run runs frames of 1/30 s for the given simulated seconds, or until Application.Quit.
	/// </summary>
	public static class PlayerLoop
	{
		public const float DefaultFrame = 1f / 30f;

		static readonly List<MonoBehaviour> _tracked = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> _toDestroy = new List<KeyValuePair<Object, float>>();

		// Exceptions thrown by the game's scripts are logged and the frame goes on, as in Unity.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static void Track(MonoBehaviour mb) { if (!_tracked.Contains(mb)) _tracked.Add(mb); }

		internal static void ReportException(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			obj.destroyPending = delay <= 0;
			_toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Object o in Object.All.ToArray()) {
				MonoBehaviour mb = o as MonoBehaviour;
				if (mb != null && !mb.destroyed && mb.awoken && mb.gameObject.inScene && mb.gameObject.activeInHierarchy) list.Add(mb);
			}
			return list;
		}

		public static void Run(float seconds) { Run(seconds, DefaultFrame); }

		public static void Run(float seconds, float frame)
		{
			Application.quitRequested = false;
			for (float t = 0; t < seconds - 1e-4f && !Application.quitRequested; t += frame) Step(frame);
		}

		public static void Step() { Step(DefaultFrame); }

		public static void Step(float realDelta)
		{
			Time._unscaledDeltaTime = realDelta;
			Time._realtime += realDelta;
			Time._deltaTime = realDelta * Time.timeScale;
			Time._time += Time._deltaTime;

			List<MonoBehaviour> live = LiveBehaviours();
			foreach (MonoBehaviour mb in live) {
				if (!mb.started && mb.enabled && Alive(mb)) { mb.started = true; mb.Message("Start"); }
			}
			// FixedUpdate runs exactly once a frame here, with the frame's own delta, whereas
			// Unity runs it zero or more times a frame at its fixed timestep.
			foreach (MonoBehaviour mb in live) if (mb.enabled && Alive(mb)) mb.Message("FixedUpdate");
			foreach (MonoBehaviour mb in live) if (mb.enabled && Alive(mb) && mb.started) mb.Message("Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in live) if (mb.enabled && Alive(mb) && mb.started) mb.Message("LateUpdate");
			// OnGUI is called once a frame here, whereas Unity calls it once for each GUI event,
			// so several times a frame.
			foreach (MonoBehaviour mb in live) if (mb.enabled && Alive(mb)) mb.Message("OnGUI");
			RunCoroutines(true);
			DestroyPending();
			Input.EndFrame();
			GUI.EndFrame();
		}

		static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.gameObject.activeInHierarchy; }

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in _tracked.ToArray()) {
				if (mb.destroyed) continue;
				foreach (MonoBehaviour.Invocation inv in mb.invocations.ToArray()) {
					if (inv.at > Time.time + 1e-5f || !mb.invocations.Contains(inv)) continue;
					if (inv.repeatRate > 0) inv.at += inv.repeatRate;
					else mb.invocations.Remove(inv);
					if (!mb.gameObject.activeInHierarchy && inv.repeatRate > 0) continue;
					mb.Message(inv.methodName);
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (MonoBehaviour mb in _tracked.ToArray()) {
				if (mb.destroyed) { _tracked.Remove(mb); continue; }
				foreach (Coroutine co in mb.coroutines.ToArray()) {
					if (co.done || co.atEndOfFrame != endOfFrame || !Ready(co)) continue;
					Advance(co);
				}
				if (mb.coroutines.Count == 0 && mb.invocations.Count == 0) _tracked.Remove(mb);
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.waitingFor;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt - 1e-5f;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			return true;
		}

		internal static void Advance(Coroutine co)
		{
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				ReportException(e);
				more = false;
			}
			if (!more || co.done) {
				co.done = true;
				co.owner.coroutines.Remove(co);
				return;
			}
			object current = co.routine.Current;
			co.waitingFor = current;
			co.atEndOfFrame = current is WaitForEndOfFrame;
			if (current is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
			IEnumerator nested = current as IEnumerator;
			if (nested != null) co.waitingFor = co.owner.StartCoroutine(nested);
		}

		static void DestroyPending()
		{
			foreach (KeyValuePair<Object, float> pair in _toDestroy.ToArray()) {
				if (pair.Value > Time.time + 1e-5f) continue;
				_toDestroy.Remove(pair);
				if (!pair.Key.destroyed) pair.Key.DestroyNow();
			}
		}

		/// <summary>
		/// Destroys every scene object but those kept with DontDestroyOnLoad (Application.LoadLevel).
		/// </summary>
		internal static void ClearScene(bool all)
		{
			foreach (GameObject g in new List<GameObject>(GameObject.SceneObjects())) {
				if (g.transform.parent == null && (all || !g.dontDestroyOnLoad)) g.DestroyNow();
			}
			_toDestroy.RemoveAll(p => p.Key.destroyed);
		}

		/// <summary>
		/// Brings the stand-in back to its first state: no objects, no registered resources, time at zero.
		/// Tests call it between runs.
		/// </summary>
		public static void Reset()
		{
			ClearScene(true);
			foreach (Object o in Object.All.ToArray()) o.destroyed = true;
			Object.All.Clear();
			_tracked.Clear();
			_toDestroy.Clear();
			Exceptions.Clear();
			Time._time = Time._deltaTime = Time._unscaledDeltaTime = Time._realtime = 0;
			Time.timeScale = 1f;
			Resources.Reset();
			Application.Reset();
			Input.Reset();
			Debug.Reset();
		}
	}
}
