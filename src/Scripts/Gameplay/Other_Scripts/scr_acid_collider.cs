/*
 * When a Zombie-tagged collider enters, shows a pooled fog effect on this object for three seconds
 * and ignores further entries until the effect is gone.
 */
using UnityEngine;
using System.Collections;

public class scr_acid_collider : MonoBehaviour {
	
	private GameObject goParticles;
	
	/// <summary>
	/// 1 while idle and 0 while the fog shows.
	/// </summary>
	private int allow = 1;
		// Use this for initialization
	void Start () {
	}
	
	IEnumerator OnTriggerEnter(Collider c)
	{
		if(c.tag=="Zombie" && allow == 1)
		{
			allow = 0;
			goParticles = PoolManager.Spawn("beaker-fog").gameObject;
			goParticles.transform.parent = transform;
			goParticles.transform.localPosition = Vector3.zero;
			yield return new WaitForSeconds(3f);
			Destroy(goParticles);
			goParticles = null;
			allow = 1;
		}
	}

	void OnDestroy(){
		goParticles = null;
	}
}
