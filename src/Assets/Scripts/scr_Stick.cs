/*
 * Makes a weapon stick to zombies and drives the level's kill targets, score, goals and tutorial
 * steps. Start adds one to the shared zombiTarget count for each weapon instance. The first zombie
 * each weapon kills takes one off that count, and reaching zero completes the level; later hits on
 * the same weapon only award a small random score. Kills feed checkingGoals2 and objectBloodImg.
 * OnBecameInvisible fails the level when a weapon leaves view with no kill while targets remain.
 * zombiCount is the per-weapon flag shared by these paths, and the sibling scissor half also reads
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class scr_Stick : MonoBehaviour
{
	/// <summary>
	/// Per-weapon kill flag: 0 until this weapon's first zombie kill, then 1. It picks the scoring
	/// branch, gates the magnet effect and decides what happens off-screen.
	/// </summary>
	private int zombiCount;
	private int nextScore;
	/// <summary>
	/// Set only at the end of Start, after any wait; until then it is 0, so none of the
	/// level-number checks match.
	/// </summary>
	private int levelNO;
	/// <summary>
	/// Read from BloodStatus: 0 selects the plain clip and any other value the gore clip; it also
	/// offsets the common-sound id and the blood sprite suffix.
	/// </summary>
	private int bloodOpecity;

	private AudioClip a_SpikeKill0;
	private AudioClip a_SpikeKill1;
	private tk2dSprite[] animatedSprite;

	IEnumerator Start()
	{
		// Every weapon adds one target, so the count equals the number of these weapons that have
		// started.
		scr_MC_Play.zombiTarget++;
		
		if (this.tag == "p_maceBall")
		{
			yield return new WaitForSeconds(1);
			if (rigidbody)
			{
				rigidbody.constraints = (RigidbodyConstraints)56;
				rigidbody.solverIterationCount = 12;
			}
		}
		
		if (name == "Main_spike"|| name == "Main_Box_Spike")
		{
			yield return new WaitForSeconds(1);
			if (tag != "MovingObj")
			{
				// The parent is captured before unparenting so it can still be destroyed;
				// detaching first keeps this object from being destroyed along with it.
				GameObject goTemp = transform.parent.gameObject;
				transform.parent = null;
				transform.gameObject.AddComponent<GamePlayObject>();
				Destroy(goTemp);
				goTemp = null;
			}
		}
		
		// * set level no, later we use this values
		levelNO = int.Parse(LevelEditor.EditLevel_ID);

		a_SpikeKill0 = audio.clip;
		a_SpikeKill1 = (AudioClip)Resources.Load("Zombie Kill/KillwithSpike-Gore");
			
		setBloodOpecity();
	}
	
	/// <summary>
	/// Swaps the AudioSource clip, so later audio.Play calls use the kill sound that matches the
	/// blood setting.
	/// </summary>
	void setBloodOpecity()
	{
		bloodOpecity = PlayerPrefs.GetInt("BloodStatus", 0);
	
		if (bloodOpecity == 0)
		{
			audio.clip = a_SpikeKill0;
		}
		else
		{
			audio.clip = a_SpikeKill1;
		}
	}

	IEnumerator OnCollisionEnter(Collision c)
	{
		// Reacts only when the touching collider has this object's name and the other is tagged
		// Zombie; other colliders on the same body are ignored.
		if (c.contacts[0].thisCollider.name == name && c.transform.tag == "Zombie")
		{
			// * unity 3.0 based particle
			GameObject bloodParticles = PoolManager.Spawn("zombie-blood");
			bloodParticles.transform.position = new Vector3(c.contacts[0].point.x, c.contacts[0].point.y, -3.2f);
			
			try {
				audio.Play();
				
				// All non-digits are stripped from the zombie parent's name, so a parent named
				// Zombie4 yields 4 and plays id 7 + 3 × blood (7 for blood 0, 10 for blood 1); any
				// other number plays 5 + 3 × blood.
				if (int.Parse(Regex.Replace(c.transform.parent.name, "[^0-9]+", string.Empty)) == 4)
				{
					scr_MC_Play.playCommonSounds(7 + (3*bloodOpecity), 1);
				}
				else
				{
					scr_MC_Play.playCommonSounds(5 + (3*bloodOpecity), 1);
				}
			}
			catch (UnityException ue)
			{
				Debug.LogError("Error : " + ue.StackTrace);
			}
			
			
			// Untagging the body and every part, the hit collider included, stops later collisions
			// from passing the Zombie check again.
			c.transform.parent.tag = "Untagged";
			// The joint pins the hit part to this weapon's rigidbody, so the zombie hangs from it.
			c.gameObject.AddComponent<FixedJoint>().connectedBody = rigidbody;
			int i = 0;
			// Children and sprites are paired by index, so each child needs one sprite in the same
			// order; each sprite then switches to its variant, e.g. X becomes X-blood-1 when blood
			// is 1.
			animatedSprite = c.transform.parent.GetComponentsInChildren<tk2dSprite>();
			foreach (Transform parts in c.transform.parent)
			{
				parts.tag = "Untagged";
				if (!parts.rigidbody.isKinematic)
					parts.rigidbody.velocity = Vector3.zero;
					
				animatedSprite[i].spriteId = animatedSprite[i].GetSpriteIdByName(animatedSprite[i].GetCurrentSpriteDef().name + "-blood-" + bloodOpecity);
				i++;
			}

			if (ReadFullLevel.CC == string.Empty && c.transform.root.name == "Zombie2")
			{
				Transform trfmHead = c.transform.root.FindChild("Head");
				if (trfmHead != null)
				{
					trfmHead.GetComponent<tk2dAnimatedSprite>().Play(1);
					trfmHead = null;
				}
			}
			
			animatedSprite = null;
			c.transform.parent.rigidbody.velocity = Vector3.zero;
			
			// On a moving weapon, the blood and the whole zombie are reparented under it, made
			// kinematic and freed of character joints, so they travel with the weapon instead of
			// being simulated.
			if (transform.root.tag == "MovingObj")
			{
				bloodParticles.transform.parent = transform;
				bloodParticles.GetComponent<ParticleEmitter>().useWorldSpace = true;
				
				foreach (Transform parts in c.transform.parent)
				{
					parts.rigidbody.useGravity = false;
					parts.rigidbody.isKinematic = true;
					Destroy(parts.GetComponent<CharacterJoint>());
				}
				
				c.transform.parent.rigidbody.useGravity = false;
				c.transform.parent.rigidbody.isKinematic = true;
				c.transform.parent.parent = transform;
			}
			
			bloodParticles = null;
			// First kill for this weapon. The flag is raised before objectBloodImg, so a sibling
			// scissor half that kills later sees this half as bloodied.
			if (zombiCount == 0)
			{
				zombiCount++;
				
				foreach (Component cnt in c.transform.parent.GetComponents<Component>())
				{
					if (cnt.GetType().Name != "Transform" && cnt.GetType().Name != "GamePlayObject")
					{
						Destroy(cnt);
					}
				}
				
				gameObject.layer = 12;
				
				objectBloodImg();
				
				// The guard keeps the counter from dropping below zero, e.g. after a failure has
				// set it to -1.
				if (scr_MC_Play.zombiTarget > 0)
				{
					scr_MC_Play.zombiTarget--;
					scr_MC_Play.txtMTarget.text = scr_MC_Play.zombiTarget.ToString();
					scr_MC_Play.txtMTarget.Commit();
				}
				
				if (c.transform.name == "Head")
				{
					// Head hits score 1500 and other parts 750; both double, to 3000 or 1500, when
					// TotalZombies is 0 and ZPUSED is not negative.
					nextScore = 1500;
				}
				else
				{
					nextScore = 750;
				}
				
				if (scr_CannonMove.TotalZombies == 0 && scr_CannonMove.ZPUSED >= 0)
				{
					nextScore += nextScore;
				}
				
				GameObject score = PoolManager.Spawn("p_AnimScore");
				score.transform.position = new Vector3(c.transform.position.x, c.transform.position.y, -4);
				score.SendMessage("scoreAnimationStuff", "+"+nextScore.ToString());
				score = null;
				
				scr_MC_Play.newScore += nextScore;
				// The format adds thousands separators, e.g. 12500 shows as 12,500.
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				
				yield return new WaitForSeconds(0);
				// This check runs a frame later. Ghost zombies become kinematic children of the
				// weapon, and their joint is removed, when the weapon has a rigidbody; otherwise
				// their parts lose their colliders.
				if (c.transform.parent.name.Contains("ZombieGhost") && transform.rigidbody)
				{
					c.transform.parent.parent = transform;
					foreach (Transform parts in c.transform.parent)
					{
						parts.rigidbody.velocity = Vector3.zero;
						parts.rigidbody.isKinematic = true;
					}
					
					Destroy(c.transform.GetComponent<FixedJoint>());
				} 
				else if (c.transform.parent.name.Contains("ZombieGhost"))
				{
					foreach (Transform parts in c.transform.parent)
					{
						Destroy(parts.collider);
					}
				}
				
				// The level-complete coroutine runs on this component, so it stops if this object
				// is destroyed.
				if (scr_MC_Play.zombiTarget == 0)
				{
					StartCoroutine(scr_MC_Play.levelComplete());
				}

				try
				{
				if (transform.root.FindChild("ttrGO") != null)
				{
					Destroy(transform.root.FindChild("ttrGO").gameObject);
				}
				}
				catch (UnityException ue)
				{
					Debug.LogError(" Error " + ue);
				}

				if (scr_CannonMove.magnet_power <= -2)
				{
					try 
					{
						Transform mgtCollider = transform.FindChild("p_mgtCollider");
						if (mgtCollider != null)
							Destroy(mgtCollider.gameObject);
					}
					catch (UnityException ue)
					{
						Debug.LogError("Error : " + ue.StackTrace);
					}
				}
				
				Camera.main.SendMessage("StopBlinking");
				checkingGoals2(c);
				
				// Tutorial levels 1 and 2 mark the weapon's target text complete and move the
				// hand, aim and cannon to new positions while targets remain.
				if (levelNO == 1)
				{
					GameObject gop_Tutorial_Arrow_1 = GameObject.Find("p_Tutorial_Arrow_1(Clone)");
					if (name == "Main_Box_Spike")
					{
						tk2dTextMesh txtTarget1 = gop_Tutorial_Arrow_1.transform.FindChild("txt_Target2").GetComponent<tk2dTextMesh>();
						txtTarget1.text = "Target\nComplete";
						txtTarget1.color = new Color(0.04f, 0.8f, 0.13f);
						txtTarget1.Commit();
					}
					else if (name == "Main_spike")
					{
						tk2dTextMesh txtTarget1 = gop_Tutorial_Arrow_1.transform.FindChild("txt_Target1").GetComponent<tk2dTextMesh>();
						txtTarget1.text = "Target\nComplete";
						txtTarget1.color = new Color(0.04f, 0.8f, 0.13f);
						txtTarget1.Commit();
						
						if (scr_MC_Play.zombiTarget > 0)
						{
							iTween.MoveTo(GameObject.Find("p_zombie_inst_hand(Clone)").gameObject, iTween.Hash("x", 4.3f,  "y", -1.7f,  "z", -3,  "time", 2));
						    iTween.MoveTo(GameObject.Find("main").transform.FindChild("gameplay_top").transform.FindChild("p_aim").gameObject, iTween.Hash("x", 4.3, "y", -0.7f, "z", -3, "time", 2));
							iTween.RotateTo(GameObject.Find("p_Cannon(Clone)"), iTween.Hash("z", 25, "time", 2));
						}
	
					}
					gop_Tutorial_Arrow_1 = null;
				}
				else if (levelNO == 2)
				{
					if (scr_MC_Play.zombiTarget > 0)
					{
						// It is started by name so that the string-based StopCoroutine below can
						// stop it.
						StartCoroutine("doContineousHandAnimation");
						if (name == "Main_Box_Spike")
						{
							iTween.RotateTo(GameObject.Find("p_Cannon(Clone)"), iTween.Hash("z", 60, "time", 2, "delay", 3.5f));
						}
						else if (name == "Main_spike")
						{
							iTween.RotateTo(GameObject.Find("p_Cannon(Clone)"), iTween.Hash("z", 115, "time", 2, "delay", 3.5f));
						}
						
						GameObject gop_Tutorial_Arrow_2 = GameObject.Find("p_Tutorial_Arrow_2(Clone)");
						iTween.MoveTo(gop_Tutorial_Arrow_2.transform.FindChild("txtInst").gameObject, iTween.Hash("x", 4, "time", 1, "delay", 0.5f));
						gop_Tutorial_Arrow_2 = null;
					}
					else
					{
						StopCoroutine("doContineousHandAnimation");
					}
				}

				// These levels remove the GuideAim object after the matching weapon's first kill.
				if (levelNO == 14 && name == "p_axe")
				{
					Destroy(GameObject.Find("GuideAim"));
				}
				else if (levelNO == 8 || levelNO == 9 || levelNO == 61)
				{
					if (name == "Main_Box_Spike")
					{
						Destroy(GameObject.Find("GuideAim"));
					}
				}
			}
			else
			{
				// A weapon that has already killed gives 50 to 99 points, because the int Range
				// excludes 100. The points double when TotalZombies is 0, and then the zombie is
				// sent destroyBall.
				nextScore = UnityEngine.Random.Range(50, 100);
				if (scr_CannonMove.TotalZombies == 0)
				{
					nextScore += nextScore;
				}
				
				scr_MC_Play.newScore += nextScore;
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				
				GameObject score = PoolManager.Spawn("p_AnimScore");
				score.transform.position = new Vector3(c.transform.position.x, c.transform.position.y, -4);
				score.SendMessage("scoreAnimationStuff", "+"+nextScore.ToString());
				score = null;
				
				c.transform.parent.SendMessage("destroyBall", 1);
			}
			
			scr_CannonMove.TOTALKILLEDZOMBIE++;
		}
	}
	
	/// <summary>
	/// Level 2 hand loop, run while targets remain. For Main_spike the hand tweens toward (-4, 1.3)
	/// after a one-second delay and snaps back to (4.8, 1.6) every 5 s; for Main_Box_Spike it snaps
	/// to (-4, 2) and tweens to (4.8, 1.6) every 4 s.
	/// </summary>
	IEnumerator doContineousHandAnimation()
	{
		GameObject goHand = GameObject.Find("p_zombie_inst_hand(Clone)");
						
		yield return new WaitForSeconds(1);
		
			while (scr_MC_Play.zombiTarget > 0)
			{
				if (name == "Main_spike")
				{
					iTween.MoveTo(goHand, iTween.Hash("x", -4, "y", 1.3f, "z", -3, "time", 2, "easeType", "linear", "delay", 1));
					yield return new WaitForSeconds(5);
					goHand.transform.position = new Vector3(4.8f, 1.6f, -3);
				}
				else if (name == "Main_Box_Spike")
				{
					goHand.transform.position = new Vector3(-4f, 2f, -3);
					iTween.MoveTo(goHand, iTween.Hash("x", 4.8f, "y", 1.6f, "z", -3, "time", 2, "easeType", "linear"));
					yield return new WaitForSeconds(4);
				}
			}
			
		goHand = null;
	}
	
	/// <summary>
	/// The if-else chain lets each goal take at most one branch per kill. f1 and f2 let only the
	/// first GP_Kill goal and the first GP_HS goal advance, and GP_HS only on a head hit.
	/// goal_Complete receives the goal's index in the not-completed list.
	/// </summary>
	void checkingGoals2(Collision part)
	{
		if (s_mainCamera.mlist_notCompletedGoals.Exists(g => g.shortName.Contains("GP")))
		{
			
			int f1 = 0, f2 = 0;
			foreach (goals goal in s_mainCamera.mlist_notCompletedGoals)
			{
				
				if (f1 == 0 && goal.shortName.Contains("GP_Kill"))
				{
					f1 = 1;
					goal.currentValue++;
					if (goal.currentValue >= goal.limit)
					{
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if (f2 == 0 && part.transform.name == "Head" && goal.shortName.Contains("GP_HS"))
				{
					f2 = 1;
					goal.currentValue++;
					if(goal.currentValue >= goal.limit)
					{
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if (goal.shortName == "GP_Litre_1000")
				{
					goal.currentValue = goal.currentValue + 10;
					if (goal.currentValue >= goal.limit)
					{
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if (goal.shortName.Contains("GP_KT"))
				{
					// Digits are matched, so GP_KT3 advances only for a zombie parent whose name's
					// digits are 3. Completion here fires only when the value equals the limit
					// exactly.
					int currentKID = int.Parse(Regex.Replace(part.transform.parent.name, "[^0-9]+", string.Empty));
					int targetKID = int.Parse(Regex.Replace(goal.shortName, "[^0-9]+", string.Empty));
					if (currentKID == targetKID)
					{
						goal.currentValue ++;
						if (goal.currentValue == goal.limit)
						{
							Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
						}
					}
				}
				else if (tag == "scissor" && goal.shortName == "GP_SCI_50")
				{
					goal.currentValue++;
					if (goal.currentValue >= goal.limit)
					{
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if (tag == "p_axe" && goal.shortName == "GP_AXE_30")
				{
					goal.currentValue++;
					if (goal.currentValue >= goal.limit)
					{
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if (goal.shortName == "GP_LC_DifZ")
				{
					// Records the killed zombie's type number and creates the shared list on first
					// use; completion is not checked here.
					if (scr_MC_Play.zombieTypes == null)
						scr_MC_Play.zombieTypes = new List<int>();
						
					scr_MC_Play.zombieTypes.Add(int.Parse(Regex.Replace(part.transform.parent.name, "[^0-9]+", string.Empty)));
				}
			}
		}
		part = null;
	}

	/// <summary>
	/// Runs one second after the weapon leaves view. With no kill, targets left and skip power not
	/// -2, the level fails and targets become -1. The first three failures, if not paused, show an
	/// instruction prefab that takes the frozen weapon as its child; later failures show
	/// level_failed after two more seconds and destroy the weapon.
	/// </summary>
	IEnumerator OnBecameInvisible()
	{
		yield return new WaitForSeconds(1);
		if (zombiCount == 0 && scr_MC_Play.zombiTarget > 0 && scr_CannonMove.skip_power != -2)
		{
			scr_MC_Play.zombiTarget = -1;
			
			/*
			 * Show the level failed instruction a limited number of times
			 * instead of the level failed scene.
			 */
			if (PlayerPrefs.GetInt("LevalFailInst", 0) < 3 && scr_MC_Play.Pause_active == 0)
			{
				int count = PlayerPrefs.GetInt("LevalFailInst", 0);
				count++;
				PlayerPrefs.SetInt("LevalFailInst", count);
				
				GameObject goInst = (GameObject)Instantiate(Resources.Load("LC_Objects/Others/p_LevalFailInst"));
				transform.root.localPosition = new Vector3(-2.2f, 0, -6);
				if (transform.root.rigidbody)
				{
					transform.root.rigidbody.isKinematic = true;
				}
				foreach (Transform trfm in transform.root)
				{
					if (trfm.rigidbody)
						trfm.rigidbody.isKinematic = true;
				}
				Destroy(transform.root.FindChild("ttrGO").gameObject);
				
				if (scr_CannonMove.magnet_power == -2)
				{
					Transform mgtCollider = transform.FindChild("p_mgtCollider");
					if (mgtCollider != null)
						Destroy(mgtCollider.gameObject);
				}
				transform.root.parent = goInst.transform;
				
			}
			else
			{
				yield return new WaitForSeconds(2);
				Instantiate(Resources.Load("prefab/level_failed"));
				Destroy(transform.root.gameObject);
			}
		}
		else if (zombiCount == 1 && scr_MC_Play.zombiTarget >= 0)
		{
			// Exists stops at the first goal for which it returns true, so only the first
			// GP_DrpZombieWeapons_5 goal advances. The if body is empty because the predicate
			// itself updates the goal.
			if (s_mainCamera.mlist_notCompletedGoals.Exists(goal => {
				        if (goal.shortName == "GP_DrpZombieWeapons_5")
				        {
				            goal.currentValue++;
				            if (goal.currentValue == goal.limit)
				            {
				                Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
				            }
				            return true;
				        }
				        else
				            return false;
				    }))
			{
			}
			
			// While the target count is 0, the weapon is kept in the scene.
			if (scr_MC_Play.zombiTarget != 0)
			{
				Destroy(transform.root.gameObject);
			}
		}
		else
		{
			// Covers the remaining cases: no kill with a non-positive count or skip power -2, and
			// a kill after the count went negative.
			Destroy(transform.root.gameObject);
		}
	}

	/// <summary>
	/// Adds a magnet particle under this weapon, only before its first kill. Its local position and
	/// particle size, and sometimes its collider radius and scale, are tuned per weapon name or
	/// tag; other weapons get it at their origin.
	/// </summary>
	public void setMegnetCollider()
	{
		if (zombiCount == 0)
		{
			GameObject goMgnt = PoolManager.Spawn("MagnetParticle");
			ParticleEmitter magnetParticals = goMgnt.GetComponent<ParticleEmitter>();
			goMgnt.transform.parent = transform;
			
			if (this.tag == "Main_box_spike")
			{
				goMgnt.transform.localPosition = new Vector3(0, 1, 0.5f);
				magnetParticals.maxSize = magnetParticals.minSize = 2.5f;
			}
			else if (name == "Main_spike")
			{
				goMgnt.transform.localPosition = new Vector3(0, 0.9f, 0.55f);
				goMgnt.GetComponent<SphereCollider>().radius = .52f;
				magnetParticals.maxSize = magnetParticals.minSize = 2.3f;
			}
			else if (name == "p_axe")
			{
				goMgnt.transform.localPosition = new Vector3(-0.5f, 0.5f, 0.55f);
				magnetParticals.maxSize = magnetParticals.minSize = 2.5f;
			} 
			else if (name == "scissor_coiilde1" || name == "scissor_collide2")
			{
				goMgnt.transform.localPosition = new Vector3(0, 1.5f, 0.5f);
				goMgnt.transform.localScale = new Vector3(15, 7, 1);
				goMgnt.GetComponent<SphereCollider>().radius = .5f;
				goMgnt.transform.localEulerAngles = Vector3.zero;
				magnetParticals.maxSize = magnetParticals.minSize = 1.5f;
			}
			else
			{
				goMgnt.transform.localPosition = Vector3.zero;
			}
			goMgnt = null;
			magnetParticals = null;
		}
	}

	/// <summary>
	/// A scissor half uses the parent's shared sprite. It shows only its own side's blood while the
	/// other half has no kill, and the full bloody scissor once both halves have killed.
	/// </summary>
	private void objectBloodImg()
	{
		try 
		{
			tk2dSprite sprite = gameObject.GetComponent<tk2dSprite>();
			
			if (name == "p_axe")
			{
				sprite.spriteId = sprite.GetSpriteIdByName("14-axe-blood");
			}	
			else if (this.tag == "Main_box_spike")
			{
				sprite.spriteId = sprite.GetSpriteIdByName("4-box-spike-2-blood");
			}	
			else if (name == "Main_spike")
			{
				sprite.spriteId = sprite.GetSpriteIdByName("1-spike-blood");
			}	
			else if (this.tag == "p_maceBall")
			{
				sprite.spriteId = sprite.GetSpriteIdByName("mace-blood");
			}
			else if (name == "scissor_coiilde1" || name == "scissor_collide2")
			{
				sprite = transform.parent.gameObject.GetComponent<tk2dSprite>();
				
				if (name == "scissor_coiilde1")
				{
					if (transform.parent.FindChild("scissor_collide2").gameObject.GetComponent<scr_Stick>().zombiCount == 0)
					{
						sprite.spriteId = sprite.GetSpriteIdByName ("11-scissor-left-blood");
					}
					else
					{
						sprite.spriteId = sprite.GetSpriteIdByName ("11-scissor-blood");
					}
				}	
				else if (name == "scissor_collide2")
				{
					if (transform.parent.FindChild("scissor_coiilde1").gameObject.GetComponent<scr_Stick>().zombiCount == 0)
					{
						sprite.spriteId = sprite.GetSpriteIdByName ("11-scissor-right-blood");
					}
					else
					{
						sprite.spriteId = sprite.GetSpriteIdByName ("11-scissor-blood");
					}
				}
			}
			sprite = null;
		} 
		catch (UnityException ue) 
		{
			Debug.LogError("Error : " + ue.StackTrace);	
		}
	}
	
	/// <summary>
	/// Levels 61 and 40 also remove GuideAim when the matching weapon is destroyed, whether or not
	/// it killed.
	/// </summary>
	void OnDestroy()
	{
		animatedSprite = null;
		if (levelNO == 61 && name == "Main_Box_Spike")
		{
			Destroy(GameObject.Find("GuideAim"));
		}
		else if (levelNO == 40 && name == "p_axe")
		{
			Destroy(GameObject.Find("GuideAim"));
		}
	}
}
