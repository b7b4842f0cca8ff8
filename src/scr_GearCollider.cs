/*
 * Handles a gear's crush collider, where zombie parts that touch it are torn loose, bled and
 * scored. Start counts this gear toward the level's kill target, or drops out if the parent is
 * rotated past 250 degrees. OnCollisionEnter treats the first zombie it crushes, tracked by
 * zombiCount, differently from any later ones. Only that first kill lowers the target, gives the
 * big score, bloodies both wheels, updates goals and can end the level. Each hit part is destroyed
 * three seconds after the crush.
 */
using UnityEngine;
using System.Collections;

public class scr_GearCollider : MonoBehaviour 
{
	int zombiCount;
	int nextScore;
	int bloodOpecity;
	
	Vector3 tempVector;
	
	public AudioClip a_ZombieCrush;
	AudioClip a_ScreamCrush0;
	AudioClip a_ScreamCrush1;
	
	void Start () {
	
		// Each gear adds one to the shared kill target up front, and the rotated branch below
		// takes it back out again.
		scr_MC_Play.zombiTarget++;
		
		// If the gear is flipped past 250 degrees around z, it keeps no collider. The "ttrGO"
		// child is moved up to the parent so it outlives this object before the object is
		// destroyed.
		if(transform.root.eulerAngles.z > 250)
		{
			scr_MC_Play.zombiTarget--;
			transform.FindChild("ttrGO").parent = transform.parent;
			DestroyObject(transform.gameObject);
		}
		else
		{
			transform.root.tag = "Untagged";
			GameObject gw = GameObject.FindGameObjectWithTag("GearWheel");
			// Puts the collider halfway up between this root and the "GearWheel" object, raised by
			// 0.15. For example, a wheel at y 4 and a root at y 2 give a local y of 1.15.
			tempVector = new Vector3(0,(((gw.transform.position.y - transform.root.position.y) / 2)) + 0.15f,0);
			transform.localPosition = new Vector3(transform.localPosition.x,tempVector.y,transform.localPosition.z);
			gw = null;
			
			// On level "15" every sprite under the parent starts blinking. The coroutine is
			// started by its string name so StopCoroutine("decreaseAlpha") can end it on the first
			// kill.
			if(LevelEditor.EditLevel_ID == "15")
			{
				tk2dSprite[] zombis = transform.parent.GetComponentsInChildren<tk2dSprite>();
				foreach(tk2dSprite sprite in zombis)
				{
					StartCoroutine("decreaseAlpha",sprite);
				}
				zombis = null;
			}
		}
		
		a_ScreamCrush0 = (AudioClip) Resources.Load("Zombie Scream/ZombieScreamCrush");
		a_ScreamCrush1 = (AudioClip) Resources.Load("Zombie Scream/ZombieScreamCrush-Gore");
		
		setBloodOpecity();
	}
	
	void setBloodOpecity()
	{
		// A BloodStatus of 0 selects the plain crush scream, and any other value selects the gore
		// scream.
		bloodOpecity = PlayerPrefs.GetInt("BloodStatus",0);
		if(bloodOpecity == 0)
		{
			audio.clip = a_ScreamCrush0;
		}
		else
		{
			audio.clip = a_ScreamCrush1;
		}
	}

	/// <summary>
	/// Runs 15 cycles, each lowering green and blue from 1 toward 0 in steps of 0.2 and then
	/// raising them back, every step held for 0.07 s. Alpha stays at 1, so the sprite pulses red
	/// and is reset to white after each cycle.
	/// </summary>
	IEnumerator decreaseAlpha(tk2dSprite sprite)
	{
		for(int i=0; i<15; i++)
		{
			for(float ic=1.0f; ic>=0; ic-=0.2f)
			{
				sprite.color = new Color(1,ic,ic,1);
				yield return new WaitForSeconds(0.07f);
			}
		
			for(float dc=0; dc<=1.0f; dc+=0.2f)
			{
				sprite.color = new Color(1,dc,dc,1);
				yield return new WaitForSeconds(0.07f);
			}
			
			sprite.color = new Color(1,1,1,1);
		}
	}
	
