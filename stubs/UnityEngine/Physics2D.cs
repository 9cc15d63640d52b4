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

		static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

		internal static void step(float dt)
		{
			List<GameObject> live = Host.sceneObjects().Where(g => g.activeInHierarchy).ToList();

			foreach (Rigidbody2D body in live.SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
			{
				if (body.isKinematic) continue;
				body.velocity += gravity * (body.gravityScale * dt);
				body.transform.position += (Vector3) (body.velocity * dt);
				body.transform.Rotate(0, 0, body.angularVelocity * dt);
			}

			List<Collider2D> colliders = live.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
			List<Bounds> bounds = colliders.Select(c => c.worldBounds).ToList();
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
			List<Tuple<Collider2D, Collider2D>> entered = new List<Tuple<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					if (colliders[i].gameObject == colliders[j].gameObject || !bounds[i].Intersects(bounds[j])) continue;
					var pair = Tuple.Create(colliders[i], colliders[j]);
					now.Add(pair);
					if (!touching.Contains(pair)) entered.Add(pair);
				}
			touching = now;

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
