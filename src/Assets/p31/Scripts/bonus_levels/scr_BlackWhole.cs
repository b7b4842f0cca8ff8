/*
 * Implements a pair of teleport gates. Each instance chooses its role from its root's x rotation.
 * A positive rotation makes an exit gate: it is tagged BlackWholeGate_1 and removes its back
 * sprite, this script and its audio. Otherwise it becomes the entry gate, tagged BlackWholeGate_0.
 * After 1 s the entry gate finds the exit by tag and removes the exit's collider. Zombies entering
 * the entry gate are then moved to the exit, and the first one scores 25 points and advances the
 * GP_BH_60 goal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class scr_BlackWhole : MonoBehaviour
{
	GameObject goOtherBlackWholePos;
	int zombiCount;
	
	void Start()
	{
		if (transform.root.eulerAngles.x > 0)
		{
			transform.tag = "BlackWholeGate_1";
			transform.localEulerAngles = Vector3.zero;
			Destroy(transform.FindChild("ZR_BlackHole_Back").gameObject);
			Destroy(GetComponent < scr_BlackWhole > ());
			Destroy(GetComponent < AudioSource > ());
		}
		else
		{
			transform.tag = "BlackWholeGate_0";
			Destroy(transform.FindChild("ZR_BlackHole").gameObject);
		}
		
		StartCoroutine(setOutPosition());
	}
	
	IEnumerator setOutPosition()
	{
		yield return new WaitForSeconds(1.0f);
		
		// The one-second delay gives the exit gate's Start time to set its tag before FindWithTag
		// looks for it.
		if (transform.tag == "BlackWholeGate_0")
		{
			goOtherBlackWholePos = GameObject.FindWithTag("BlackWholeGate_1");
			
			Destroy(goOtherBlackWholePos.collider);
		}
	}

	IEnumerator OnTriggerEnter(Collider c)
	{
		if (c.tag == "Zombie")
		{
			// For the "Zombie2" root when ReadFullLevel.CC is empty, the zombie lands 0.3 units
			// left of the exit's local position, converted through the exit's TransformPoint. A
			// root turned past 170° on y has its children's z mirrored. Its rotation is then set
			// to the exit parent's z.
			if (ReadFullLevel.CC == string.Empty && c.transform.root.name == "Zombie2")
			{
				Vector3 tempV3 = goOtherBlackWholePos.transform.TransformPoint(goOtherBlackWholePos.transform.localPosition.x - 0.3f, goOtherBlackWholePos.transform.localPosition.y, goOtherBlackWholePos.transform.localPosition.z);
				c.transform.root.position = tempV3;
				
				if (c.transform.root.localEulerAngles.y > 170)
				{
					foreach (Transform trfm in c.transform.root)
					{
						trfm.transform.localPosition = new Vector3(trfm.localPosition.x, trfm.localPosition.y, -trfm.localPosition.z);
					}
				}
				
				c.transform.root.localEulerAngles = new Vector3(0, 0, goOtherBlackWholePos.transform.parent.localEulerAngles.z);
			}
			else
			{
				c.transform.root.position = goOtherBlackWholePos.transform.position;
				
				try
				{
					// Other zombies take the exit parent's z rotation plus 100, so 20° becomes
					// 120°.
					c.transform.root.localEulerAngles = new Vector3(0, 0, goOtherBlackWholePos.transform.parent.localEulerAngles.z + 100);
				}
				catch (UnityException ue)
				{
					Debug.LogError("Error : " + ue.StackTrace);
				}
			}
			
			PoolManager.Spawn("CFXM_SoftStar").transform.position = transform.position;
			PoolManager.Spawn("CFXM_SoftStar").transform.position = goOtherBlackWholePos.transform.position;

			// The collider is disabled for 0.55 s so the same zombie does not trigger the gate
			// again straight away.
			transform.collider.enabled = false;
			audio.Play();
			
			yield return new WaitForSeconds(0.55f);
			transform.collider.enabled = true;
			
			// Only the first teleport through this gate scores and updates goals; later teleports
			// just move the zombie.
			if (zombiCount == 0)
			{
				zombiCount++;
				scr_MC_Play.newScore += 25;
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				
				checkingGoals2();
			}
		}
	}
	
	void checkingGoals2()
	{
		// Exists is used for its side effect. It stops at the first "GP_BH_60" goal and adds 1 to
		// it, and completion is sent only when the count equals the limit exactly.
		if (s_mainCamera.mlist_notCompletedGoals.Exists(delegate(goals goal)
				{
					if (goal.shortName == "GP_BH_60")
					{
						goal.currentValue += 1;
						
						if (goal.currentValue == goal.limit)
						{
							Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
						}
						
						return true;
					}
					
					return false;
				}))
		{}
	}
	
	void OnDestroy()
	{
		goOtherBlackWholePos = null;
	}
}
