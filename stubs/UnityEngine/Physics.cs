// Stand-in of physics (Collider, Rigidbody, Physics.Raycast): bodies integrated each fixed step, colliders as oriented boxes and spheres, trigger and collision messages.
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

		// The local box in world space: turned with the transform, its half size scaled by the lossy scale.
		internal virtual Physics.Shape WorldShape()
		{
			LocalBox(out Vector3 center, out Vector3 half);
			return new Physics.Shape(transform.TransformPoint(center), transform.rotation, Vector3.Scale(half, Abs(transform.lossyScale)));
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

		// A real sphere: the radius times the largest scale.
		internal override Physics.Shape WorldShape()
		{
			Vector3 s = Abs(transform.lossyScale);
			float r = Math.Abs(radius) * Math.Max(s.x, Math.Max(s.y, s.z));
			return new Physics.Shape(transform.TransformPoint(center), transform.rotation, new Vector3(r, r, r), true);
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
		// Shapes this close count as touching, so a body resting on a road stays in contact.
		const float Skin = 0.001f;
		static List<Contact> contacts = new List<Contact>();

		// A collider in world space: a box with its centre, its axes (the transform's right, up and forward) and its half
		// size along each, or, when round, a sphere of radius half.x.
		internal sealed class Shape
		{
			internal Vector3 center, half;
			internal Vector3[] axes;
			internal bool round;

			internal Shape(Vector3 center, Quaternion rotation, Vector3 half, bool round = false)
			{
				this.center = center;
				this.half = half;
				this.round = round;
				axes = new[] { Quaternion.Rotate(rotation, Unit(0)), Quaternion.Rotate(rotation, Unit(1)), Quaternion.Rotate(rotation, Unit(2)) };
			}

			internal Shape Moved(Vector3 shift)
			{
				Shape moved = (Shape)MemberwiseClone();
				moved.center += shift;
				return moved;
			}

			// Half the length of its shadow on a unit direction.
			internal float Reach(Vector3 d)
			{
				if (round)
					return half.x;
				return half.x * Math.Abs(Vector3.Dot(axes[0], d)) + half.y * Math.Abs(Vector3.Dot(axes[1], d)) + half.z * Math.Abs(Vector3.Dot(axes[2], d));
			}

			// Its point nearest to p.
			internal Vector3 Closest(Vector3 p)
			{
				Vector3 q = center, d = p - center;
				if (round)
					return d.magnitude <= half.x ? p : center + d * (half.x / d.magnitude);
				for (int k = 0; k < 3; k++)
					q += axes[k] * Math.Max(-Axis(half, k), Math.Min(Axis(half, k), Vector3.Dot(d, axes[k])));
				return q;
			}
		}

		// A collider as one step sees it: its shape and the rigidbody it belongs to (its own or a parent's).
		sealed class Entry
		{
			internal Collider collider;
			internal Rigidbody body;
			internal Shape shape;

			internal bool Dynamic { get { return body != null && !body.isKinematic; } }
		}

		// Two overlapping colliders; normal points from b to a along the axis of least penetration, depth
		// is how far along it.
		sealed class Contact
		{
			internal Entry a, b;
			internal bool trigger;
			internal Vector3 point, normal, relativeVelocity;
			internal float depth;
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
				// A sphere where the ray is its radius from the centre, a box by its slabs in its own frame (the axes are unit
				// long, so distances stay the world's).
				Shape s = c.WorldShape();
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				if (s.round)
				{
					float b = Vector3.Dot(origin - s.center, d), disc = b * b - (origin - s.center).sqrMagnitude + s.half.x * s.half.x;
					if (disc < 0)
						exit = float.NegativeInfinity;
					else
						enter = -b - (float)Math.Sqrt(disc);
				}
				for (int k = 0; k < 3 && enter <= exit && !s.round; k++)
				{
					float o = Vector3.Dot(origin - s.center, s.axes[k]), dk = Vector3.Dot(d, s.axes[k]), hi = Axis(s.half, k);
					if (Math.Abs(dk) < 1e-8f)
					{
						if (o < -hi || o > hi)
							exit = float.NegativeInfinity;
						continue;
					}
					float t1 = (-hi - o) / dk, t2 = (hi - o) / dk;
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
				entries.Add(new Entry { collider = c, body = BodyOf(c), shape = c.WorldShape() });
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

		// The contact point lies between the smaller shape and the point of the larger one nearest to its centre.
		static Contact Touch(Entry a, Entry b)
		{
			float depth = Penetration(a.shape, b.shape, out Vector3 normal);
			if (depth < -Skin)
				return null;
			Shape small = Size(a.shape) <= Size(b.shape) ? a.shape : b.shape, large = small == a.shape ? b.shape : a.shape;
			Vector3 near = large.Closest(small.center);
			return new Contact
			{
				a = a,
				b = b,
				trigger = a.collider.isTrigger || b.collider.isTrigger,
				point = (near + small.Closest(near)) * 0.5f,
				normal = normal,
				relativeVelocity = Velocity(a) - Velocity(b),
				depth = depth
			};
		}

		// The separating-axis test: the least penetration along the axes that can part the two shapes (for two boxes the
		// faces of each and the crosses of their edges; for a sphere the line from its centre to the other's nearest
		// point, and a box's faces), below 0 when they are apart, and that axis as the normal from b to a.
		static float Penetration(Shape a, Shape b, out Vector3 normal)
		{
			Vector3 between = a.center - b.center;
			float least = float.PositiveInfinity;
			normal = Unit(1);
			for (int i = 0; i < 16; i++)
			{
				Vector3 l = i < 3 ? (a.round ? Vector3.zero : a.axes[i]) : i < 6 ? (b.round ? Vector3.zero : b.axes[i - 3])
					: i < 15 ? (a.round || b.round ? Vector3.zero : Vector3.Cross(a.axes[(i - 6) / 3], b.axes[i % 3]))
					: a.round && b.round ? between : a.round ? a.center - b.Closest(a.center) : b.round ? a.Closest(b.center) - b.center : Vector3.zero;
				// Crosses of parallel edges have no direction, nor has a sphere's line when its centre is in the other.
				if (l.sqrMagnitude < 1e-6f)
					continue;
				l = l.normalized;
				float d = Vector3.Dot(between, l), pen = a.Reach(l) + b.Reach(l) - Math.Abs(d);
				if (pen < least)
				{
					least = pen;
					normal = d >= 0 ? l : -l;
				}
			}
			// Two spheres on one centre.
			return float.IsPositiveInfinity(least) ? a.half.x + b.half.x : least;
		}

		static float Size(Shape b)
		{
			return b.half.x * b.half.y * b.half.z;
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
				foreach (Contact c in now.Where(c => !c.trigger && (c.a.body == body || c.b.body == body)).OrderByDescending(c => c.depth))
				{
					Entry mine = c.a.body == body ? c.a : c.b, other = c.a.body == body ? c.b : c.a;
					float depth = Penetration(mine.shape.Moved(shift), other.shape, out Vector3 normal);
					if (depth <= 0)
						continue;
					shift += normal * (depth * (other.Dynamic ? 0.5f : 1));
					float into = Vector3.Dot(body.velocity, normal);
					if (into < 0)
						body.velocity -= normal * into;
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
