/*
 * Controls an arrow's lifetime. The arrow is destroyed after 4 s or when no camera renders it. On
 * the first trigger with a non-Arrow collider that has a rigidbody, `i` blocks any repeat, the
 * arrow drops under gravity, child rigidbodies named Collider1 or PinCollider and its BoxCollider
 * are removed, and it is destroyed 2 s later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class scr_ArrowParent : MonoBehaviour
{
	int i;

	IEnumerator Start()
	{
		yield return new WaitForSeconds(4);
		
		Destroy(gameObject);
	}

	void OnTriggerEnter(Collider c)
	{
		if (c.tag != "Arrow" && i == 0 && c.attachedRigidbody != null)
		{
			i++;
			StartCoroutine(doCollissionStuff());
		}
	}
	
	IEnumerator doCollissionStuff()
	{
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
		
		foreach (Transform trfm in transform)
		{
			if (trfm.name == "Collider1" || trfm.name == "PinCollider")
			{
				Destroy(trfm.rigidbody);
			}
		}
		
		Destroy(GetComponent < BoxCollider > ());
		
		yield return new WaitForSeconds(2);
		
		Destroy(gameObject);
	}
	
	void OnBecameInvisible()
	{
		Destroy(gameObject);
	}
}
