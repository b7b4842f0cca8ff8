/*
 * Plays a weapon's collision sound on hard hits against anything not tagged Zombie, passing
 * soundID and a force-scaled value; objects with no rigidbody after one second drop this
 * component.
 */
using UnityEngine;
using System.Collections;

public class scr_WeaponsCollideSounds : MonoBehaviour 
{
	public int soundID;
	// * 0 - spike
	// * 1 - chain ball
	// * 2 - saw
	// * 3 - axe
	// * 4 - knife blunt
	// * 5 - knive sharpness
	
	IEnumerator Start()
	{
		yield return new WaitForSeconds(1);
		if(!rigidbody)
		{
			Destroy(GetComponent<scr_WeaponsCollideSounds>());
		}
	}
	
	void OnCollisionEnter (Collision c) 
	{	
		if (c.transform.tag != "Zombie")
		{
			// For example, a force of (3, 1) sums to 4, which is above 2, so 0.8 is passed.
			if (Mathf.Abs(c.impactForceSum.x + c.impactForceSum.y) > 2.0f)
			{
				scr_MC_Play.playCommonSounds(soundID, .2f * Mathf.Abs(c.impactForceSum.x + c.impactForceSum.y));
			}
		}
	}
}
