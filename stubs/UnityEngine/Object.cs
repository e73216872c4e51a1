// Stand-in for the game engine's object model (UnityEngine: Object, Component, Behaviour,
// MonoBehaviour, GameObject): names, tags, active state, components, messages, copies and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string m_name;
		public virtual string name { get => m_name; set => m_name = value; }

		// A destroyed object equals null and converts to false, as in the engine.
		public static implicit operator bool(Object o) => !IsNull(o);
		internal static bool IsNull(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object x, Object y) {
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) => !(x == y);
		public override bool Equals(object o) => o is Object other ? this == other : o is null && IsNull(this);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);

		public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj, 0);
		public static void Destroy(Object obj, float t) => Engine.ScheduleDestroy(obj, t);

		// Objects of active GameObjects in the scene, in creation order; includeInactive adds the
		// inactive ones (never prefabs).
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object {
			var found = new List<T>();
			foreach (GameObject go in Engine.SceneObjects()) {
				if (!includeInactive && !go.activeInHierarchy) continue;
				if (go is T t) found.Add(t);
				foreach (Component c in go.components) if (c is T ct) found.Add(ct);
			}
			return found.ToArray();
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject m_gameObject;
		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject.transform;
		public override string name { get => m_gameObject.name; set => m_gameObject.name = value; }
		public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
		public bool CompareTag(string t) => m_gameObject.CompareTag(t);
		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
		public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
		public void BroadcastMessage(string methodName) => m_gameObject.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object parameter) => m_gameObject.BroadcastMessage(methodName, parameter);
		// Called when the component is made, and again on a copy, before any script callback.
		internal virtual void OnCreated() { }
	}

	public class Behaviour : Component {
		[SerializeField] bool m_Enabled = true;
		public bool enabled {
			get => m_Enabled;
			// Turning a script off only clears the flag here, whereas Unity also calls the
			// script's OnDisable.
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (value && gameObject.activeInHierarchy) Engine.Activate(this);
			}
		}
		public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(string methodName, object value) {
			// A method name that is not found leaves m null and throws a NullReferenceException
			// here, where Unity logs an error instead.
			var m = Engine.FindMethod(GetType(), methodName, value);
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return Engine.StartCoroutine(this, routine);
		}
	}

	public sealed class GameObject : Object {
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelf_ = true;
		[NonSerialized] internal bool isAsset;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			AddComponentInternal(typeof(Transform));
			Engine.Register(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => activeSelf_;
		public bool activeInHierarchy => !destroyed && activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool CompareTag(string t) => tag == t;

		/// <summary>
		/// Deactivating only clears the flag here, with none of the OnDisable calls Unity makes on
		/// the object's scripts.
		/// </summary>
		public void SetActive(bool value) {
			if (activeSelf_ == value) return;
			bool was = activeInHierarchy;
			activeSelf_ = value;
			if (!was && activeInHierarchy) Engine.ActivateHierarchy(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type) == null) AddComponent(req.m_Type);
			Component c = AddComponentInternal(type);
			Engine.EmptyNotNull(c);
			if (c is Behaviour b && activeInHierarchy) Engine.Activate(b);
			return c;
		}

		internal Component AddComponentInternal(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			components.Add(c);
			c.OnCreated();
			return c;
		}

		Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => !((Component)(object)c).destroyed);
		public T[] GetComponents<T>() => components.OfType<T>().Where(c => !((Component)(object)c).destroyed).ToArray();

		// Children searches skip inactive objects, as in the engine.
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() {
			var found = new List<T>();
			CollectInChildren(this, found);
			return found.ToArray();
		}
		static void CollectInChildren<T>(GameObject go, List<T> found) {
			if (!go.activeInHierarchy) return;
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children) CollectInChildren(child.gameObject, found);
		}
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		// Calls the named method, private ones too, on every script of this object and of its
		// children, the active ones alone, as in the engine.
		public void BroadcastMessage(string methodName) => Broadcast(methodName, null, false);
		public void BroadcastMessage(string methodName, object parameter) => Broadcast(methodName, parameter, true);
		void Broadcast(string methodName, object parameter, bool hasParameter) {
			if (!activeInHierarchy) return;
			SendToScripts(methodName, parameter, hasParameter, false);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Broadcast(methodName, parameter, hasParameter);
		}

		// Calls the named method on each script of this object alone (the enabled ones, for the loop's callbacks).
		internal void SendToScripts(string methodName, object parameter, bool hasParameter, bool enabledOnly) {
			foreach (Component c in components.ToArray()) {
				if (c.destroyed || c is not MonoBehaviour script || (enabledOnly && !script.enabled)) continue;
				var m = Engine.FindMethod(c.GetType(), methodName, parameter);
				if (m == null) continue;
				object[] args = m.GetParameters().Length == 1 ? new[] { hasParameter ? parameter : null } : null;
				Engine.Call(c, m, args);
			}
		}

		public static GameObject Find(string name) => Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
	}
}
