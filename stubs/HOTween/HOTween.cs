// Stand-in for HOTween (Holoville.HOTween): a small working tween engine with the members the game calls.
// This file: the HOTween entry points and the hidden MonoBehaviour that ticks the tweens every frame.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		static readonly List<Tweener> _tweens = new List<Tweener>();
		static HOTweenRunner _runner;

		/// <summary>Tweens the target's named members from their current values to the given ones.</summary>
		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			return Add(new Tweener(p_target, p_duration, p_parms, false));
		}

		/// <summary>Sets the target's named members to the given values at once, then tweens them back
		/// to the values they had.</summary>
		public static Tweener From(object p_target, float p_duration, TweenParms p_parms)
		{
			return Add(new Tweener(p_target, p_duration, p_parms, true));
		}

		/// <summary>Stops every tween of the target where it is, without OnComplete; returns how many.</summary>
		public static int Kill(object p_target)
		{
			int count = 0;
			foreach (Tweener t in _tweens.ToArray()) {
				if (ReferenceEquals(t.target, p_target)) { Remove(t); count++; }
			}
			return count;
		}

		/// <summary>Stops every tween, without OnComplete; returns how many.</summary>
		public static int Kill()
		{
			int count = _tweens.Count;
			foreach (Tweener t in _tweens.ToArray()) Remove(t);
			return count;
		}

		static Tweener Add(Tweener t)
		{
			EnsureRunner();
			if (!t.dead) _tweens.Add(t);
			return t;
		}

		internal static void Remove(Tweener t)
		{
			t.dead = true;
			_tweens.Remove(t);
		}

		// The runner goes when the scene is torn down altogether (PlayerLoop.Reset); the tweens of that
		// world go with it and a new runner is made.
		static void EnsureRunner()
		{
			if (_runner != null) return;
			if (!ReferenceEquals(_runner, null)) Kill();
			GameObject go = new GameObject("HOTween");
			go.hideFlags = HideFlags.HideInHierarchy;
			Object.DontDestroyOnLoad(go);
			_runner = go.AddComponent<HOTweenRunner>();
		}

		internal static void Tick(UpdateType kind, float deltaTime)
		{
			foreach (Tweener t in _tweens.ToArray()) {
				if (t.dead || t.updateType != kind) continue;
				if (t.TargetDestroyed) { Remove(t); continue; }
				t.Step(deltaTime);
			}
		}
	}

	/// <summary>Ticks the tweens: Update and TimeScaleIndependentUpdate ones in Update, FixedUpdate
	/// ones in FixedUpdate.</summary>
	internal sealed class HOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			HOTween.Tick(UpdateType.Update, Time.deltaTime);
			HOTween.Tick(UpdateType.TimeScaleIndependentUpdate, Time.unscaledDeltaTime);
		}

		void FixedUpdate() { HOTween.Tick(UpdateType.FixedUpdate, Time.deltaTime); }
	}
}
