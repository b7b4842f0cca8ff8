/*
 * Gravity hole obstacle that swallows zombies. Start counts it and tints its particle by world
 * number. When a zombie part enters the trigger, the whole body is frozen, pulled to the centre
 * and shrunk, then a star effect is spawned and the body destroyed about 0.7 s later. The first
 * zombie swallowed gives 25 points and advances one GP_RH goal.
 */
using UnityEngine;
using System.Collections;

public class scr_Grevity : MonoBehaviour 
{
	int zombiCount;
	
	void Start () {
		
		scr_MC_Play.TOTALOBSTACLES++;
		// The world number is the level ID divided by 20 and rounded up, so level "47" gives 47 /
		// 20 = 2.35, which is world 3. Worlds below 3 or above 8 keep the material's own tint, and
		// a non-numeric ID makes float.Parse throw.
		int worldNumber = Mathf.CeilToInt((float.Parse(LevelEditor.EditLevel_ID)/20)); 
		if(worldNumber == 3)
		{
			transform.parent.FindChild("Gravity-particle").renderer.material.SetColor("_TintColor", new Color(1,0.36f,0,0.58f));
		}
		if(worldNumber == 4)
		{
			transform.parent.FindChild("Gravity-particle").renderer.material.SetColor("_TintColor", new Color(0.9f,0,0,0.91f));
		}
		if(worldNumber == 5)
		{
			transform.parent.FindChild("Gravity-particle").renderer.material.SetColor("_TintColor", new Color(0,0.21f,0.78f,1));
		}
		if(worldNumber == 6)
		{
			transform.parent.FindChild("Gravity-particle").renderer.material.SetColor("_TintColor", new Color(0.78f,0,0.02f,1));
		}
		if(worldNumber == 7)
		{
			transform.parent.FindChild("Gravity-particle").renderer.material.SetColor("_TintColor", new Color(0.7f,0.55f,0,0.27f));
		}
		if(worldNumber == 8)
		{
			transform.parent.FindChild("Gravity-particle").renderer.material.SetColor("_TintColor", new Color(0.12f,0.12f,0.12f,0.58f));
		}
	}
	
	IEnumerator OnTriggerEnter(Collider c)
	{
		if(c.transform.tag == "Zombie")
		{
			// The trigger is switched off while one zombie is being swallowed, so no other zombie
			// can enter until it is turned back on.
			transform.collider.enabled = false;
			
			audio.Play();
			
			// This loop visits only the root's direct children. Each one is made kinematic with
			// its collider disabled, so physics does not fight the tweens.
			foreach(Transform part in c.transform.root)
			{
				part.rigidbody.isKinematic = true;
				part.collider.enabled = false;
			}
			
			// The root's own rigidbody is frozen separately here.
			c.transform.root.rigidbody.isKinematic = true;			
			// The 0.65 s shrink finishes before the 0.75 s move, so the body has vanished just
			// before reaching the centre.
			iTween.MoveTo(c.transform.root.gameObject,transform.position,0.75f);
			iTween.ScaleUpdate(c.transform.root.gameObject, Vector3.zero, 0.65f);
			
			// The 25 points and the goal update happen only for the first zombie this hole takes.
			if(zombiCount == 0)
			{
				zombiCount++;
				scr_MC_Play.newScore = scr_MC_Play.newScore + 25;
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				
				checkingGoals2();
			}
			
			// The star appears after 0.4 s, and the trigger is re-enabled and the zombie destroyed
			// 0.3 s after that.
			yield return new WaitForSeconds (0.4f);
			
			PoolManager.Spawn("CFXM_SoftStar").transform.position = new Vector3(transform.position.x,transform.position.y,-3.5f);
			
			yield return new WaitForSeconds (0.3f);
			
			transform.collider.enabled = true;
			
			DestroyObject(c.transform.root.gameObject);
		}
	}
	
	/* *******************************
	 	checking goals for normal game
	* *********************************/
	void checkingGoals2()
	{
		// Exists stops at the first matching GP_RH goal, so only that goal advances. It completes
		// only when the count equals the limit exactly.
		if(s_mainCamera.mlist_notCompletedGoals.Exists(goal => 
		{
			if(goal.shortName.Contains("GP_RH"))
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
