using UnityEngine;
using System.Collections;

// a trap's trigger collider; the magnet power pulls zombies to it
public class scr_trigger_collider : MonoBehaviour {

	public void setMegnetCollider()
	{
		GameObject goMgnt = PoolManager.Spawn("MagnetParticle");
		goMgnt.transform.parent = transform;
		goMgnt.transform.localPosition = Vector3.zero;
		goMgnt = null;
	}
}
