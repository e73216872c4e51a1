// Stand-in for the game engine's runtime services (UnityEngine: Time, Input, KeyCode, Debug,
// PlayerPrefs, Application, Resources, the inspector attributes; UnityEngine.SceneManagement).
// Input is a device that the host sets: SetButton, SetKey, SetAxis and mousePosition.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public enum KeyCode {
		None = 0, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, G = 103, L = 108, O = 111, P = 112, Q = 113,
		End = 279, Mouse0 = 323
	}

	public static class Input {
		static readonly HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; set; }

		public static void SetButton(string name, bool down) { if (down) held.Add(name); else held.Remove(name); }
		public static void SetKey(KeyCode key, bool down) => SetButton(Key(key), down);
		public static void SetAxis(string name, float value) => axes[name] = value;

		/// <summary>
		/// Returns the set value with no smoothing, the same value GetAxisRaw gives, while Unity
		/// applies an axis's sensitivity and gravity to GetAxis but not to GetAxisRaw.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
		public static float GetAxisRaw(string name) => GetAxis(name);
		/// <summary>
		/// A button name that was never set reads false here, unlike Unity, which throws for a name
		/// that is not set up in its input settings.
		/// </summary>
		public static bool GetButton(string name) => held.Contains(name);
		// Down and Up are true on the one frame that the state changes.
		public static bool GetButtonDown(string name) => held.Contains(name) && !before.Contains(name);
		public static bool GetButtonUp(string name) => !held.Contains(name) && before.Contains(name);
		/// <summary>
		/// Only "space" is turned into a key here; any other name is read as a button name, where
		/// Unity takes it as a key name.
		/// </summary>
		public static bool GetKey(string name) => GetButton(name == "space" ? Key(KeyCode.Space) : name);
		public static bool GetKey(KeyCode key) => GetButton(Key(key));
		public static bool GetKeyDown(KeyCode key) => GetButtonDown(Key(key));
		public static bool GetKeyUp(KeyCode key) => GetButtonUp(Key(key));

		static string Key(KeyCode k) => "key:" + k;
		internal static void EndFrame() { before.Clear(); before.UnionWith(held); }
		internal static void Reset() { held.Clear(); before.Clear(); axes.Clear(); mousePosition = Vector3.zero; }
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message == null ? "Null" : message.ToString());
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	// Kept for the run; Save writes them to PlayerPrefs.txt in the working folder, which the next
	// run reads.
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> values;
		static Dictionary<string, string> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file)) {
						int tab = line.IndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				return values;
			}
		}
		public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
		public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
		public static int GetInt(string key) => Values.TryGetValue(key, out var v) ? (int)float.Parse(v, CultureInfo.InvariantCulture) : 0;
		public static float GetFloat(string key) => Values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0f;
		public static void Save() {
			var lines = new List<string>();
			foreach (var pair in Values) lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(file, lines);
		}
		internal static void Reset() => values = null;
	}

	public static class Application {
		public static void Quit() => Engine.quitRequested = true;
	}

	public static class Resources {
		public static Object Load(string path, Type systemTypeInstance) {
			Object o = Engine.LoadResource(path);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		internal readonly Type m_Type;
		public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name { get; internal set; }
	}

	public static class SceneManager {
		internal static string activeScene = "";
		// The current scene's objects go at the end of the frame; the host builds the new one.
		public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
		public static Scene GetActiveScene() => new Scene { name = activeScene };
	}
}
