/*
 * Makes a spring obstacle that launches zombies and the Objects_Wooden4 object. On contact it
 * plays its animation, aligns the target's root rotation with the spring, clears its velocity and
 * adds a 40-unit impulse along that root's local up. Its collider is off for 0.7 seconds after
 * each launch. Start counts the spring in scr_MC_Play.TOTALOBSTACLES, and only the first launch
 * scores 25 points and advances the GP_Spring_80 goal.
 */
using UnityEngine;
using System.Collections;
using System;
using TouchScript.Gestures;

public class scr_Spring : MonoBehaviour {
	private tk2dAnimatedSprite animatedSprite;
	private int zombiCount = 0;

	void Start () {
		animatedSprite=transform.root.GetComponent<tk2dAnimatedSprite>();
		scr_MC_Play.TOTALOBSTACLES++;
	}
	
	IEnumerator OnCollisionEnter (Collision c){
		if (c.transform.tag == "Zombie" || c.transform.tag == "Objects_Wooden4") {
			animatedSprite.Play(0);
			audio.Play();
			// Disabling the collider during the bounce stops one contact from relaunching the same
			// body repeatedly.
			collider.enabled = false;
			if(ReadFullLevel.CC==string.Empty && c.transform.root.name=="Zombie2"){
				// A Zombie2 turned past 170 degrees about y gets its children's local z mirrored,
				// but only when ReadFullLevel.CC is empty.
				if(c.transform.root.localEulerAngles.y>170){//for saperate zombie with diff móvement sidewise
					foreach(Transform trfm in c.transform.root){
						trfm.transform.localPosition=new Vector3(trfm.localPosition.x,trfm.localPosition.y,-trfm.localPosition.z);
					}
				}
			}
			// Matching rotations first makes the relative impulse below point along the spring's
			// up direction.
			c.transform.root.eulerAngles = transform.root.eulerAngles;
			c.transform.root.rigidbody.velocity = Vector3.zero;
			c.transform.root.rigidbody.AddRelativeForce(40*Vector3.up,ForceMode.Impulse);
			if(zombiCount==0){
				zombiCount++;
				scr_MC_Play.newScore += 25;
				scr_MC_Play.txtMScore.text = (scr_MC_Play.newScore).ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				checkingGoals2();
			}
			yield return new WaitForSeconds(0.7f);
			collider.enabled = true;
		}
	}

	void checkingGoals2(){
		// Only the first GP_Spring_80 goal advances, and it completes when its count equals the
		// limit exactly.
		if(s_mainCamera.mlist_notCompletedGoals.Exists(goal=>{
			if(goal.shortName == "GP_Spring_80"){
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

	void OnDestroy(){
		animatedSprite=null;
	}
}
