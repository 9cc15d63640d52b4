// Replacement for EZObjectPools' EZObjectPool: a fixed number of inactive copies of a prefab
// (Object.Instantiate), handed out in turn; each one handed out is placed and set active again.
using System.Collections.Generic;
using UnityEngine;

namespace EZObjectPools
{
	public class EZObjectPool
	{
		List<GameObject> objects = new List<GameObject>();
		int next;

		/// <summary>
		/// Makes size copies of template at once. autoResize, instantiateImmediate and shared are
		/// not used: the copies are always made at once and reused in turn.
		/// </summary>
		public static EZObjectPool CreateObjectPool(GameObject template, string poolName, int size, bool autoResize, bool instantiateImmediate, bool shared)
		{
			EZObjectPool pool = new EZObjectPool();
			for (int i = 0; i < size; i++)
			{
				GameObject copy = Object.Instantiate(template);
				copy.name = poolName;
				copy.SetActive(false);
				pool.objects.Add(copy);
			}
			return pool;
		}

		/// <summary>
		/// Takes the next copy in turn, even one still active, and activates it at the position.
		/// False when the pool is empty or the copy was destroyed.
		/// </summary>
		public bool TryGetNextObject(Vector3 position, Quaternion rotation)
		{
			if (objects.Count == 0)
			{
				return false;
			}

			GameObject obj = objects[next];
			next = (next + 1) % objects.Count;
			if (!obj)
			{
				return false;
			}

			obj.SetActive(false);
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			obj.SetActive(true);
			return true;
		}
	}
}
