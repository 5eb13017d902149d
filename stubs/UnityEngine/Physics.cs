// Stand-in for the Unity engine: plain box physics with bodies, triggers, collisions and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Impulse
	}

	public enum RigidbodyConstraints
	{
		None,
		FreezeRotation
	}

	// No gravity: the scripts hold y at 0.
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force, ForceMode mode) { velocity += force / mass; }
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	// A box in the object's local space, placed in the world by its transform as an axis-aligned box.
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			Quaternion r = transform.rotation;
			Vector3 c = transform.position + r * center, ex = r * Vector3.right, ey = r * Vector3.up, ez = r * Vector3.forward;
			Vector3 half = new Vector3(
				Math.Abs(ex.x) * size.x + Math.Abs(ey.x) * size.y + Math.Abs(ez.x) * size.z,
				Math.Abs(ex.y) * size.x + Math.Abs(ey.y) * size.y + Math.Abs(ez.y) * size.z,
				Math.Abs(ex.z) * size.x + Math.Abs(ey.z) * size.y + Math.Abs(ez.z) * size.z) / 2;
			min = c - half;
			max = c + half;
		}
	}

	public class Collision
	{
		public readonly GameObject gameObject;
		public readonly Transform transform;

		internal Collision(Collider other)
		{
			gameObject = other.gameObject;
			transform = other.transform;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public static class Physics
	{
		static HashSet<(BoxCollider, BoxCollider)> s_Touching = new HashSet<(BoxCollider, BoxCollider)>();

		static List<BoxCollider> Colliders()
		{
			List<BoxCollider> list = new List<BoxCollider>();
			foreach (GameObject g in PlayerLoop.scene)
				if (g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is BoxCollider box)
							list.Add(box);
			return list;
		}

		internal static void Clear() { s_Touching.Clear(); }

		// After the fixed step: bodies move by their velocity, then boxes that begin or stop overlapping get their messages.
		internal static void Step()
		{
			foreach (GameObject g in PlayerLoop.scene.ToArray())
				if (g.activeInHierarchy && g.GetComponent<Rigidbody>() is Rigidbody rb)
					g.transform.position += rb.velocity * PlayerLoop.step;
			List<BoxCollider> all = Colliders();
			all.Sort((a, b) => a.id.CompareTo(b.id));
			Vector3[] min = new Vector3[all.Count], max = new Vector3[all.Count];
			bool[] body = new bool[all.Count];
			for (int i = 0; i < all.Count; i++)
			{
				all[i].Bounds(out min[i], out max[i]);
				body[i] = all[i].GetComponent<Rigidbody>() != null;
			}
			// Overlapping solid boxes get OnCollision messages but are never pushed apart or
			// stopped, where Unity's solver keeps them from passing through each other.
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if (all[i].gameObject != all[j].gameObject && (body[i] || body[j])
						&& Overlap(min[i], max[i], min[j], max[j]))
						now.Add((all[i], all[j]));
			// Only Enter and Exit are sent; Unity also sends OnTriggerStay and OnCollisionStay for
			// each step that a pair keeps touching.
			HashSet<(BoxCollider, BoxCollider)> before = s_Touching;
			s_Touching = now;
			foreach ((BoxCollider a, BoxCollider b) in now)
				if (!before.Contains((a, b)))
					Contact(a, b, "Enter");
			foreach ((BoxCollider a, BoxCollider b) in before)
				if (!now.Contains((a, b)) && a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
					Contact(a, b, "Exit");
		}

		static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
		{
			for (int i = 0; i < 3; i++)
				if (amin[i] >= bmax[i] || bmin[i] >= amax[i])
					return false;
			return true;
		}

		static void Contact(BoxCollider a, BoxCollider b, string phase)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			Tell(a, b, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger);
			Tell(b, a, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger);
		}

		static void Tell(Collider self, Collider other, string message, bool trigger)
		{
			if (!self || !other)
				return;
			object argument = trigger ? other : (object)new Collision(other);
			foreach (Component c in self.gameObject.components.ToArray())
				if (c is MonoBehaviour b && b)
					PlayerLoop.Send(b, message, argument);
		}

		// The nearest solid box along the ray, leaving out any that the origin is inside.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			float best = float.MaxValue;
			foreach (BoxCollider box in Colliders())
			{
				// Triggers are left out, while Unity's Raycast hits them by default.
				if (box.isTrigger)
					continue;
				box.Bounds(out Vector3 min, out Vector3 max);
				float near = 0, far = float.MaxValue;
				bool inside = true;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					inside &= origin[i] > min[i] && origin[i] < max[i];
					if (direction[i] == 0)
					{
						if (origin[i] < min[i] || origin[i] > max[i])
							far = -1;
						continue;
					}
					float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (!inside && near <= far && near < best)
				{
					best = near;
					hit.transform = box.transform;
				}
			}
			return hit.transform != null;
		}
	}
}
