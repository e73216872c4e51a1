// Stand-in for the game engine's built-in components (UnityEngine: Animator, AudioSource,
// AudioClip, ParticleSystem, the renderers, Material, Light, Camera, ReflectionProbe,
// AudioListener, NavMeshAgent). There is no renderer, sound device or navigation mesh here: each
// keeps the state that the scripts set, for the scripts and the host to read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
	public enum AvatarIKHint { LeftKnee, RightKnee, LeftElbow, RightElbow }

	public class Animator : Behaviour {
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] readonly Dictionary<AvatarIKGoal, (Vector3 pos, Quaternion rot, float posWeight, float rotWeight)> goals = new Dictionary<AvatarIKGoal, (Vector3, Quaternion, float, float)>();
		[NonSerialized] readonly Dictionary<AvatarIKHint, (Vector3 pos, float weight)> hints = new Dictionary<AvatarIKHint, (Vector3, float)>();
		[NonSerialized] Vector3 lookAt;
		[NonSerialized] float lookAtWeight;

		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0f;

		public void SetLookAtPosition(Vector3 p) => lookAt = p;
		public void SetLookAtWeight(float w) => lookAtWeight = w;
		public void SetIKPosition(AvatarIKGoal g, Vector3 p) => goals[g] = Goal(g) with { pos = p };
		public void SetIKRotation(AvatarIKGoal g, Quaternion r) => goals[g] = Goal(g) with { rot = r };
		public void SetIKPositionWeight(AvatarIKGoal g, float w) => goals[g] = Goal(g) with { posWeight = w };
		public void SetIKRotationWeight(AvatarIKGoal g, float w) => goals[g] = Goal(g) with { rotWeight = w };
		public void SetIKHintPosition(AvatarIKHint h, Vector3 p) => hints[h] = Hint(h) with { pos = p };
		public void SetIKHintPositionWeight(AvatarIKHint h, float w) => hints[h] = Hint(h) with { weight = w };
		public Vector3 GetIKPosition(AvatarIKGoal g) => Goal(g).pos;
		public Quaternion GetIKRotation(AvatarIKGoal g) => Goal(g).rot;
		public float GetIKPositionWeight(AvatarIKGoal g) => Goal(g).posWeight;
		public float GetIKRotationWeight(AvatarIKGoal g) => Goal(g).rotWeight;
		public Vector3 GetIKHintPosition(AvatarIKHint h) => Hint(h).pos;
		public float GetIKHintPositionWeight(AvatarIKHint h) => Hint(h).weight;
		(Vector3 pos, Quaternion rot, float posWeight, float rotWeight) Goal(AvatarIKGoal g) => goals.TryGetValue(g, out var v) ? v : (Vector3.zero, Quaternion.identity, 0, 0);
		(Vector3 pos, float weight) Hint(AvatarIKHint h) => hints.TryGetValue(h, out var v) ? v : (Vector3.zero, 0);
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		/// <summary>What has played, in order (there is no sound device).</summary>
		[NonSerialized] public readonly List<AudioClip> played = new List<AudioClip>();
		public AudioClip clip;
		public void Play() => played.Add(clip);
		public void PlayOneShot(AudioClip clip) => played.Add(clip);
		/// <summary>
		/// volumeScale is ignored here, unlike the engine, which scales the one-shot's volume by
		/// it; only the clip is recorded.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add(clip);
	}

	public class ParticleSystem : Component {
		public Color startColor = Color.white;
		[NonSerialized] bool playing, paused;
		[NonSerialized] int particleCount_;
		public bool isPlaying => playing;
		public bool isPaused => paused;
		public int particleCount => particleCount_;
		/// <summary>
		/// Each Play adds exactly one to particleCount here, whereas the engine's count follows
		/// emission and particle lifetimes over time.
		/// </summary>
		public void Play() { playing = true; paused = false; particleCount_++; }
		public void Pause() { playing = false; paused = true; }
		public void Clear() => particleCount_ = 0;
	}

	public class Material : Object {
		readonly Dictionary<string, Color> colors;
		public Material(Material source) { colors = new Dictionary<string, Color>(source.colors); name = source.name; }
		public Material(string name) { colors = new Dictionary<string, Color>(); this.name = name; }
		public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
		public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out var c) ? c : Color.black;
	}

	// The material of a renderer is its own copy of the shared one from the first read on.
	public class Renderer : Component {
		public Material[] sharedMaterials = { new Material("Default-Material") };
		[NonSerialized] Material[] instances;
		public Material material => materials[0];
		public Material[] materials => instances ??= sharedMaterials.Select(m => new Material(m)).ToArray();
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }
	public class TrailRenderer : Renderer { }

	public class Light : Behaviour {
		public Color color = Color.white;
	}

	public class ReflectionProbe : Behaviour { }
	public class AudioListener : Behaviour { }

	public class Camera : Behaviour {
		const float screenWidth = 1280, screenHeight = 720;
		public float fieldOfView = 60f;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

		// Through the camera's pose and vertical field of view, for a 1280 x 720 screen.
		public Ray ScreenPointToRay(Vector3 pos) {
			float tan = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float x = (pos.x / screenWidth * 2 - 1) * tan * screenWidth / screenHeight;
			float y = (pos.y / screenHeight * 2 - 1) * tan;
			Quaternion r = transform.rotation;
			// The ray starts at the camera's own position here, while the engine starts it on the
			// near clip plane and uses the camera's real pixel size.
			return new Ray(transform.position, r * new Vector3(x, y, 1));
		}
	}

	// No navigation mesh: the agent walks straight to its destination at its speed, turning its
	// object to face where it goes (updateRotation, as in the engine).
	public class NavMeshAgent : Behaviour {
		public float speed = 3.5f;
		public float radius = 0.5f;
		public bool updatePosition = true;
		public bool updateRotation = true;
		[NonSerialized] Vector3? next;
		[NonSerialized] Vector3? destination;
		[NonSerialized] bool stopped;

		public Vector3 nextPosition { get => next ?? transform.position; set => next = value; }
		public float remainingDistance => destination.HasValue ? Vector3.Distance(nextPosition, destination.Value) : 0f;
		public bool SetDestination(Vector3 target) {
			// SetDestination fails here only for an inactive or disabled agent; the engine also
			// fails for an agent that is off the navigation mesh.
			if (!isActiveAndEnabled) return false;
			destination = target;
			return true;
		}
		public void Stop() => stopped = true;
		public void Resume() => stopped = false;
		/// <summary>
		/// Warp always returns true here, while the engine returns false when no navigation mesh
		/// lies near the position.
		/// </summary>
		public bool Warp(Vector3 position) {
			next = position;
			destination = null;
			transform.position = position;
			return true;
		}

		internal void Step(float dt) {
			Vector3 from = nextPosition;
			if (!stopped && destination.HasValue) {
				Vector3 to = destination.Value - from;
				float step = speed * dt;
				next = to.magnitude <= step ? destination.Value : from + to.normalized * step;
			} else next = from;
			Vector3 travel = new Vector3(next.Value.x - from.x, 0, next.Value.z - from.z);
			if (updateRotation && travel != Vector3.zero) transform.rotation = Quaternion.LookRotation(travel, Vector3.up);
			if (updatePosition) transform.position = next.Value;
		}
	}
}
