using UnityEngine;
using System.Collections.Generic;

// spawns prefabs from Resources by name; an instance the game has deactivated is used again
public class PoolManager {

	public static List<PoolObject> pool = new List<PoolObject>();

	public static GameObject Spawn(string name)
	{
		foreach(PoolObject po in pool) {
			if(po != null && po.prefabName == name && !po.gameObject.activeSelf) {
				po.gameObject.SetActive(true);
				return po.gameObject;
			}
		}
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(name) as GameObject);
		PoolObject poolObject = go.GetComponent<PoolObject>();
		if(poolObject == null) {
			poolObject = go.AddComponent<PoolObject>();
		}
		poolObject.prefabName = name;
		pool.Add(poolObject);
		go.SetActive(true);
		return go;
	}
}
