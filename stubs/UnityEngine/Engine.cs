// Stand-in for the game engine's own loop, which is not a part of the engine's scripting surface:
// the host (the example, or a test) loads a scene with Load, makes prefabs with MakePrefab and runs
// frames with RunFrame. Script callbacks are found by name, as the engine finds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> pending = new List<Behaviour>();
		static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, float resumeAt)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
		static readonly HashSet<Behaviour> awoken = new HashSet<Behaviour>(ReferenceEqualityComparer.Instance);
		static readonly HashSet<Behaviour> started = new HashSet<Behaviour>(ReferenceEqualityComparer.Instance);
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
		static int loading;
		internal static string sceneToLoad;
		internal static bool quitRequested;

		/// <summary>True once a script has called Application.Quit: the host's loop ends.</summary>
		public static bool QuitRequested => quitRequested;

		/// <summary>Forgets the whole scene, the prefabs, the resources, the time and the input: a new run.</summary>
		public static void Reset() {
			objects.Clear(); pending.Clear(); doomed.Clear(); routines.Clear(); awoken.Clear(); started.Clear(); resources.Clear();
			loading = 0; sceneToLoad = null; quitRequested = false; Errors.Clear();
			Time.time = 0; Time.deltaTime = 0;
			Input.Reset();
			Physics.Reset();
			PlayerPrefs.Reset();
			UnityEngine.SceneManagement.SceneManager.activeScene = "";
		}

		/// <summary>Builds a scene: Awake and OnEnable of what build makes run once it is all made and wired, as when the engine loads a scene.</summary>
		public static void Load(Action build) {
			loading++;
			try { build(); } finally { loading--; }
			if (loading > 0) return;
			var woken = pending.ToList();
			pending.Clear();
			foreach (Behaviour b in woken) if (!b.destroyed && !b.gameObject.isAsset && b.gameObject.activeInHierarchy) Activate(b);
		}

		/// <summary>Turns an object made in code into a prefab: out of the scene, no callbacks, only a source for copies.</summary>
		public static GameObject MakePrefab(GameObject root) {
			foreach (Transform t in root.Hierarchy()) {
				t.gameObject.isAsset = true;
				objects.Remove(t.gameObject);
			}
			return root;
		}
		static IEnumerable<Transform> Hierarchy(this GameObject go) {
			yield return go.transform;
			foreach (Transform c in go.transform.children.ToArray())
				foreach (Transform t in c.gameObject.Hierarchy()) yield return t;
		}

		/// <summary>Registers what Resources.Load returns under that name.</summary>
		public static void RegisterResource(string name, Object asset) => resources[name] = asset;
		internal static Object LoadResource(string name) => resources.TryGetValue(name, out var o) ? o : null;

		/// <summary>Makes this player object the host's own: isLocalPlayer is true for it alone.</summary>
		public static void SetLocalPlayer(GameObject player) {
			foreach (var id in Object.FindObjectsOfType<Networking.NetworkIdentity>(true)) id.localPlayer = false;
			player.GetComponent<Networking.NetworkIdentity>().localPlayer = true;
		}

		/// <summary>Runs one frame of deltaTime seconds.</summary>
		public static void RunFrame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			CharacterController.BeginFrame(deltaTime);
			foreach (Behaviour b in Live()) if (!started.Contains(b) && b.isActiveAndEnabled && started.Add(b)) Call(b, "Start");
			Physics.Step(deltaTime);
			foreach (NavMeshAgent agent in Live().OfType<NavMeshAgent>()) if (agent.isActiveAndEnabled) agent.Step(deltaTime); // before Update, as in the engine
			foreach (Behaviour b in Live()) if (started.Contains(b) && b.isActiveAndEnabled) Call(b, "Update");
			foreach (Animator anim in Live().OfType<Animator>()) {
				if (!anim.isActiveAndEnabled) continue;
				anim.gameObject.SendToScripts("OnAnimatorMove", null, false, true);
				anim.gameObject.SendToScripts("OnAnimatorIK", null, false, true);
			}
			ResumeCoroutines();
			Input.EndFrame();
			foreach (var d in doomed.Where(d => d.due <= Time.time).ToList()) {
				doomed.Remove(d);
				DestroyNow(d.obj);
			}
			if (sceneToLoad != null) {
				foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
				UnityEngine.SceneManagement.SceneManager.activeScene = sceneToLoad;
				sceneToLoad = null;
			}
		}

		static List<Behaviour> Live() => objects.ToList().SelectMany(g => g.components.ToList()).OfType<Behaviour>().Where(b => !b.destroyed).ToList();
		internal static IEnumerable<GameObject> SceneObjects() => objects.ToList();
		internal static void Register(GameObject go) => objects.Add(go);

		// Awake (once) and OnEnable, now, or after the scene is loaded.
		internal static void Activate(Behaviour b) {
			if (loading > 0) { if (!pending.Contains(b)) pending.Add(b); return; }
			if (b.gameObject.isAsset) return;
			if (awoken.Add(b)) Call(b, "Awake");
			if (b.enabled) Call(b, "OnEnable");
		}
		internal static void ActivateHierarchy(GameObject go) {
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) if (c is Behaviour b && b.enabled) Activate(b);
			foreach (Transform t in go.transform.children.ToArray()) ActivateHierarchy(t.gameObject);
		}

		internal static void ScheduleDestroy(Object obj, float t) {
			if (obj is null) return;
			doomed.Add((obj, Time.time + t));
		}
		static void DestroyNow(Object obj) {
			if (obj.destroyed || obj is Transform) return;
			if (obj is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			var go = (GameObject)obj;
			foreach (Transform t in go.Hierarchy().ToList()) {
				t.gameObject.destroyed = true;
				foreach (Component comp in t.gameObject.components) comp.destroyed = true;
				objects.Remove(t.gameObject);
			}
			go.transform.parent?.children.Remove(go.transform);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Advance(owner, routine);
			return new Coroutine();
		}
		static void Advance(MonoBehaviour owner, IEnumerator routine) {
			bool more;
			try { more = routine.MoveNext(); } catch (Exception e) { Report(owner, "coroutine", e); return; }
			if (!more) return;
			float resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
			routines.Add((owner, routine, resumeAt));
		}
		static void ResumeCoroutines() {
			foreach (var r in routines.ToList()) {
				if (r.owner.destroyed) { routines.Remove(r); continue; }
				if (!r.owner.gameObject.activeInHierarchy || r.resumeAt > Time.time) continue;
				routines.Remove(r);
				Advance(r.owner, r.routine);
			}
		}

		// A public or serialized array, List or string field that the serializer leaves empty.
		internal static void EmptyNotNull(Component c) {
			foreach (FieldInfo f in Cloner.SerializedFields(c.GetType())) {
				if (f.GetValue(c) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
				else if (t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(t));
			}
		}

		internal static MethodInfo FindMethod(Type type, string name, object arg) {
			var key = (type, name, arg?.GetType());
			if (methods.TryGetValue(key, out var found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name) continue;
					var ps = m.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))) { found = m; break; }
				}
			}
			return methods[key] = found;
		}
		static void Call(Component c, string name) {
			if (FindMethod(c.GetType(), name, null) is MethodInfo m) Call(c, m, null);
		}
		// As in the engine, an exception in a script is reported and the frame goes on.
		internal static void Call(Component c, MethodInfo m, object[] args) {
			try { m.Invoke(c, args); } catch (TargetInvocationException e) { Report(c, m.Name, e.InnerException); }
		}
		static void Report(Component c, string where, Exception e) {
			Console.Error.WriteLine(e.GetType().Name + " in " + c.GetType().Name + "." + where + " on " + c.name + ": " + e.Message);
			Errors.Add(e);
		}
		/// <summary>The exceptions that scripts have thrown, for a host that wants to know.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
	}

	public sealed class Coroutine { }

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
