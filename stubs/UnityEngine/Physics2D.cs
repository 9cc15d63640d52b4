// Stand-in for the Unity engine's 2D physics: box colliders and rigidbodies. At each fixed step,
// dynamic rigidbodies fall and move, and when two enabled box colliders on active objects start to
// overlap, OnTriggerEnter2D (one of them a trigger) or OnCollisionEnter2D reaches the scripts of
// both objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		internal virtual Bounds worldBounds { get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); } }

		public Bounds bounds { get { return worldBounds; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Bounds worldBounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0));
			}
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, gravityScale = 1, angularDrag = 0.05f, mass = 1;
		public bool isKinematic;

		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			velocity += mode == ForceMode2D.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass);
		}

		public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }

		public void AddTorque(float torque, ForceMode2D mode)
		{
			angularVelocity += mode == ForceMode2D.Impulse ? torque / mass : torque * (Time.fixedDeltaTime / mass);
		}
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);

		internal static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

		internal static void step(float dt)
		{
			// An object's activity is asked only when it holds a rigidbody or a collider.
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			List<Collider2D> colliders = new List<Collider2D>();
			foreach (GameObject g in Host.allObjects)
			{
				if (g.destroyed || g.isAsset) continue;
				bool? active = null;
				foreach (Component c in g.components)
					if ((c is Rigidbody2D || c is Collider2D) && (active ?? (active = g.activeInHierarchy).Value))
					{
						if (c is Rigidbody2D rigidbody) bodies.Add(rigidbody);
						else if (((Collider2D) c).enabled) colliders.Add((Collider2D) c);
					}
			}

			foreach (Rigidbody2D body in bodies)
			{
				if (body.isKinematic) continue;
				body.velocity += gravity * (body.gravityScale * dt);
				body.transform.position += (Vector3) (body.velocity * dt);
				body.transform.Rotate(0, 0, body.angularVelocity * dt);
			}

			// Sweep and prune along y (the lines are stacked in y): only boxes whose y ranges meet are
			// tested; the pairs that start to overlap are then taken in the order of the colliders, as
			// a test of every pair would take them.
			Bounds[] bounds = colliders.Select(c => c.worldBounds).ToArray();
			int[] byMinY = Enumerable.Range(0, colliders.Count).OrderBy(i => bounds[i].min.y).ToArray();
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
			List<(int, int)> enteredAt = new List<(int, int)>();
			for (int a = 0; a < byMinY.Length; a++)
				for (int b = a + 1; b < byMinY.Length && bounds[byMinY[b]].min.y <= bounds[byMinY[a]].max.y; b++)
				{
					int i = Math.Min(byMinY[a], byMinY[b]), j = Math.Max(byMinY[a], byMinY[b]);
					if (colliders[i].gameObject == colliders[j].gameObject || !bounds[i].Intersects(bounds[j])) continue;
					var pair = Tuple.Create(colliders[i], colliders[j]);
					now.Add(pair);
					if (!touching.Contains(pair)) enteredAt.Add((i, j));
				}
			touching = now;
			enteredAt.Sort();
			List<Tuple<Collider2D, Collider2D>> entered = enteredAt.Select(p => Tuple.Create(colliders[p.Item1], colliders[p.Item2])).ToList();

			foreach (var pair in entered)
			{
				if (!pair.Item1.isActiveAndEnabled || !pair.Item2.isActiveAndEnabled) continue;
				if (pair.Item1.isTrigger || pair.Item2.isTrigger)
				{
					pair.Item1.gameObject.SendMessage("OnTriggerEnter2D", pair.Item2, SendMessageOptions.DontRequireReceiver);
					pair.Item2.gameObject.SendMessage("OnTriggerEnter2D", pair.Item1, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					pair.Item1.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = pair.Item2 }, SendMessageOptions.DontRequireReceiver);
					pair.Item2.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = pair.Item1 }, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
