// Stand-in of physics (Collider, Rigidbody, Physics.Raycast): bodies integrated each fixed step, colliders as world-aligned boxes, trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		// The collider's own box in local space: its centre and half size.
		internal virtual void LocalBox(out Vector3 center, out Vector3 half)
		{
			center = Vector3.zero;
			half = new Vector3(0.5f, 0.5f, 0.5f);
		}

		// The world-aligned box around the local box, scaled and rotated with the transform.
		internal virtual void Bounds(out Vector3 min, out Vector3 max)
		{
			LocalBox(out Vector3 center, out Vector3 half);
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Quaternion q = t.rotation;
			Vector3 c = t.TransformPoint(center);
			Vector3 e = Abs(Quaternion.Rotate(q, new Vector3(half.x * s.x, 0, 0))) + Abs(Quaternion.Rotate(q, new Vector3(0, half.y * s.y, 0)))
				+ Abs(Quaternion.Rotate(q, new Vector3(0, 0, half.z * s.z)));
			min = c - e;
			max = c + e;
		}

		internal static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = new Vector3(1, 1, 1);

		internal override void LocalBox(out Vector3 center, out Vector3 half)
		{
			center = this.center;
			half = Abs(size) * 0.5f;
		}
	}

	public sealed class SphereCollider : Collider
	{
		internal Vector3 center;
		internal float radius = 0.5f;

		// A sphere's box does not grow when it turns: the radius times the largest scale.
		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 s = Abs(transform.lossyScale);
			float r = Math.Abs(radius) * Math.Max(s.x, Math.Max(s.y, s.z));
			Vector3 c = transform.TransformPoint(center);
			min = c - new Vector3(r, r, r);
			max = c + new Vector3(r, r, r);
		}
	}

	// Upright along its local y axis.
	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }

		internal float radius = 0.5f;
		internal float height = 2;

		internal override void LocalBox(out Vector3 center, out Vector3 half)
		{
			center = this.center;
			float r = Math.Abs(radius);
			half = new Vector3(r, Math.Max(Math.Abs(height) * 0.5f, r), r);
		}
	}

	public sealed class Rigidbody : Component
	{
		internal bool useGravity = true;
		// Velocity change from the forces added since the last step.
		internal Vector3 added;

		public Vector3 velocity { get; set; }

		public float mass { get; set; } = 1;

		public bool isKinematic { get; set; }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
				return;
			switch (mode)
			{
				case ForceMode.Force:
					added += force * (Engine.FixedStep / mass);
					break;
				case ForceMode.Acceleration:
					added += force * Engine.FixedStep;
					break;
				case ForceMode.Impulse:
					added += force * (1 / mass);
					break;
				default:
					added += force;
					break;
			}
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode)
		{
			AddForce(transform.TransformDirection(force), mode);
		}
	}

	public sealed class Collision
	{
		internal Collision()
		{
		}

		public Collider collider { get; internal set; }

		public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];

		public GameObject gameObject { get { return collider ? collider.gameObject : null; } }

		public Vector3 relativeVelocity { get; internal set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }

		public Vector3 normal { get; internal set; }

		public Collider otherCollider { get; internal set; }
	}

	public struct RaycastHit
	{
		internal Collider collider;

		public Transform transform { get { return collider ? collider.transform : null; } }

		public Vector3 point { get; set; }

		public float distance { get; set; }
	}

	public static class Physics
	{
		internal static Vector3 gravity = new Vector3(0, -9.81f, 0);
		// Boxes this close count as touching, so a body resting on a road stays in contact.
		const float Skin = 0.001f;
		static List<Contact> contacts = new List<Contact>();

		// A collider as one step sees it: its box and the rigidbody it belongs to (its own or a parent's).
		sealed class Entry
		{
			internal Collider collider;
			internal Rigidbody body;
			internal Vector3 min, max;

			internal bool Dynamic { get { return body != null && !body.isKinematic; } }
		}

		// Two overlapping colliders; normal points from b to a along the axis of least penetration.
		sealed class Contact
		{
			internal Entry a, b;
			internal bool trigger;
			internal Vector3 point, normal, relativeVelocity;
			internal float volume;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero)
				return false;
			float best = float.PositiveInfinity;
			foreach (Collider c in Colliders())
			{
				if (c.isTrigger)
					continue;
				c.Bounds(out Vector3 min, out Vector3 max);
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				for (int k = 0; k < 3 && enter <= exit; k++)
				{
					float o = Axis(origin, k), dk = Axis(d, k), lo = Axis(min, k), hi = Axis(max, k);
					if (Math.Abs(dk) < 1e-8f)
					{
						if (o < lo || o > hi)
							exit = float.NegativeInfinity;
						continue;
					}
					float t1 = (lo - o) / dk, t2 = (hi - o) / dk;
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				// A ray that starts inside a collider does not hit it.
				if (enter <= exit && enter >= 0 && enter < best)
				{
					best = enter;
					hitInfo = new RaycastHit { collider = c, point = origin + d * enter, distance = enter };
				}
			}
			return hitInfo.collider != null;
		}

		// One fixed step: moves the bodies, pushes them out of solid colliders and sends the messages.
		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Live<Rigidbody>())
			{
				if (body.isKinematic)
				{
					body.added = Vector3.zero;
					continue;
				}
				body.velocity += body.added + (body.useGravity ? gravity * dt : Vector3.zero);
				body.added = Vector3.zero;
				body.transform.position += body.velocity * dt;
			}
			List<Entry> entries = new List<Entry>();
			foreach (Collider c in Colliders())
			{
				Entry e = new Entry { collider = c, body = BodyOf(c) };
				c.Bounds(out e.min, out e.max);
				entries.Add(e);
			}
			List<Contact> now = new List<Contact>();
			for (int i = 0; i < entries.Count; i++)
				for (int j = i + 1; j < entries.Count; j++)
				{
					Entry a = entries[i], b = entries[j];
					if ((a.body == null && b.body == null) || a.body == b.body)
						continue;
					Contact c = Touch(a, b);
					if (c != null)
						now.Add(c);
				}
			Resolve(entries, now);
			List<Contact> before = contacts;
			contacts = now;
			foreach (Contact c in now)
				Dispatch(c, before.Exists(p => Same(p, c)) ? "Stay" : "Enter");
			// A collider that was disabled, deactivated or destroyed leaves without a message, as in the engine.
			foreach (Contact p in before)
				if (!now.Exists(c => Same(p, c)) && Counts(p.a.collider) && Counts(p.b.collider))
					Dispatch(p, "Exit");
		}

		static Contact Touch(Entry a, Entry b)
		{
			Vector3 pen = Vector3.Min(a.max, b.max) - Vector3.Max(a.min, b.min);
			if (pen.x < -Skin || pen.y < -Skin || pen.z < -Skin)
				return null;
			int k = Least(pen);
			float side = Axis(a.min + a.max, k) >= Axis(b.min + b.max, k) ? 1 : -1;
			return new Contact
			{
				a = a,
				b = b,
				trigger = a.collider.isTrigger || b.collider.isTrigger,
				point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f,
				normal = Unit(k) * side,
				relativeVelocity = Velocity(a) - Velocity(b),
				volume = Math.Max(pen.x, 0) * Math.Max(pen.y, 0) * Math.Max(pen.z, 0)
			};
		}

		// Each moving body leaves the solid colliders it went into, the deepest overlap first, along the axis of
		// least penetration, and loses its velocity into them; two moving bodies each go half the way.
		static void Resolve(List<Entry> entries, List<Contact> now)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Entry e in entries)
				if (e.Dynamic && !bodies.Exists(b => ReferenceEquals(b, e.body)))
					bodies.Add(e.body);
			foreach (Rigidbody body in bodies)
			{
				Vector3 shift = Vector3.zero;
				foreach (Contact c in now.Where(c => !c.trigger && (c.a.body == body || c.b.body == body)).OrderByDescending(c => c.volume))
				{
					Entry mine = c.a.body == body ? c.a : c.b, other = c.a.body == body ? c.b : c.a;
					Vector3 pen = Vector3.Min(mine.max + shift, other.max) - Vector3.Max(mine.min + shift, other.min);
					if (pen.x <= 0 || pen.y <= 0 || pen.z <= 0)
						continue;
					int k = Least(pen);
					float side = Axis(mine.min + mine.max + shift * 2, k) >= Axis(other.min + other.max, k) ? 1 : -1;
					shift += Unit(k) * (side * Axis(pen, k) * (other.Dynamic ? 0.5f : 1));
					Vector3 v = body.velocity;
					if (Axis(v, k) * side < 0)
						body.velocity = v - Unit(k) * Axis(v, k);
				}
				if (shift.sqrMagnitude > 0)
					body.transform.position += shift;
			}
		}

		static void Dispatch(Contact c, string phase)
		{
			if (c.trigger)
			{
				Send(c.a, "OnTrigger" + phase, c.b.collider);
				Send(c.b, "OnTrigger" + phase, c.a.collider);
				return;
			}
			Send(c.a, "OnCollision" + phase, Hit(c.b, c.point, c.normal, c.relativeVelocity));
			Send(c.b, "OnCollision" + phase, Hit(c.a, c.point, -c.normal, -c.relativeVelocity));
		}

		static Collision Hit(Entry other, Vector3 point, Vector3 normal, Vector3 relativeVelocity)
		{
			ContactPoint contact = new ContactPoint { point = point, normal = normal, otherCollider = other.collider };
			return new Collision { collider = other.collider, contacts = new[] { contact }, relativeVelocity = relativeVelocity };
		}

		// The message goes to the scripts on the collider's object, and on its rigidbody's object if that is another.
		static void Send(Entry e, string message, object arg)
		{
			Send(e.collider.gameObject, message, arg);
			if (e.body != null && e.body.gameObject != e.collider.gameObject)
				Send(e.body.gameObject, message, arg);
		}

		static void Send(GameObject go, string message, object arg)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && go.activeInHierarchy)
					Messages.Send(c, message, arg);
		}

		static bool Same(Contact p, Contact c)
		{
			return ReferenceEquals(p.a.collider, c.a.collider) && ReferenceEquals(p.b.collider, c.b.collider) && p.trigger == c.trigger;
		}

		static bool Counts(Collider c)
		{
			return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;
		}

		static Rigidbody BodyOf(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parentField)
			{
				Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
				if (body != null)
					return body;
			}
			return null;
		}

		static Vector3 Velocity(Entry e)
		{
			return e.body != null ? e.body.velocity : Vector3.zero;
		}

		static List<T> Live<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t && !c.destroyed)
							found.Add(t);
			return found;
		}

		// The enabled colliders of active objects.
		static List<Collider> Colliders()
		{
			return Live<Collider>().FindAll(c => c.enabled);
		}

		static int Least(Vector3 pen)
		{
			return pen.x <= pen.y && pen.x <= pen.z ? 0 : pen.y <= pen.z ? 1 : 2;
		}

		static float Axis(Vector3 v, int k)
		{
			return k == 0 ? v.x : k == 1 ? v.y : v.z;
		}

		static Vector3 Unit(int k)
		{
			return k == 0 ? new Vector3(1, 0, 0) : k == 1 ? new Vector3(0, 1, 0) : new Vector3(0, 0, 1);
		}
	}
}
