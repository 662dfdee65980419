// Stand-in for the Unity engine (UnityEngine): MonoBehaviour with Unity's message lookup, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal string methodName;
		internal MonoBehaviour owner;
		internal object waitingFor;
		internal float resumeAt;
		internal bool atEndOfFrame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Invocation> invocations = new List<Invocation>();

		internal class Invocation
		{
			internal string methodName;
			internal float at;
			internal float repeatRate;
		}

		#region Messages

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// The most derived class is looked at first, then its bases; private methods count; only the first found is called.
		internal static MethodInfo FindMessage(Type type, string name)
		{
			Dictionary<string, MethodInfo> cache;
			if (!_messages.TryGetValue(type, out cache)) _messages[type] = cache = new Dictionary<string, MethodInfo>();
			MethodInfo method;
			if (cache.TryGetValue(name, out method)) return method;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract) { method = m; break; }
				}
				if (method != null) break;
			}
			cache[name] = method;
			return method;
		}

		internal bool Message(string name) { return Message(name, null); }

		internal bool Message(string name, object argument)
		{
			MethodInfo m = FindMessage(GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) args = new object[] { argument == null && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : argument };
			try {
				object result = m.Invoke(this, args);
				// A message that returns IEnumerator (Start, for instance) runs as a coroutine.
				IEnumerator routine = result as IEnumerator;
				if (routine != null) StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				PlayerLoop.ReportException(e.InnerException);
			}
			return true;
		}

		#endregion

		#region Invoke

		/// <summary>
		/// When the time comes, a method name that matches no method is passed over without a word
		/// in this stub, whereas Unity logs an error that the method couldn't be called.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			invocations.Add(new Invocation { methodName = methodName, at = Time.time + time, repeatRate = -1 });
			PlayerLoop.Track(this);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invocations.Add(new Invocation { methodName = methodName, at = Time.time + time, repeatRate = repeatRate });
			PlayerLoop.Track(this);
		}

		public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.methodName == methodName); }

		#endregion

		#region Coroutines

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = FindMessage(GetType(), methodName);
			if (m == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			return StartCoroutine(routine, methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine { routine = routine, methodName = methodName, owner = this };
			if (routine == null) { co.done = true; return co; }
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			PlayerLoop.Track(this);
			// Runs at once up to its first yield, as in Unity.
			PlayerLoop.Advance(co);
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.methodName == methodName) { co.done = true; coroutines.Remove(co); }
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines) co.done = true;
			coroutines.Clear();
		}

		#endregion
	}
}
