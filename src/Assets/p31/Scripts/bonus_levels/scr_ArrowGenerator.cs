/*
 * Fires arrows on a cycle until one of them makes its first kill. Start adds one to the level's
 * zombie target, takes the launch impulse from the initial x rotation (30° gives 300) and then
 * zeroes the x and y rotation. fireArrow builds a kinematic arrow under this object, waits 1 s,
 * launches it and plays the machine animation, then waits 3 s. The loop ends once scr_Arrow raises
 * the public zombiCount.
 */
using UnityEngine;
using System.Collections;

public class scr_ArrowGenerator : MonoBehaviour
{
	float fireForce;
	public int zombiCount;
	
	void Start()
	{
		scr_MC_Play.zombiTarget++;
		
		// The coroutine runs up to its first yield inside this call. fireForce is still set in
		// time, because the force is only read after the 1 s wait.
		StartCoroutine("fireArrow");
		
		fireForce = transform.localEulerAngles.x * 10;
		transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);
	}
	
	IEnumerator fireArrow()
	{
		tk2dAnimatedSprite machineSprite = transform.GetComponent < tk2dAnimatedSprite > ();
		
		while (zombiCount == 0)
		{
			GameObject goArrow = (GameObject)Instantiate(Resources.Load("LC_Objects/p_ArrowCheck"));
			goArrow.transform.localEulerAngles = transform.localEulerAngles;
			goArrow.transform.parent = transform;
			goArrow.transform.localPosition = new Vector3(0.3f, 0, 0.2f);
			goArrow.rigidbody.isKinematic = true;
			
			if (scr_CannonMove.magnet_power <= -2)
			{
				GameObject goMgtCollider = PoolManager.Spawn("MagnetParticle") as GameObject;
				
				ParticleEmitter mgtParticleEmitter = goMgtCollider.GetComponent < ParticleEmitter > ();
				
				goMgtCollider.transform.parent = goArrow.transform;
				goMgtCollider.transform.localPosition = new Vector3(0.8f, 0, 0.1f);
				
				goMgtCollider.GetComponent < SphereCollider > ().radius = 0.3f;
				mgtParticleEmitter.minSize = mgtParticleEmitter.maxSize = 1.5f;
				
				goMgtCollider = null;
				mgtParticleEmitter = null;
			}
			
			yield return new WaitForSeconds(1);
			
			// Checked again after the wait, so an arrow spawned before a kill stays kinematic
			// instead of being launched.
			if (zombiCount == 0)
			{
				goArrow.rigidbody.isKinematic = false;
				goArrow.rigidbody.AddRelativeForce(fireForce, 0, 0, ForceMode.Impulse);
				
				machineSprite.Play();	
			}
			goArrow = null;
			
			yield return new WaitForSeconds(3);
		}
	}
}