	IEnumerator OnCollisionEnter(Collision c)
	{
		if(c.transform.tag == "Zombie")
		{
			// The part is untagged and its collider turned off so this same part cannot start the
			// coroutine a second time.
			c.transform.tag = "Untagged";
			c.collider.enabled = false;
			audio.Play();
			
			audio.PlayOneShot(a_ZombieCrush);
		
			// For a ghost zombie, every sibling part is untagged and given gravity, so the whole
			// body falls rather than just the part that was hit.
			if(c.transform.parent.name.Contains("ZombieGhost"))
			{
				foreach(Transform z in c.transform.parent)
				{
					z.tag = "Untagged";
					z.rigidbody.useGravity = true;
				}
			}
			
			PoolManager.Spawn("zombie-blood-gearwheel").transform.position = c.contacts[0].point;
			// Removing the zombie script and this part's CharacterJoint detaches the limb, so with
			// gravity on it drops freely.
			DestroyObject(c.transform.parent.GetComponent<scr_Zombi>());
			DestroyObject(c.gameObject.GetComponent<CharacterJoint>());
			c.rigidbody.useGravity = true;
		
			// The first crushed zombie lands here. zombiCount goes up, so every later zombie can
			// only reach the else-if branch.
			if(zombiCount == 0)
			{
				c.transform.root.tag = "Untagged";
				gameObject.layer = 12;
				objectBloodImg ();
				DestroyObject(transform.FindChild("ttrGO").gameObject);
				DestroyObject(GameObject.FindGameObjectWithTag("GearWheel").transform.FindChild("ttrGO").gameObject);
				zombiCount++;
				
				// The target never drops below zero. It reaches zero only when this is the last
				// counted zombie.
				if(scr_MC_Play.zombiTarget > 0)
				{
					scr_MC_Play.zombiTarget--;
					scr_MC_Play.txtMTarget.text = scr_MC_Play.zombiTarget.ToString();
					scr_MC_Play.txtMTarget.Commit();
				}
				
				//setting score
				if(c.transform.name == "Head")
				{
					nextScore = 1500;
				}	
				else
				{
					nextScore = 750;
				}	
				
				// The score is doubled when TotalZombies is 0 and ZPUSED is non-negative. For
				// example, a head hit then scores 1500 * 2 = 3000.
				if(scr_CannonMove.TotalZombies == 0 && scr_CannonMove.ZPUSED >= 0)	
				{
					nextScore *= 2;
				}
				
				GameObject score = PoolManager.Spawn("p_AnimScore");
				score.transform.position = new Vector3(transform.position.x,transform.position.y,-4);
				score.SendMessage("scoreAnimationStuff","+" + nextScore.ToString());
				score = null;
				
				scr_MC_Play.newScore = scr_MC_Play.newScore + nextScore;
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				
				if(scr_MC_Play.zombiTarget == 0)
				{
					// This wait holds back everything below it by 2 s, including the magnet
					// cleanup, the level-15 reset, the kill counter and the goal update.
					yield return new WaitForSeconds (2);
					StartCoroutine(scr_MC_Play.levelComplete());
				}	
				
				if(scr_CannonMove.magnet_power <= -2)
				{
					// If p_mgtCollider is a child of this gear, it is removed when magnet_power is
					// -2 or lower.
					try
					{
						Transform mgtCollider = transform.FindChild("p_mgtCollider");
						if(mgtCollider != null)
							DestroyObject(mgtCollider.gameObject);
					}
					catch(UnityException ue)
					{
						Debug.LogError("Error : " + ue.StackTrace);
					}
				}
				
				if(LevelEditor.EditLevel_ID == "15")
				{
					Camera.main.SendMessage("StopBlinking");
					StopCoroutine("decreaseAlpha");
					tk2dSprite[] sprComponenet = transform.parent.GetComponentsInChildren<tk2dSprite>();
					foreach(tk2dSprite sprite in sprComponenet)
					{
						sprite.color = new Color(1,1,1,1);
					}
					sprComponenet = null;
				}
				
				scr_CannonMove.TOTALKILLEDZOMBIE++;
				
				checkingGoals2(c);
			}
			else if(c.transform.parent.tag == "Zombie")
			{
				c.transform.root.tag = "Untagged";
				nextScore = Random.Range(50, 100);
				
				if(scr_CannonMove.TotalZombies == 0)
				{
					nextScore *= 2;
				}
				
				scr_MC_Play.newScore = scr_MC_Play.newScore + nextScore;
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				
				GameObject score = PoolManager.Spawn("p_AnimScore");
				score.transform.position = new Vector3(c.transform.position.x,c.transform.position.y,-4);
				score.SendMessage("scoreAnimationStuff","+" + nextScore.ToString());
				score = null;
				
				scr_CannonMove.TOTALKILLEDZOMBIE++;
			}
			
			// Zombies that match neither branch score nothing, but they are still removed after
			// this wait.
			yield return new WaitForSeconds (3);
			
			//destory zombie
			try
			{
				// The root is destroyed only if the collider has not already been destroyed during
				// the three-second wait.
				if(c.collider != null)
				{
					DestroyObject(c.transform.root.gameObject);
				}
			}
			catch(UnityException ue)
			{
				Debug.LogError("Error : " + ue.StackTrace);
			}	
		}
	}
	
