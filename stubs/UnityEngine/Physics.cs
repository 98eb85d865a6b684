// Stand-in for Unity's physics, plain: non-kinematic Rigidbodies fall with gravity and move; a solid box of a moving
// body is pushed out of the solid boxes it overlaps along the shortest axis, losing only its speed towards them (a
// kinematic body moved with MovePosition carries what rests on it); trigger boxes send OnTriggerEnter/Exit.
// Boxes are unrotated (BoxCollider center and size, scaled by the object).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { VelocityChange }

	public partial struct RaycastHit
	{
		public Collider collider;
	}

	public partial class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		// a kinematic body moved in the physics step carries what rests on it at the speed of that move
		internal Vector3 moveVelocity;
		public void MovePosition(Vector3 p) {
			if (isKinematic && Time.inFixedStep) moveVelocity = (p - transform.position) / Time.fixedDeltaTime;
			transform.position = p;
		}
		public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }
		public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += torque; }
	}

	public partial class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale, sz = Vector3.Scale(s, size);
				return new Bounds(transform.position + Vector3.Scale(s, center), new Vector3(Math.Abs(sz.x), Math.Abs(sz.y), Math.Abs(sz.z)));
			}
		}
	}

	public static partial class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		const float friction = 0.6f;
		static bool[,] ignore = new bool[32, 32];
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		public static void IgnoreLayerCollision(int layer1, int layer2) {
			ignore[layer1, layer2] = ignore[layer2, layer1] = true;
		}

		internal static void Reset() { ignore = new bool[32, 32]; touching.Clear(); }

		class Box { public Collider c; public Rigidbody rb; public Vector3 min, max; }

		static bool Overlap(Box a, Box b) {
			return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
		}

		static bool Meet(Box a, Box b) {
			return a.c != b.c && (a.rb == null || a.rb != b.rb) && !ignore[a.c.gameObject.layer, b.c.gameObject.layer];
		}

		internal static void Step(float dt) {
			List<Box> boxes = new List<Box>();
			foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy).ToArray()) {
				foreach (Rigidbody rb in go.GetComponents<Rigidbody>()) {
					if (rb.isKinematic) continue;
					if (rb.useGravity) rb.velocity += gravity * dt;
					rb.transform.position += rb.velocity * dt;
				}
			}
			foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy).ToArray()) {
				foreach (Collider c in go.GetComponents<Collider>()) {
					if (!c.enabled) continue;
					Bounds b = c.bounds;
					boxes.Add(new Box { c = c, rb = c.attachedRigidbody, min = b.min, max = b.max });
				}
			}
			// solid boxes of moving bodies are pushed out of the solid boxes they overlap
			foreach (Box a in boxes) {
				if (a.c.isTrigger || a.rb == null || a.rb.isKinematic) continue;
				foreach (Box b in boxes) {
					if (b.c.isTrigger || !Meet(a, b) || !Overlap(a, b)) continue;
					Vector3 carried = b.rb != null && b.rb.isKinematic ? b.rb.moveVelocity : Vector3.zero;
					float[] push = new float[3];
					float best = float.MaxValue;
					int axis = 0;
					for (int i = 0; i < 3; i++) {
						float up = Get(b.max, i) - Get(a.min, i), down = Get(a.max, i) - Get(b.min, i), moving = Get(a.rb.velocity - carried, i);
						// back against its motion, or out on the side of its centre when it is still
						push[i] = (moving != 0 ? moving < 0 : Get(a.min + a.max - b.min - b.max, i) >= 0) ? up : -down;
						if (Math.Min(up, down) < best) { best = Math.Min(up, down); axis = i; }
					}
					Vector3 offset = Vector3.zero;
					Set(ref offset, axis, push[axis]);
					a.rb.transform.position += offset;
					// only the speed towards the other box is taken away: what rests on a moving box keeps its speed
					Vector3 v = a.rb.velocity;
					float towards = Get(v - carried, axis) * Math.Sign(push[axis]);
					float normal = Math.Max(0f, -towards);
					if (towards < 0) Set(ref v, axis, Get(carried, axis));
					if (axis == 1 && push[1] > 0) {
						// friction, as strong as the stop on the box, slows the sliding of a body that lands or rests on it
						float slow = Math.Max(0f, 1f - friction * normal / Math.Max(1e-5f, new Vector2(v.x, v.z).magnitude));
						v.x *= slow;
						v.z *= slow;
					}
					a.rb.velocity = v;
					foreach (Box o in boxes.Where(o => o.rb == a.rb)) { o.min += offset; o.max += offset; }
				}
			}
			// triggers: where one box is a trigger and one of the two has a Rigidbody
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			foreach (Box a in boxes) {
				if (a.rb == null) continue;
				foreach (Box b in boxes) {
					if (!(a.c.isTrigger || b.c.isTrigger) || !Meet(a, b)) continue;
					if (b.rb != null && b.c.GetInstanceID() < a.c.GetInstanceID()) continue;
					if (Overlap(a, b)) now.Add(Tuple.Create(a.c, b.c));
				}
			}
			foreach (var pair in now.Where(p => !touching.Contains(p)).ToArray()) {
				Notify("OnTriggerEnter", pair);
			}
			foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray()) {
				if (pair.Item1 && pair.Item2 && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy) Notify("OnTriggerExit", pair);
			}
			touching = now;
			foreach (Box b in boxes) if (b.rb != null) b.rb.moveVelocity = Vector3.zero;
		}

		static void Notify(string message, Tuple<Collider, Collider> pair) {
			if (pair.Item1) pair.Item1.gameObject.SendMessage(message, pair.Item2, SendMessageOptions.DontRequireReceiver);
			if (pair.Item2) pair.Item2.gameObject.SendMessage(message, pair.Item1, SendMessageOptions.DontRequireReceiver);
		}

		static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		static void Set(ref Vector3 v, int i, float f) { if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f; }
	}
}
