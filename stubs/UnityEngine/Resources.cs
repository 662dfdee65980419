// Stand-in for the Unity engine (UnityEngine): Resources, read from registered objects, then files under the
// resources root, else blank placeholders for the engine's scenes and art, which are not part of the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] _bytes = new byte[0];

		public TextAsset(string name, byte[] bytes) { this.name = name; _bytes = bytes; }

		public byte[] bytes { get { return _bytes; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(_bytes); } }
	}

	public static class Resources
	{
		static readonly string[] TextExtensions = { ".xml", ".txt", ".bytes", ".json", ".gdf" };
		static readonly Dictionary<string, Object> _registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> _placeholders = new Dictionary<string, Object>();

		/// <summary>Not part of Unity: the folder that plays Unity's Resources folder.</summary>
		public static string root = "Resources";

		/// <summary>
		/// Not part of Unity: makes a GameObject (or any asset) built in code the answer for a path, as a prefab.
		/// A registered GameObject leaves the scene: it gets no messages and is not found.
		/// </summary>
		public static void Register(string path, Object asset)
		{
			GameObject go = asset as GameObject ?? (asset is Component ? ((Component)asset).gameObject : null);
			if (go != null) go.isPrefab = true;
			_registered[path] = asset;
		}

		internal static void Reset()
		{
			_registered.Clear();
			_placeholders.Clear();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object found;
			if (_registered.TryGetValue(path, out found) && found) return Fit(found, systemTypeInstance);
			found = LoadFile(path);
			if (found != null) return Fit(found, systemTypeInstance);
			return Placeholder(path, systemTypeInstance);
		}

		static Object Fit(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset)) return asset;
			GameObject go = asset as GameObject ?? (asset is Component ? ((Component)asset).gameObject : null);
			if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			if (go != null && type == typeof(GameObject)) return go;
			return null;
		}

		static Object LoadFile(string path)
		{
			string basePath = Path.Combine(root, path);
			foreach (string ext in TextExtensions) {
				if (File.Exists(basePath + ext)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(basePath + ext));
			}
			return null;
		}

		public static Object[] LoadAll(string path)
		{
			List<Object> list = new List<Object>();
			foreach (KeyValuePair<string, Object> pair in _registered)
				if (pair.Key.StartsWith(path + "/") && pair.Key.IndexOf('/', path.Length + 1) < 0) list.Add(pair.Value);
			string folder = Path.Combine(root, path);
			if (Directory.Exists(folder)) {
				string[] files = Directory.GetFiles(folder);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files) {
					if (Array.IndexOf(TextExtensions, Path.GetExtension(file)) >= 0)
						list.Add(new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)));
				}
			}
			return list.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload) { }
		public static void UnloadUnusedAssets() { }

		#region Placeholders

		/// <summary>
		/// A missing asset comes back blank; a missing prefab as a GameObject named after the path's last
		/// segment carrying the MonoBehaviour of that name or of the type asked for. Data files (TextAsset)
		/// that are not there stay null, and so does an untyped path in a folder of data files.
		/// </summary>
		static Object Placeholder(string path, Type type)
		{
			if (type == typeof(TextAsset)) return null;
			string key = path + "|" + type.FullName;
			Object cached;
			if (_placeholders.TryGetValue(key, out cached) && cached) return cached;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object result;
			if (type != typeof(Object) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) {
				result = (Object)Activator.CreateInstance(type);
				result.name = name;
			} else {
				Type component = typeof(Component).IsAssignableFrom(type) ? type : GameObject.FindType(name);
				if (component != null && !typeof(MonoBehaviour).IsAssignableFrom(component) && type == typeof(Object)) component = null;
				// Asked for no type, a path in the folders the project ships as files (its first folder is
				// there under the root, or it has none) names data, which stays null when missing.
				int slash = path.IndexOf('/');
				if (type == typeof(Object) && component == null && (slash < 0 || Directory.Exists(Path.Combine(root, path.Substring(0, slash))))) return null;
				GameObject go = BlankGameObject(name, component, 0);
				result = typeof(Component).IsAssignableFrom(type) ? (Object)go.GetComponent(type) : go;
			}
			_placeholders[key] = result;
			return result;
		}

		static GameObject BlankGameObject(string name, Type component, int depth)
		{
			GameObject go = new GameObject(name);
			go.isPrefab = true;
			if (component != null && !component.IsAbstract) {
				Component c = go.AddComponentSilently(component, true);
				FillBlanks(c, go, depth);
			}
			return go;
		}

		// Null serialized references get blank children of the declared type; null arrays and lists are empty.
		static void FillBlanks(Component c, GameObject go, int depth)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
					if (f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (depth < 2 && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)) {
						GameObject child = BlankGameObject(f.Name, ft == typeof(GameObject) || ft == typeof(Transform) ? null : ft, depth + 1);
						child.transform.SetParentKeepLocal(go.transform);
						child.isPrefab = false;
						f.SetValue(c, ft == typeof(GameObject) ? (object)child : ft == typeof(Transform) ? child.transform : child.GetComponent(ft));
					} else if (typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null && !typeof(Component).IsAssignableFrom(ft) && ft != typeof(GameObject)) {
						Object blank = (Object)Activator.CreateInstance(ft);
						blank.name = f.Name;
						f.SetValue(c, blank);
					}
				}
			}
		}

		#endregion
	}
}
