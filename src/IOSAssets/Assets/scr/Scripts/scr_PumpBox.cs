/*
 * Counts itself as a level obstacle and reacts to zombie hits. The first zombie collision awards
 * 25 points and advances the GP_PBZ_30 goal. A hard enough impact plays a zombie sound, throttled
 * to one per 1.5 seconds. The box destroys itself once off screen unless it is tagged Obj_Chain.
 */
using UnityEngine;
using System.Collections;

public class scr_PumpBox : MonoBehaviour {

	int zombiCount;
	int allowSound = 1;
	public int soundID;
	float force;

	void Start () {
		scr_MC_Play.TOTALOBSTACLES++;
	}
	
	void OnCollisionEnter(Collision c)
	{
		// Impact strength is the absolute sum of the x and y impact forces; it gates the sound
		// (above 2) and sets its volume (force × 0.1).
		force = Mathf.Abs(c.impactForceSum.x + c.impactForceSum.y);
		if(c.transform.tag == "Zombie")
		{
			// zombiCount limits the score and goal credit to the first zombie hit on this box.
			if(zombiCount == 0)
			{
				zombiCount ++;
				
				scr_MC_Play.newScore += 25;
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				// Exists stops at the first goal whose short name matches, so only that goal is
				// advanced; completion is sent when its count equals its limit.
				if(s_mainCamera.mlist_notCompletedGoals.Exists(goal => {
					if(goal.shortName == "GP_PBZ_30")
					{
						goal.currentValue++;
						if(goal.currentValue == goal.limit)
						{
							Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
						}
						return true;
					}
					return false;
				}))
					{
					}	
			}		
			if(force>2 && allowSound == 1)
			{
				StartCoroutine(playZombieSound());
			}
			
		}
	}
	
	void OnBecameInvisible () 
	{
		if(base.tag != "Obj_Chain")
			Destroy(gameObject);
	}
	
	IEnumerator playZombieSound()
	{
		// Cleared before playing, so collisions during the next 1.5 seconds produce no sound.
		allowSound = 0;
		scr_MC_Play.playCommonSounds(0,force*0.1f);
		yield return new WaitForSeconds(1.5f);
		allowSound = 1;
	}
}
