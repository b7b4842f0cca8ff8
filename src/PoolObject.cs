using UnityEngine;

// on each instance PoolManager spawns: the prefab it was made from
public class PoolObject : MonoBehaviour {

	public string prefabName;

	void OnDestroy()
	{
		PoolManager.pool.Remove(this);
	}
}
