/*
 * Glass obstacle that is counted on spawn, gives a one-time 25 points when a zombie first touches
 * it, and shatters on any hard enough impact. Shattering drops it, plays its break animation,
 * destroys it after 0.9 s and advances the glass goal.
 */
using UnityEngine;
using System.Collections;

public class scr_Glass : MonoBehaviour 
{
	int zombiCount; 
	
	IEnumerator Start()
	{
		// Drag and angular drag are set only after a 0.3 s wait. The obstacle count also rises
		// only after that wait.
		yield return new WaitForSeconds(0.3f);
		
		transform.rigidbody.drag = 1;
		transform.rigidbody.angularDrag = 1;
		
		scr_MC_Play.TOTALOBSTACLES++;
	}
	
	IEnumerator OnCollisionEnter(Collision c)
	{
		if(c.transform.tag == "Zombie" && zombiCount == 0)
		{
			zombiCount++;
			scr_MC_Play.newScore = scr_MC_Play.newScore + 25;
			scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
			scr_MC_Play.txtMScore.Commit();
		}
	
		// Only the x and y of impactForceSum are added together before the absolute value, so
		// opposite components such as (3, -3) cancel to 0 and no break occurs.
		if(Mathf.Abs(c.impactForceSum.x + c.impactForceSum.y) > 1)
		{
			transform.rigidbody.useGravity = true;
			transform.rigidbody.isKinematic = false;
			// Removing the collider stops any further collisions from reaching this coroutine
			// again.
			DestroyObject(transform.collider);
			
			audio.Play();
			transform.GetComponent<tk2dAnimatedSprite>().Play(0);
			
			yield return new WaitForSeconds(0.9f);
			
			DestroyObject(gameObject);
			
			// This still runs because DestroyObject takes effect at the end of the frame.
			checkingGoals2();
		}
	}
	
	
	/* *******************************
	 	checking goals for normal game
	* *********************************/
	void checkingGoals2()
	{
		// Exists stops at the first GP_Glass goal, so each shattered pane advances only one goal,
		// by 1.
		if(s_mainCamera.mlist_notCompletedGoals.Exists(goal => 
		{
			if(goal.shortName.Contains("GP_Glass"))
			{
				goal.currentValue = goal.currentValue + 1;
				
				/* if goal complete call goalcmpelte  */
				if(goal.currentValue == goal.limit)
				{
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
				}
				
				return true;
			}
			return false;
		}));
	}
}
