/*
 * Removes this component once its trigger meets anything not tagged Zombie, or once the object
 * leaves view.
 */
using UnityEngine;

public class scr_TTBZombie : MonoBehaviour 
{
	void Start () 
	{
	}
	
	void OnTriggerEnter (Collider c) 
	{
		if (c.tag != "Zombie")
		{
			Destroy(gameObject.GetComponent<scr_TTBZombie>());
		}
	}
	
	void OnBecameInvisible () 
	{
		Destroy(gameObject.GetComponent<scr_TTBZombie>());		
	}
	
	void OnDestroy()
	{
	}
}
