// Stand-in for the Unity engine (UnityEngine): GameObject, Component and the Unity 4 component shortcuts.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		Transform _transform;
		bool _activeSelf = true;
		internal bool dontDestroyOnLoad;
		// A prefab (registered with Resources) is outside the scene: no messages, not found.
		internal bool isPrefab;

		/// <summary>
		/// Any string can be set here; Unity throws when a tag is assigned that is not defined in
		/// the tag manager.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			_transform.Attach(this);
			components.Add(_transform);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return _transform; } }

		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy { get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); } }

		internal bool inScene { get { return !destroyed && !InPrefab; } }
		internal bool InPrefab { get { return isPrefab || (_transform.parent != null && _transform.parent.gameObject.InPrefab); } }

		internal void SetActiveSilently(bool value) { _activeSelf = value; }

		public void SetActive(bool value)
		{
			if (value == _activeSelf) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			bool now = activeInHierarchy;
			if (was == now || InPrefab) return;
			if (now) AwakeHierarchy();
			else DisableHierarchy();
		}

		// Awake, then OnEnable, on every active object of the hierarchy that has not had them.
		internal void AwakeHierarchy()
		{
			if (!activeInHierarchy || InPrefab) return;
			List<GameObject> all = new List<GameObject>();
			CollectActive(all);
			foreach (GameObject g in all) {
				foreach (Component c in g.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.awoken && !mb.destroyed) { mb.awoken = true; mb.Message("Awake"); }
				}
			}
			foreach (GameObject g in all) {
				foreach (Component c in g.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.enabled && !mb.destroyed) mb.Message("OnEnable");
				}
			}
		}

		void DisableHierarchy()
		{
			List<GameObject> all = new List<GameObject>();
			CollectInactiveChildren(all);
			foreach (GameObject g in all) {
				foreach (Component c in g.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken) {
						mb.StopAllCoroutines();
						if (mb.enabled) mb.Message("OnDisable");
					}
				}
			}
		}

		void CollectActive(List<GameObject> list)
		{
			if (!_activeSelf) return;
			list.Add(this);
			foreach (Transform child in _transform.children.ToArray()) child.gameObject.CollectActive(list);
		}

		void CollectInactiveChildren(List<GameObject> list)
		{
			list.Add(this);
			foreach (Transform child in _transform.children.ToArray())
				if (child.gameObject._activeSelf) child.gameObject.CollectInactiveChildren(list);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		#region Components

		internal Component AddComponentSilently(Type type, bool withRequired = false)
		{
			if (withRequired)
				foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
					if (GetComponent(r.m_Type0) == null) AddComponentSilently(r.m_Type0, true);
			Component c = (Component)Activator.CreateInstance(type);
			c.Attach(this);
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			// Components a [RequireComponent] names come first, as in Unity.
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = AddComponentSilently(componentType);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy && !InPrefab) {
				mb.awoken = true;
				mb.Message("Awake");
				if (mb.enabled && !mb.destroyed) mb.Message("OnEnable");
			}
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t;
				try { t = a.GetType(name, false); } catch { t = null; }
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in _transform.children) {
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectComponents(type, includeInactive, list);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		void CollectComponents(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(GetComponents(type));
			foreach (Transform child in _transform.children) child.gameObject.CollectComponents(type, includeInactive, list);
		}

		#endregion

		#region Messages

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) received |= mb.Message(methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		#endregion

		#region Find

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (Object o in All.ToArray()) {
				GameObject g = o as GameObject;
				if (g != null && g.inScene) yield return g;
			}
		}

		/// <summary>
		/// Matches the exact name only, so a name with slashes is not read as a path through
		/// parents as Unity does.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject g in SceneObjects())
				if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		/// <summary>
		/// A tag that no object has gives null here (an empty array below), unlike Unity, which
		/// throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in SceneObjects())
				if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in SceneObjects())
				if (g.tag == tag && g.activeInHierarchy) list.Add(g);
			return list.ToArray();
		}

		#endregion

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (Transform child in _transform.children.ToArray()) child.gameObject.DestroyNow();
			bool active = activeInHierarchy;
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && !mb.destroyed) {
					if (active && mb.enabled) mb.Message("OnDisable");
					mb.Message("OnDestroy");
				}
			}
			foreach (Component c in components.ToArray()) c.DestroyComponent();
			if (_transform.parent != null) _transform.parent.children.Remove(_transform);
			base.DestroyNow();
		}

		// Renderer shortcuts of Unity 4.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}

	public class Component : Object
	{
		GameObject _gameObject;

		internal void Attach(GameObject go) { _gameObject = go; }

		internal void DestroyComponent()
		{
			if (_gameObject != null) _gameObject.components.Remove(this);
			base.DestroyNow();
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			// Destroying a Transform here destroys its whole GameObject; Unity refuses and logs an
			// error saying to destroy the GameObject instead.
			if (this is Transform) { _gameObject.DestroyNow(); return; }
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null && mb.awoken) {
				if (mb.enabled && _gameObject.activeInHierarchy) mb.Message("OnDisable");
				mb.Message("OnDestroy");
			}
			DestroyComponent();
		}

		public override string name { get { return _gameObject != null ? _gameObject.name : base.name; } set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }

		public bool CompareTag(string tag) { return _gameObject.tag == tag; }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { _gameObject.SendMessage(methodName, options); }

		public Renderer renderer { get { return _gameObject.renderer; } }
		public Collider collider { get { return _gameObject.collider; } }
		public Rigidbody rigidbody { get { return _gameObject.rigidbody; } }
		public Camera camera { get { return _gameObject.camera; } }
		public AudioSource audio { get { return _gameObject.audio; } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set {
				if (_enabled == value) return;
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && gameObject != null && gameObject.activeInHierarchy && !gameObject.InPrefab)
					mb.Message(value ? "OnEnable" : "OnDisable");
			}
		}
	}
}
