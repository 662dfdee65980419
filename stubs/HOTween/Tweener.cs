// Stand-in for HOTween (Holoville.HOTween): a small working tween engine with the members the game calls.
// This file: Tweener, one running tween, and how it reads, interpolates and writes the target's members.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	public class Tweener
	{
		readonly object _target;
		readonly float _duration;
		readonly TweenParms _p;
		readonly bool _isFrom;
		readonly List<PropTween> _props = new List<PropTween>();
		double _delayLeft;
		double _elapsed;
		bool _started;
		internal bool dead;

		internal Tweener(object target, float duration, TweenParms p, bool isFrom)
		{
			_target = target;
			_duration = duration < 0 ? 0 : duration;
			_p = p ?? new TweenParms();
			_isFrom = isFrom;
			_delayLeft = _p.delay;
			foreach (TweenParms.PropSpec spec in _p.props) {
				Member m = Member.Find(target, spec.name);
				if (m == null) Debug.LogWarning("HOTween: " + (target == null ? "null" : target.GetType().Name) + " has no public field or property \"" + spec.name + "\"");
				else _props.Add(new PropTween { member = m, spec = spec });
			}
			// From: the given value is written at once and the tween runs back to the current one.
			if (isFrom) {
				try {
					foreach (PropTween pt in _props) pt.Setup(target, true);
					Apply(0f);
				} catch (Exception e) {
					Debug.LogError("HOTween: " + e.Message);
					dead = true;
				}
			}
		}

		public object target { get { return _target; } }
		public UpdateType updateType { get { return _p.updateType; } }

		int LoopCount { get { return _p.loops == 0 ? 1 : _p.loops; } }

		internal bool TargetDestroyed
		{
			get { return _target is UnityEngine.Object && (UnityEngine.Object)_target == null; }
		}

		internal void Step(double dt)
		{
			if (dead) return;
			if (_delayLeft > 0) {
				_delayLeft -= dt;
				if (_delayLeft > 0) return;
				dt = -_delayLeft;
				_delayLeft = 0;
			}
			if (!_started) {
				_started = true;
				try {
					if (!_isFrom) foreach (PropTween pt in _props) pt.Setup(_target, false);
				} catch (Exception e) {
					Debug.LogError("HOTween: " + e.Message);
					HOTween.Remove(this);
					return;
				}
				Fire(_p.onStart);
				if (dead) return;
			}
			bool infinite = _p.loops < 0;
			double total = infinite ? double.MaxValue : (double)_duration * LoopCount;
			_elapsed += dt;
			bool finished = !infinite && _elapsed >= total - 1e-5;
			if (finished) _elapsed = total;

			int loop = finished ? LoopCount - 1 : (_duration > 0 ? (int)Math.Floor(_elapsed / _duration) : 0);
			double t = finished || _duration <= 0 ? 1 : (_elapsed - (double)loop * _duration) / _duration;
			if (_p.loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
			try {
				Apply(Easing.Evaluate(_p.ease, (float)t));
			} catch (Exception e) {
				Debug.LogError("HOTween: setting " + _target.GetType().Name + " failed, tween dropped: " + e);
				HOTween.Remove(this);
				return;
			}
			Fire(_p.onUpdate);
			if (finished && !dead) {
				HOTween.Remove(this);
				Fire(_p.onComplete);
			}
		}

		void Apply(float eased)
		{
			foreach (PropTween pt in _props) pt.Apply(_target, eased);
		}

		void Fire(TweenParms.Callback cb)
		{
			if (cb == null) return;
			try {
				if (cb.plain != null) cb.plain();
				else cb.withParms(new TweenEvent(cb.parms));
			} catch (Exception e) {
				Debug.LogError("HOTween: a tween callback threw " + e);
			}
		}

		/// <summary>A public instance field or property, found by name on the target's class or its bases.</summary>
		internal class Member
		{
			FieldInfo _field;
			PropertyInfo _prop;
			internal Type type;

			internal static Member Find(object target, string name)
			{
				if (target == null || name == null) return null;
				const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
				for (Type t = target.GetType(); t != null; t = t.BaseType) {
					PropertyInfo p = t.GetProperty(name, flags);
					if (p != null && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0) return new Member { _prop = p, type = p.PropertyType };
					FieldInfo f = t.GetField(name, flags);
					if (f != null && !f.IsInitOnly) return new Member { _field = f, type = f.FieldType };
				}
				return null;
			}

			internal object Get(object target) { return _prop != null ? _prop.GetValue(target, null) : _field.GetValue(target); }

			internal void Set(object target, object value)
			{
				if (_prop != null) _prop.SetValue(target, value, null);
				else _field.SetValue(target, value);
			}
		}

		class PropTween
		{
			internal Member member;
			internal TweenParms.PropSpec spec;
			object _from;
			object _to;
			bool _euler;

			// Reads the current value; for a From tween the given value is the start and the current the end.
			internal void Setup(object target, bool isFrom)
			{
				object current = member.Get(target);
				object given;
				if (member.type == typeof(Quaternion) && spec.value is Vector3) {
					_euler = true;
					current = ((Quaternion)current).eulerAngles;
					given = spec.value;
				} else {
					given = Values.Convert(spec.value, member.type, current);
				}
				_from = isFrom ? given : current;
				_to = isFrom ? current : given;
			}

			internal void Apply(object target, float t)
			{
				object v = Values.Lerp(_from, _to, t);
				if (_euler) v = Quaternion.Euler((Vector3)v);
				member.Set(target, v);
			}
		}
	}

	/// <summary>
	/// Only float, int, Vector2, Vector3, Color and Quaternion members can be tweened here, with
	/// numbers converted to float or int and Vector2 and Vector3 ends converted to each other. Any
	/// other pair throws, and the tween is then dropped. HOTween's own plugins also cover other
	/// types, such as Vector4, Rect and strings.
	/// </summary>
	internal static class Values
	{
		internal static object Convert(object v, Type type, object current)
		{
			if (v != null && v.GetType() == type) return v;
			if (type == typeof(float)) return System.Convert.ToSingle(v);
			if (type == typeof(int)) return System.Convert.ToInt32(v);
			if (type == typeof(Vector3) && v is Vector2) {
				Vector2 a = (Vector2)v;
				return new Vector3(a.x, a.y, ((Vector3)current).z);
			}
			if (type == typeof(Vector2) && v is Vector3) {
				Vector3 b = (Vector3)v;
				return new Vector2(b.x, b.y);
			}
			throw new ArgumentException("HOTween: cannot tween a " + type.Name + " to a " + (v == null ? "null" : v.GetType().Name));
		}

		// Unclamped, so Back and Elastic overshoot; t 0 and 1 give the ends exactly.
		internal static object Lerp(object a, object b, float t)
		{
			if (t == 0f) return a;
			if (t == 1f) return b;
			if (a is float) return (float)a + ((float)b - (float)a) * t;
			if (a is int) return (int)Math.Round((int)a + ((int)b - (int)a) * (double)t);
			if (a is Vector2) { Vector2 x = (Vector2)a, y = (Vector2)b; return new Vector2(x.x + (y.x - x.x) * t, x.y + (y.y - x.y) * t); }
			if (a is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
			if (a is Color) return (Color)a + ((Color)b - (Color)a) * t;
			if (a is Quaternion) return Quaternion.Slerp((Quaternion)a, (Quaternion)b, t);
			throw new ArgumentException("HOTween: cannot tween a " + a.GetType().Name);
		}
	}
}
