// Stand-in for the SimplePool script: clones of a prefab are spawned, despawned (deactivated) and spawned again.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools are keyed by reference and emptied on Engine.onReset; despawning an already inactive clone
/// is ignored here, where SimplePool would push it onto its stack again.
/// </summary>
public static class SimplePool
{
	static readonly Dictionary<GameObject, Stack<GameObject>> inactive = new Dictionary<GameObject, Stack<GameObject>>(ReferenceEqualityComparer.Instance);
	static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

	static SimplePool()
	{
		Engine.onReset += () => {
			inactive.Clear();
			prefabOf.Clear();
		};
	}

	public static void Preload(GameObject prefab, int qty = 1)
	{
		var objs = new GameObject[qty];
		for (int i = 0; i < qty; i++) objs[i] = Spawn(prefab, Vector3.zero, Quaternion.identity);
		foreach (GameObject obj in objs) Despawn(obj);
	}

	public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		Stack<GameObject> stack;
		if (!inactive.TryGetValue(prefab, out stack)) inactive[prefab] = stack = new Stack<GameObject>();
		GameObject obj = null;
		while (obj == null && stack.Count > 0) obj = stack.Pop();
		if (obj == null) {
			obj = Object.Instantiate(prefab, pos, rot);
			prefabOf[obj] = prefab;
		}
		obj.transform.position = pos;
		obj.transform.rotation = rot;
		obj.SetActive(true);
		return obj;
	}

	public static void Despawn(GameObject obj)
	{
		GameObject prefab;
		if (!prefabOf.TryGetValue(obj, out prefab)) {
			Object.Destroy(obj);
			return;
		}
		if (!obj.activeSelf) return;
		obj.SetActive(false);
		inactive[prefab].Push(obj);
	}
}
