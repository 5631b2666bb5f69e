/*
 * Keeps inactive copies of prefabs for reuse. Spawn hands out a recycled copy of the prefab,
 * activated at the prefab's scale, or instantiates a new one; Recycle deactivates a spawned object
 * and keeps it for the next Spawn of its prefab, and destroys an object that no pool made.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool {
	
	static Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
	static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
	
	public static void CreatePool<T>(T prefab, int initialPoolSize) where T : Component {
		List<GameObject> list = Pool(prefab.gameObject);
		while (list.Count < initialPoolSize){
			GameObject obj = Create(prefab.gameObject);
			obj.SetActive(false);
			list.Add(obj);
		}
	}
	
	public static T Spawn<T>(T prefab) where T : Component {
		List<GameObject> list = Pool(prefab.gameObject);
		GameObject obj = null;
		// a pooled object destroyed with its scene compares equal to null and is dropped
		while (obj == null && list.Count > 0){
			obj = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
		}
		if (obj == null){
			obj = Create(prefab.gameObject);
		}
		// a reused copy comes back at the prefab's size, whatever size it was recycled at
		obj.transform.localScale = prefab.transform.localScale;
		obj.SetActive(true);
		return obj.GetComponent<T>();
	}
	
	public static void Recycle(GameObject obj){
		GameObject prefab;
		if (prefabOf.TryGetValue(obj, out prefab)){
			obj.SetActive(false);
			if (!pooled[prefab].Contains(obj)){
				pooled[prefab].Add(obj);
			}
		} else {
			Object.Destroy(obj);
		}
	}
	
	static List<GameObject> Pool(GameObject prefab){
		List<GameObject> list;
		if (!pooled.TryGetValue(prefab, out list)){
			list = new List<GameObject>();
			pooled[prefab] = list;
		}
		return list;
	}
	
	static GameObject Create(GameObject prefab){
		GameObject obj = (GameObject)Object.Instantiate(prefab);
		prefabOf[obj] = prefab;
		return obj;
	}
}
