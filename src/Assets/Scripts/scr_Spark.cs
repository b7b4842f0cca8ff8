/*
 * Runs an electric hazard that is visible and collidable for one second, then hidden for one
 * second, in a loop. A zombie entering the trigger is retagged, shown an electricity effect, has
 * its joints and child colliders removed, gets a small upward push and is destroyed 1.5 seconds
 * later. Only the spark's first zombie scores 25 points and advances goals. Wooden objects are
 * broken into pooled blast and break effects and count toward the GP_WB_20 goal.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;

public class scr_Spark : MonoBehaviour {
	
	private int zombiCount = 0;
	
	IEnumerator Start () {
		tk2dAnimatedSprite animatedSprite=transform.gameObject.GetComponent<tk2dAnimatedSprite>();
		// Turning off both renderer and collider in the off phase means zombies pass through
		// unharmed then.
		while(true){
			animatedSprite.Play(0);
			renderer.enabled = true;
			collider.enabled = true;
			yield return new WaitForSeconds(1);
			renderer.enabled = false;
			collider.enabled = false;
			yield return new WaitForSeconds(1);
		}
	}
	
	IEnumerator OnTriggerEnter (Collider c){
		if (c.tag == "Zombie") {
			// Retagging keeps the same zombie from matching the Zombie branch again.
			c.transform.root.tag="ZombiePices";

			Transform splashAnimation = PoolManager.Spawn("CFXM_ElectricityBall_Alt").transform;
			splashAnimation.position = new Vector3(c.transform.position.x, c.transform.position.y, -7);
			audio.Play();


			foreach(Transform t in c.transform.root){
				t.tag="ZombiePices";
				// Without colliders the parts cannot trigger the spark again while they fall.
				t.collider.enabled = false;
				t.rigidbody.AddForce(1.5f*Vector3.up,ForceMode.Impulse);
				Destroy(t.GetComponent<CharacterJoint>());
			}

			// Later zombies hit by the same spark are still destroyed but add no score or goal
			// progress.
			if(zombiCount==0){
				zombiCount++;
				scr_MC_Play.newScore += 25;
				scr_MC_Play.txtMScore.text = (scr_MC_Play.newScore).ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				checkingGoals2();
			}

			yield return new WaitForSeconds(1.5f);
			// The root is removed 1.5 seconds after contact, giving the effect time to play.
			Destroy(c.transform.root.gameObject);
		}
		else if(c.transform.tag.Contains("Objects_Wooden")){
			Destroy(c.transform.gameObject);

			GameObject goBlastAnim = PoolManager.Spawn("a_BallBlast");
			GameObject goBoxBreak = PoolManager.Spawn(c.transform.tag);
			
			goBlastAnim.transform.position = new Vector3(c.transform.position.x, c.transform.position.y, -3f);
			goBoxBreak.transform.position = c.transform.position;
			yield return new WaitForSeconds(1f);
			Destroy(goBlastAnim);
			goBlastAnim = null;
			yield return new WaitForSeconds(2f);
			Destroy(goBoxBreak);
			goBoxBreak = null;
			
			// Only the first GP_WB_20 goal advances, and it completes only on an exact match with
			// its limit.
			if(s_mainCamera.mlist_notCompletedGoals.Exists(goal=>{
				if(goal.shortName == "GP_WB_20"){
					goal.currentValue++;
					if(goal.currentValue == goal.limit){
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
					return true;
				}
				return false;
			}))
			{;}
		}
	}//OnTriggerEnter

	void checkingGoals2(){
		foreach(goals goal in s_mainCamera.mlist_notCompletedGoals){
			// GP_ES_75 completes on an exact match with its limit, while GP_ZParts_500 adds 6 per
			// kill and completes at or above its limit.
			if(goal.shortName=="GP_ES_75"){
				goal.currentValue++;
				if(goal.currentValue==goal.limit){
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
				}
			}
			else if(goal.shortName == "GP_ZParts_500"){
				goal.currentValue = goal.currentValue+6;
				if(goal.currentValue>=goal.limit){
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
				}
			}
		}//Loop completion
	}
}
