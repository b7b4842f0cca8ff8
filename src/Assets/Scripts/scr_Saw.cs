/*
 * Runs a lethal hazard (saw, guillotine or windmill, told apart by tag) that turns zombies it hits
 * into loose falling parts, scores the kill and advances goals. Start registers one more required
 * kill in the shared static scr_MC_Play.zombiTarget and picks the cut sound from the BloodStatus
 * preference. OnCollisionEnter handles three cases: zombies, wooden objects, and parts that have
 * already been cut off. Only this hazard's first zombie kill gets full scoring, the blood sprite,
 * the target decrement and checkingGoals2; later kills get a small random score.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;

public class scr_Saw : MonoBehaviour {
	public AudioClip a_picesCut;
	private AudioClip a_Cut0;
	private AudioClip a_Cut1;
	/// <summary>
	/// Stays 0 until this hazard's first zombie kill. That kill gets the full reward and later ones
	/// get 50 to 99 points; setMegnetCollider also does nothing once this is nonzero.
	/// </summary>
	private int zombiCount = 0;
	private int nextScore = 0;
	private tk2dSprite[] sprite;
	
	/// <summary>
	/// Copy of the BloodStatus preference. It picks the cut clip, offsets the common sound index by
	/// 3 per unit, and stops body-part sprite swaps when nonzero.
	/// </summary>
	int bloodOpecity = 0;
	private Component[] zrCpnt;
	
	IEnumerator Start ()
	{
		// Every hazard instance adds one required kill; the first kill it makes takes that one
		// back.
		scr_MC_Play.zombiTarget++;
		if((transform.tag == "p_Saw")){
			yield return new WaitForSeconds(1f);
			// The parent animation plays only if, one second after start, the root is rotated less
			// than 120 degrees about z.
			if(transform.root.eulerAngles.z<120){
				transform.parent.animation.Play();
			}
		}
		// The clip set on the AudioSource is kept as the non-gore clip before setBloodOpecity may
		// replace it.
		a_Cut0 = audio.clip;
		a_Cut1 = (AudioClip)Resources.Load("Zombie Kill/ZombieCut-Gore");

		setBloodOpecity ();

	}
	void setBloodOpecity ()
	{
		bloodOpecity = PlayerPrefs.GetInt("BloodStatus", 0);
		// 0 keeps the original clip; any other stored value selects the gore clip.
		if (bloodOpecity == 0) {
			audio.clip=a_Cut0;
		}
		else
		{
			audio.clip=a_Cut1;
		}
	}

	IEnumerator OnCollisionEnter (Collision c){
		if (c.transform.tag == "Zombie") {
			audio.Play();
			// The digits of the parent's name give the zombie type, so the parent name must
			// contain digits. For example, "Zombie4" gives 4 and plays sound 7, or 10 when
			// bloodOpecity is 1; other types play 6 or 9.
			if(Int32.Parse(Regex.Replace (c.transform.parent.name, "[^0-9]+", string.Empty))==4){
				scr_MC_Play.playCommonSounds(7+(3*bloodOpecity),1f);
			}
			else{
				scr_MC_Play.playCommonSounds(6+(3*bloodOpecity),1f);
			}
			PoolManager.Spawn("blood-saw-gilli-wheel-mine").transform.position = c.contacts[0].point;
			PoolManager.Spawn("blood-saw").transform.position = c.contacts[0].point;

			// Retagging the root means this branch no longer matches it. Only Transform and
			// GamePlayObject are kept on the root, compared by type name.
			c.transform.root.tag = "ZombiePices";
			zrCpnt = c.transform.root.GetComponents<Component>();
			foreach(Component cnt in zrCpnt){
				if(cnt.GetType().Name!=("Transform") && cnt.GetType().Name!="GamePlayObject"){
					Destroy(cnt);
				}
			}
			zrCpnt = null;
			int i=0;
			// The sprites are indexed in step with the child transforms, so the i-th sprite is
			// assumed to belong to the i-th child. With blood off, child i gets
			// "zombie-bodypart-(i+1)".
			sprite = c.transform.root.GetComponentsInChildren<tk2dSprite>();
			foreach(Transform t in c.transform.root){
				t.tag="ZombiePices";
				t.rigidbody.useGravity = true;
				if(bloodOpecity==0)
				{
				sprite[i].spriteId = sprite[i].GetSpriteIdByName("zombie-bodypart-"+(i+1));
				}
				i++;
				// With the joint and collider removed and gravity on, each part falls free after a
				// 5-unit upward impulse on layer 14.
				Destroy(t.GetComponent<CharacterJoint>());
				Destroy(t.collider);
				t.rigidbody.AddForce(5*Vector3.up,ForceMode.Impulse);
				t.gameObject.layer = 14;

			}
			sprite = null;
			// Runs only for this hazard's first kill, which also removes the ttrGO child and the
			// root's scr_KillingWeapons.
			if(zombiCount==0){
				gameObject.layer = 12;

				objectBloodImg();
				Destroy(transform.FindChild("ttrGO").gameObject);
				Destroy(transform.root.GetComponent<scr_KillingWeapons>());
				zombiCount++;

				
				// The guard keeps the shared target from going below zero when more kills land
				// than were registered.
				if(scr_MC_Play.zombiTarget>0){	
					scr_MC_Play.zombiTarget--;
					scr_MC_Play.txtMTarget.text = (scr_MC_Play.zombiTarget).ToString();
					scr_MC_Play.txtMTarget.Commit();
				}

				yield return new WaitForSeconds(1f);
				// A head hit scores 1500 and any other part 750. Both double when TotalZombies is
				// 0 and ZPUSED is not negative, so a head hit then gives 3000.
				if(c.transform.name == "Head"){
					nextScore = 1500;
				}
				else{
					nextScore = 750;
				}
				
				if(scr_CannonMove.TotalZombies==0 && scr_CannonMove.ZPUSED>=0){
					nextScore+= nextScore;
				}

				/////////////for score and text
				GameObject score = PoolManager.Spawn("p_AnimScore");
				score.transform.position = new Vector3(transform.position.x, transform.position.y, -4);
				score.SendMessage("scoreAnimationStuff","+"+nextScore);
				score = null;
				scr_MC_Play.newScore += nextScore;
				// The format groups thousands, so 12345 shows as "12,345".
				scr_MC_Play.txtMScore.text = (scr_MC_Play.newScore).ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();

				if(scr_MC_Play.zombiTarget==0){//for estimate win
					StartCoroutine(scr_MC_Play.levelComplete());
				}

				// If no p_mgtCollider child exists, the null access throws and is logged rather
				// than stopping the coroutine.
				if(scr_CannonMove.magnet_power<=-2){
					try{
						Destroy(transform.FindChild("p_mgtCollider").gameObject);
					}
					catch (Exception e){
						Debug.LogError("Error : "+e.StackTrace);
					}
				}

				//Stop Tutorial camera Blinking
				if (LevelEditor.EditLevel_ID == "9" || LevelEditor.EditLevel_ID == "25"){
					Camera.main.SendMessage("StopBlinking");
				}
				else if (LevelEditor.EditLevel_ID == "51"){
					if(name=="guillotone"){
						Camera.main.SendMessage("StopBlinking");
						Destroy(GameObject.Find("GuideAim"));
					}
				}
				//**************Checking for goals
				checkingGoals2(c);
			}
			else{
				// The upper bound of Random.Range for ints is exclusive, giving 50 to 99, doubled
				// to 100 to 198 when TotalZombies is 0.
				nextScore = UnityEngine.Random.Range(50,100);	
				if(scr_CannonMove.TotalZombies==0){
					nextScore+= nextScore;
				}
				scr_MC_Play.newScore += nextScore;
				scr_MC_Play.txtMScore.text = (scr_MC_Play.newScore).ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				GameObject score = PoolManager.Spawn("p_AnimScore");
				score.transform.position = new Vector3(transform.position.x, transform.position.y, -4);
				score.SendMessage("scoreAnimationStuff","+"+nextScore);
				score = null;
			}
			// Counted for every zombie hit, first or not.
			scr_CannonMove.TOTALKILLEDZOMBIE++;
			yield return new WaitForSeconds(3f);
			// The root goes 3 seconds after the hit, or 4 seconds on the first kill because of the
			// earlier one-second wait.
			Destroy(c.transform.root.gameObject);
		}
		else if(c.transform.tag.Contains("Objects_Wooden")){
			Destroy(c.transform.gameObject);
			GameObject goBlastAnim = PoolManager.Spawn("a_BallBlast");
			goBlastAnim.GetComponent<tk2dSprite>().color = new Color(0.69f, 0.37f, 0.04f, 1f);
			GameObject goBoxBreak = PoolManager.Spawn(c.transform.tag);
			if(s_SettingScreen.sound_status == 1){
				goBoxBreak.audio.Play();
			}
			goBlastAnim.transform.position = new Vector3(c.transform.position.x, c.transform.position.y, -3f);
			goBoxBreak.transform.position = c.transform.position;
			yield return new WaitForSeconds(1f);
			Destroy(goBlastAnim);
			goBlastAnim = null;
			yield return new WaitForSeconds(2f);
			Destroy(goBoxBreak);
			goBoxBreak = null;

			// Exists stops at the first goal named GP_WB_20, so only one such goal advances. It
			// completes only when currentValue equals limit exactly.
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
		else if(c.transform.tag=="ZombiePices"){
			// Parts already cut off are hidden rather than destroyed, with a one-shot sound and
			// blood at the contact point.
			audio.PlayOneShot(a_picesCut);
			c.gameObject.active = false;
			
			PoolManager.Spawn("zombiepices-blood").transform.position = c.contacts[0].point;
		}		
	}//OnCollisionEnter


	/// <summary>
	/// Does nothing after the first kill. It parents a MagnetParticle effect to this hazard and
	/// sizes it by tag; other tags keep the pooled object's own placement.
	/// </summary>
	public void setMegnetCollider(){
		if(zombiCount==0){
			GameObject collider = PoolManager.Spawn("MagnetParticle");
			ParticleEmitter particleEmitter = collider.GetComponent<ParticleEmitter>();
			collider.transform.parent = transform;
			if(transform.tag == "p_Saw"){
				collider.transform.localPosition = Vector3.zero;
			}
			else if(transform.tag == "Guillotine"){
				collider.transform.localPosition = new Vector3(0,-0.7f,0.5f);
				collider.transform.localScale = 2*Vector3.one;
				particleEmitter.minSize = particleEmitter.maxSize = 2.5f;

			}
			else if(transform.tag == "p_windMill"){
				collider.transform.localPosition = Vector3.zero;
				collider.transform.localScale = new Vector3(3,3,1);
				particleEmitter.minSize = particleEmitter.maxSize = 4;
			}
			collider = null;
			particleEmitter = null;
		}
	}//setMegnetCollider

	void checkingGoals2(Collision part){
		// Runs only if some unfinished goal name contains "GP". The flags let at most one GP_Kill,
		// one GP_HS and one GP_Saw goal advance per kill, and each goal matches only the first
		// branch that fits it.
		if(s_mainCamera.mlist_notCompletedGoals.Exists(g=>g.shortName.Contains("GP"))){//if checking for kill kill or head shot
			int sawCheck = 0;
			int killCheck=0;
			int hShotCheck=0;
			foreach(goals goal in s_mainCamera.mlist_notCompletedGoals){
				if(killCheck == 0 && goal.shortName.Contains("GP_Kill")){//goal to obtain kill with ones count
					killCheck=1;
					goal.currentValue++;
					if(goal.currentValue>=goal.limit){
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if(hShotCheck == 0 && part.transform.name == "Head" && goal.shortName.Contains("GP_HS")){
					hShotCheck=1;
					goal.currentValue++;
					if(goal.currentValue>=goal.limit){
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if(goal.shortName=="GP_Litre_1000"){
					goal.currentValue = goal.currentValue+10;
					if(goal.currentValue>=goal.limit){
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if(goal.shortName.Contains("GP_KT")){//for kilitng particular type zombie
					// Compares the digits in the zombie's parent name with all digits of the goal
					// name joined together.
					int zombieType = Int32.Parse (Regex.Replace (part.transform.parent.name, "[^0-9]+", string.Empty));
					int zType= Int32.Parse (Regex.Replace (goal.shortName, "[^0-9]+", string.Empty));
					if (zombieType == zType) {
						goal.currentValue++;
						if(goal.currentValue == goal.limit){
							Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
						}
					}
				}
				else if(name=="p_Saw" && sawCheck == 0 && goal.shortName.Contains("GP_Saw")){
					sawCheck=1;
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
				else if(name=="guillotone" && goal.shortName == "GP_Guil_35"){
					goal.currentValue++;
					if(goal.currentValue==goal.limit){
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if(goal.shortName=="GP_LC_DifZ"){//for level complete with diffr zombi
					// The shared list is created lazily, and each counted kill appends its zombie
					// type.
					if(scr_MC_Play.zombieTypes==null){
						scr_MC_Play.zombieTypes = new List<int>();
					}
					scr_MC_Play.zombieTypes.Add(Int32.Parse (Regex.Replace (part.transform.parent.name, "[^0-9]+", string.Empty)));
				}
			}//Loop completion
		}//if goals contains gp
		part=null;
	}

	/// <summary>
	/// Swaps to the blood variant of the sprite by tag. Any other tag leaves the sprite unchanged.
	/// </summary>
	void objectBloodImg(){
		try{
			tk2dSprite sprite = gameObject.GetComponent<tk2dSprite>();
			if(transform.tag == "p_Saw"){
				sprite.spriteId = sprite.GetSpriteIdByName ("5-6-saw-blood");
			}
			else if(transform.tag == "Guillotine"){
				sprite.spriteId = sprite.GetSpriteIdByName ("12-guillotine-spikes-blood");
			}
			else if(transform.tag == "p_windMill"){
				sprite.spriteId = sprite.GetSpriteIdByName ("17-windmill-blood");
			}
			sprite = null;
		}
		catch(UnityException e)
		{
			Debug.LogError("Error : "+e.StackTrace);
		}
	}//objectBloodImg

	void OnDestroy(){
		a_picesCut = null;
		a_Cut0 = a_Cut1 = null;
		// On level 51 the guillotone also takes the GuideAim object with it.
		if (LevelEditor.EditLevel_ID == "51"){
			if(name=="guillotone"){
				Destroy(GameObject.Find("GuideAim"));
			}
		}
	}
}//Script
