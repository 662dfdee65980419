// Stand-in for the Unity engine (UnityEngine): Object, with Unity's null semantics for destroyed objects,
// Instantiate cloning a hierarchy with its internal references remapped, and Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { HideInHierarchy = 1 }

	public class Object
	{
		static int _nextId = 1;
		// Every live object, in creation order, for FindObjectsOfType.
		internal static readonly List<Object> All = new List<Object>();

		int _id;
		internal bool destroyed;
		internal bool destroyPending;

		public HideFlags hideFlags;

		public Object()
		{
			_id = _nextId++;
			All.Add(this);
		}

		public virtual string name { get; set; }

		public override string ToString() { return (name ?? string.Empty) + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override int GetHashCode() { return _id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		#region Instantiate

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		#endregion

		#region Destroy

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj) || obj.destroyPending) return;
			PlayerLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored here and any object is destroyed at once, unlike Unity,
		/// which refuses to destroy an asset unless the flag is true and logs an error.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
			All.Remove(this);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		#endregion

		#region Find

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (Object o in All.ToArray()) {
				if (o.destroyed || !type.IsInstanceOfType(o)) continue;
				// Components and GameObjects are found only while active in the scene, assets always.
				Component c = o as Component;
				GameObject g = o as GameObject ?? (c != null ? c.gameObject : null);
				if (g != null && (!g.inScene || !g.activeInHierarchy)) continue;
				result.Add(o);
			}
			return result.ToArray();
		}

		#endregion
	}

	/// <summary>
	/// Copies a GameObject hierarchy with its components' fields; references that point inside the copied
	/// hierarchy are remapped to their copies.
	/// </summary>
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject rootGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (rootGo == null) {
				Object copy = (Object)Activator.CreateInstance(original.GetType());
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject cloneRoot = CreateShells(rootGo, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map)) {
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			}
			// CreateShells copied the root's local pose; Instantiate's position and rotation replace it.
			if (position != null) cloneRoot.transform.localPosition = position.Value;
			if (rotation != null) cloneRoot.transform.localRotation = rotation.Value;
			cloneRoot.name = rootGo.name + "(Clone)";
			cloneRoot.AwakeHierarchy();

			if (original is Component) return (Object)map[original];
			return cloneRoot;
		}

		static GameObject CreateShells(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActiveSilently(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component cc = copy.AddComponentSilently(c.GetType());
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CreateShells(child.gameObject, map);
				childCopy.transform.SetParentKeepLocal(copy.transform);
			}
			return copy;
		}

		internal static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Only what Unity serializes: public or [SerializeField] fields of a serializable type.
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
					if (!Serializable(f.FieldType)) continue;
					f.SetValue(target, Remap(f.GetValue(source), map));
				}
			}
		}

		static bool Serializable(Type type)
		{
			if (type.IsArray) return Serializable(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(type.GetGenericArguments()[0]);
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
			if (type.IsGenericType || typeof(Delegate).IsAssignableFrom(type) || (type.Namespace != null && type.Namespace.StartsWith("System"))) return false;
			return type.IsValueType || type.IsSerializable;
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			// Null comes back null for every field here, whereas Unity's serializer keeps no null
			// for arrays, lists or serializable plain classes and gives the copy an empty or new
			// one instead.
			if (value == null) return null;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			Type type = value.GetType();
			if (value is Array) {
				Array a = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(Remap(item, map));
				return list;
			}
			// Serializable plain classes are copied by value, as Unity's serializer does.
			if (!type.IsValueType && type != typeof(string) && !(value is Object) && type.GetConstructor(Type.EmptyTypes) != null) {
				object copy = Activator.CreateInstance(type);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}
