// Stand-in for the game engine's physics (UnityEngine: Collider, BoxCollider, CharacterController,
// Rigidbody, Physics, RaycastHit, Collision, ControllerColliderHit). Colliders are axis-aligned
// boxes; there is no level geometry but a floor at height 0 for character controllers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider : Component {
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		internal virtual Vector3 localCenter => Vector3.zero;
		internal virtual Vector3 localSize => Vector3.one;
		internal bool live => !destroyed && m_Enabled && gameObject.activeInHierarchy && !gameObject.isAsset;

		// World bounds at a position of the transform: the box of the turned, scaled shape.
		internal (Vector3 min, Vector3 max) BoundsAt(Vector3 position) {
			Quaternion r = transform.rotation;
			Vector3 s = transform.lossyScale, half = Vector3.Scale(localSize, s) * 0.5f;
			Vector3 c = position + r * Vector3.Scale(localCenter, s);
			Vector3 ext = new Vector3(
				Math.Abs((r * Vector3.right).x) * half.x + Math.Abs((r * Vector3.up).x) * half.y + Math.Abs((r * Vector3.forward).x) * half.z,
				Math.Abs((r * Vector3.right).y) * half.x + Math.Abs((r * Vector3.up).y) * half.y + Math.Abs((r * Vector3.forward).y) * half.z,
				Math.Abs((r * Vector3.right).z) * half.x + Math.Abs((r * Vector3.up).z) * half.y + Math.Abs((r * Vector3.forward).z) * half.z);
			return (c - ext, c + ext);
		}
		internal (Vector3 min, Vector3 max) bounds => BoundsAt(transform.position);
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 localCenter => center;
		internal override Vector3 localSize => size;
	}

	public class CharacterController : Collider {
		public Vector3 center;
		public float height = 2f;
		public float radius = 0.5f;
		[NonSerialized] Vector3 moved, lastVelocity;
		static float frameTime;
		internal override Vector3 localCenter => center;
		internal override Vector3 localSize => new Vector3(radius * 2, height, radius * 2);

		/// <summary>The motion of the last frame, per second.</summary>
		public Vector3 velocity => lastVelocity;

		/// <summary>
		/// isGrounded is worked out from where the controller stands now: at or near the floor at
		/// height 0, or just above the top of another collider. Unity instead reports whether the
		/// last Move touched the ground.
		/// </summary>
		public bool isGrounded {
			get {
				var b = bounds;
				if (b.min.y <= Physics.Skin) return true;
				return Physics.Live().Any(o => o.transform.root != transform.root && !Physics.Ignored(this, o) && Overlaps(Shift(b, new Vector3(0, -2 * Physics.Skin, 0)), o.bounds) && o.bounds.max.y <= b.min.y + Physics.Skin);
			}
		}

		// Moves until the first collider in the way (one it starts inside doesn't stop it), never
		// below the floor, and tells the scripts what it ran into.
		public void Move(Vector3 motion) {
			if (!enabled) return;
			var start = bounds;
			float t = 1f;
			Collider blocker = null;
			Vector3 normal = Vector3.zero;
			foreach (Collider o in Physics.Live()) {
				if (o.transform.root == transform.root || Physics.Ignored(this, o) || Overlaps(start, o.bounds)) continue;
				if (Physics.Sweep(start, motion, o.bounds, out float hitT, out Vector3 n) && hitT < t) { t = hitT; blocker = o; normal = n; }
			}
			Vector3 step = blocker == null ? motion : motion * Math.Max(0, t - 1e-3f);
			if (start.min.y + step.y < 0) step.y = -start.min.y;
			transform.position += step;
			moved += step;
			if (blocker != null) {
				var hit = new ControllerColliderHit { controller = this, collider = blocker, point = transform.position, normal = normal, moveDirection = motion.normalized };
				gameObject.BroadcastMessage("OnControllerColliderHit", hit);
			}
		}

		internal static void BeginFrame(float deltaTime) {
			foreach (CharacterController c in Object.FindObjectsOfType<CharacterController>()) {
				c.lastVelocity = frameTime > 0 ? c.moved / frameTime : Vector3.zero;
				c.moved = Vector3.zero;
			}
			frameTime = deltaTime;
		}

		static (Vector3, Vector3) Shift((Vector3 min, Vector3 max) b, Vector3 d) => (b.min + d, b.max + d);
		internal static bool Overlaps((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
			a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;
	}

	public class ControllerColliderHit {
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
	}

	public class Collision {
		public GameObject gameObject { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		/// <summary>
		/// angularVelocity is only kept. Nothing in this stub turns the body by it, whereas Unity's
		/// physics would rotate the body.
		/// </summary>
		public Vector3 angularVelocity;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;
		// The engine's default force mode: a force changes velocity by force / mass each second.
		public void AddForce(Vector3 force) => velocity += force * (Time.deltaTime / mass);
		public void AddRelativeForce(Vector3 force) => AddForce(transform.rotation * force);
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public Transform transform => collider == null ? null : collider.transform;
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics {
		internal const float Skin = 0.01f;
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static readonly HashSet<(Collider, Collider)> touched = new HashSet<(Collider, Collider)>();

		internal static void Reset() { ignored.Clear(); touched.Clear(); }
		internal static IEnumerable<Collider> Live() => Object.FindObjectsOfType<Collider>().Where(c => c.live);
		internal static bool Ignored(Collider a, Collider b) => ignored.Contains((a, b)) || ignored.Contains((b, a));

		public static void IgnoreCollision(Collider a, Collider b) { if (a && b) ignored.Add((a, b)); }

		public static Collider[] OverlapSphere(Vector3 position, float radius) =>
			Live().Where(c => {
				var b = c.bounds;
				Vector3 p = new Vector3(Math.Clamp(position.x, b.min.x, b.max.x), Math.Clamp(position.y, b.min.y, b.max.y), Math.Clamp(position.z, b.min.z, b.max.z));
				return (p - position).magnitude <= radius;
			}).ToArray();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity);

		// The nearest collider on the ray; as in the engine, one that the ray starts inside is not hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = default;
			Vector3 dir = direction.normalized;
			float best = maxDistance, reach = Math.Min(maxDistance, 1e6f); // finite: 0 * infinity is NaN
			foreach (Collider c in Live()) {
				var b = c.bounds;
				if (Inside(origin, b)) continue;
				if (Sweep((origin, origin), dir * reach, b, out float t, out Vector3 n) && t * reach <= best) {
					best = t * reach;
					hitInfo = new RaycastHit { collider = c, point = origin + dir * best, normal = n, distance = best };
				}
			}
			return hitInfo.collider != null;
		}

		static bool Inside(Vector3 p, (Vector3 min, Vector3 max) b) =>
			p.x > b.min.x && p.x < b.max.x && p.y > b.min.y && p.y < b.max.y && p.z > b.min.z && p.z < b.max.z;

		// When a box moving by motion first touches another: t in 0..1 of the motion, with the face normal.
		internal static bool Sweep((Vector3 min, Vector3 max) box, Vector3 motion, (Vector3 min, Vector3 max) other, out float t, out Vector3 normal) {
			float enter = 0, exit = 1;
			int axis = -1;
			float[] m = { motion.x, motion.y, motion.z };
			float[] amin = { box.min.x, box.min.y, box.min.z }, amax = { box.max.x, box.max.y, box.max.z };
			float[] bmin = { other.min.x, other.min.y, other.min.z }, bmax = { other.max.x, other.max.y, other.max.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(m[i]) < 1e-9f) {
					if (amax[i] < bmin[i] || amin[i] > bmax[i]) { t = 0; normal = default; return false; }
					continue;
				}
				float t0 = (bmin[i] - amax[i]) / m[i], t1 = (bmax[i] - amin[i]) / m[i];
				if (t0 > t1) (t0, t1) = (t1, t0);
				if (t0 > enter) { enter = t0; axis = i; }
				exit = Math.Min(exit, t1);
				if (enter > exit) { t = 0; normal = default; return false; }
			}
			t = enter;
			normal = axis < 0 ? Vector3.zero : axis == 0 ? new Vector3(-Math.Sign(m[0]), 0, 0) : axis == 1 ? new Vector3(0, -Math.Sign(m[1]), 0) : new Vector3(0, 0, -Math.Sign(m[2]));
			return true;
		}

		// Each frame a body that is not kinematic moves by its velocity (and falls with gravity); a
		// collider it moves into or through collides with it once: OnCollisionEnter on both objects,
		// sent with the body where it touches, before it goes on to the end of its step.
		internal static void Step(float dt) {
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
				if (body.destroyed || body.isKinematic) continue;
				if (body.useGravity) body.velocity += gravity * dt;
				Vector3 motion = body.velocity * dt;
				Collider[] own = body.gameObject.GetComponents<Collider>().Where(c => c.live).ToArray();
				var hits = new List<(float t, Collider mine, Collider other)>();
				foreach (Collider mine in own) {
					var box = mine.bounds;
					foreach (Collider other in Live()) {
						if (other.gameObject == body.gameObject || Ignored(mine, other) || touched.Contains((mine, other))) continue;
						if (CharacterController.Overlaps(box, other.bounds)) hits.Add((0, mine, other));
						else if (Sweep(box, motion, other.bounds, out float t, out _)) hits.Add((t, mine, other));
					}
				}
				Vector3 start = body.transform.position;
				foreach (var hit in hits.OrderBy(h => h.t)) {
					body.transform.position = start + motion * hit.t;
					// A pair stays in touched until Physics.Reset, so the same two colliders never
					// send OnCollisionEnter to each other again. Unity sends it anew once they
					// have parted and met again.
					touched.Add((hit.mine, hit.other));
					touched.Add((hit.other, hit.mine));
					hit.mine.gameObject.SendToScripts("OnCollisionEnter", new Collision { gameObject = hit.other.gameObject, collider = hit.other }, true, false);
					hit.other.gameObject.SendToScripts("OnCollisionEnter", new Collision { gameObject = hit.mine.gameObject, collider = hit.mine }, true, false);
				}
				// The body always ends at the full step and passes through whatever it hit.
				// Unity's solver would stop the body or push it back.
				body.transform.position = start + motion;
			}
		}
	}
}