	void objectBloodImg()
	{
		try
		{
			// Swaps the "Wheel" sprite on this gear and on the "GearWheel" object to its blood
			// frame. A UnityException is logged rather than thrown.
			tk2dSprite sprite1 = transform.parent.FindChild("Wheel").GetComponent<tk2dSprite>();
			sprite1.spriteId = sprite1.GetSpriteIdByName("14-wheel-blood");
			
			sprite1 = GameObject.FindGameObjectWithTag("GearWheel").transform.FindChild("Wheel").GetComponent<tk2dSprite>();
			sprite1.spriteId = sprite1.GetSpriteIdByName("14-wheel-blood");
			sprite1 = null;
		}
		catch(UnityException e)
		{
			Debug.LogError("Error : " + e.StackTrace);
		}
	}
	
	public void setMegnetCollider()
	{
		// The magnet particle is attached 0.7 above the gear, but only before the gear's first
		// kill.
		if(zombiCount == 0)
		{
			GameObject po = PoolManager.Spawn("MagnetParticle");
			po.transform.parent = transform;
			po.transform.localPosition = new Vector3(0,0.7f,0);
			po = null;
		}
	}
	
	/* *******************************
	 	checking goals for normal game
	* *********************************/
	void checkingGoals2(Collision part)
	{
		// Goals are only scanned when some uncompleted goal name contains "GP".
		if(s_mainCamera.mlist_notCompletedGoals.Exists(goal=>goal.shortName.Contains("GP")))
		{
			// These flags let the first GP_Kill goal and the first GP_HS goal each count once per
			// kill. A later duplicate falls through to the remaining tests.
			int done_P_NGI1 = 0; //nextGameInfo1
			int done_P_NGI2 = 0; //nextGameInfo2
			
			foreach(goals gp in s_mainCamera.mlist_notCompletedGoals)
			{
				// Completion is checked with ==, so the message is sent only on the kill that
				// reaches the limit exactly.
				if(done_P_NGI1 == 0 && gp.shortName.Contains("GP_Kill"))
				{
					done_P_NGI1 = 1;
					gp.currentValue = gp.currentValue + 1;
					
					if(gp.currentValue == gp.limit)
					{
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(gp));
					}
				}
				else if(done_P_NGI2 == 0 && part.transform.name == "Head" && gp.shortName.Contains("GP_HS"))
				{
					done_P_NGI2 = 1;
					
					gp.currentValue = gp.currentValue + 1;
					if(gp.currentValue == gp.limit)
					{
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(gp));
					}
				}
				else if(gp.shortName == "GP_Litre_1000")
				{
					// Each kill adds 10 toward this goal, and completion uses >=. With a limit of
					// 1000, the 100th kill completes it.
					gp.currentValue = gp.currentValue + 10;
					
					if(gp.currentValue >= gp.limit)
					{
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(gp));
					}
				}
				else if(gp.shortName.Contains("GP_KT"))	// kill normal zombie
				{
					// The digits are stripped out of the zombie's parent name and out of the goal
					// name, then compared. "Zombie3" matches "GP_KT_3". int.Parse throws if a name
					// has no digits.
					int KZ_CHK = int.Parse(System.Text.RegularExpressions.Regex.Replace(part.transform.parent.name, "[^0-9]+", string.Empty));
					int KZ_ID = int.Parse(System.Text.RegularExpressions.Regex.Replace(gp.shortName, "[^0-9]+", string.Empty));
					
					if(KZ_CHK == KZ_ID)
					{
						gp.currentValue = gp.currentValue + 1;
						if(gp.currentValue == gp.limit)
						{
							Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(gp));
						}
					}
				}
				else if(gp.shortName == "GP_GW_35")
				{
					gp.currentValue = gp.currentValue + 1;
					
					if(gp.currentValue == gp.limit)
					{
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(gp));
					}
				}
				else if(gp.shortName == "GP_LC_DifZ")
				{
					if(scr_MC_Play.zombieTypes == null)
					scr_MC_Play.zombieTypes = new System.Collections.Generic.List<int>();
				
					// Records the crushed zombie's type number in the shared list, creating the
					// list on first use.
					scr_MC_Play.zombieTypes.Add(int.Parse(System.Text.RegularExpressions.Regex.Replace(part.transform.parent.name, "[^0-9]+", string.Empty)));
				}
			}
		}
		
		part = null;
	}
	
	void OnDestroy()
	{
		a_ZombieCrush = null;
		a_ScreamCrush1 = a_ScreamCrush0 = null;
	}
}
