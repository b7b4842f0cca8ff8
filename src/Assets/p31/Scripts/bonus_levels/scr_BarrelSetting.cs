/*
 * Stands in for the sibling "barrel_collider" until a zombie enters. It then disables itself and
 * enables that collider for 2 s before switching back. The allow flag ignores zombies that enter
 * during the swap.
 */
using UnityEngine;
using System.Collections;

public class scr_BarrelSetting : MonoBehaviour
{
	GameObject goMainBarrel;
	int allow = 1;

	void Start()
	{
		goMainBarrel = transform.parent.FindChild("barrel_collider").gameObject;
		goMainBarrel.collider.enabled = false;
	}
	
	void OnTriggerEnter(Collider c)
	{
		if (c.tag == "Zombie" && allow == 1)
		{
			allow = 0;
			collider.enabled = false;
			goMainBarrel.collider.enabled = true;
			
			StartCoroutine("doSetting");
		}
	}
	
	IEnumerator doSetting()
	{
		yield return new WaitForSeconds(2);
		
		goMainBarrel.collider.enabled = false;
		collider.enabled = true;
		allow = 1;
	}
}
