/*
 * Handles an arrow striking a zombie body part. On a contact from this object's own collider with
 * a part tagged "Zombie", it spawns pooled blood, plays kill sounds, pins the part to the arrow
 * with a FixedJoint and switches the zombie's sprites to blood variants. The first hit counted by
 * the grandparent scr_ArrowGenerator, while zombiCount is still 0, is the full kill. That kill
 * strips physics from the arrow and components from the zombie, lowers the level target, scores,
 * updates goals through checkingGoals2 and may start level completion. Every later hit only gives
 * a small random score and sends destroyBall to the zombie.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class scr_Arrow : MonoBehaviour
{
	int nextScore;
	int levelNO;
	int bloodOpecity;
	AudioClip a_SpikeKill0, a_SpikeKill1;
	
	tk2dSprite[] animatedSprite;
	scr_ArrowGenerator arrowGenerator;
	
	void Start()
	{
		// The generator sits two levels up, on the arrow's grandparent, so this needs at least
		// that depth of hierarchy.
		arrowGenerator = transform.parent.parent.GetComponent < scr_ArrowGenerator > ();
		
		// Saves the AudioSource's preset clip as the plain sound before setBloodOpecity may
		// replace it with the gore clip.
		a_SpikeKill0 = audio.clip;
		a_SpikeKill1 = Resources.Load("Zombie Kill/KillwithSpike-Gore") as AudioClip;
		setBloodOpecity();
	}
	
	void Update()
	{
	}
	
	void setBloodOpecity()
	{
		// A BloodStatus of 0 keeps the plain clip and any other value picks the gore clip. The
		// same number later offsets sound indices and sprite names, so values above 1 give names
		// no asset may have.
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
	
	void OnCollisionEnter(Collision c)
	{
		// Only a contact whose own collider has this object's name counts, so contacts reported
		// for other colliders are ignored.
		if (c.contacts[0].thisCollider.name == name && c.transform.tag == "Zombie")
		{
			GameObject goBlood = PoolManager.Spawn("zombie-blood");
			goBlood.transform.position = new Vector3(c.contacts[0].point.x, c.contacts[0].point.y , -3.2f);
			goBlood.transform.parent = transform;
			// World-space particles stay where they were emitted even though the emitter is
			// parented to the moving arrow.
			goBlood.GetComponent < ParticleEmitter > ().useWorldSpace = true;
			
			try
			{
				audio.Play();
				
					// Non-digits are stripped from the zombie root's name, so "Zombie4" gives 4.
					// That plays sound 7 + 3 * blood (7 or 10) and any other type plays 5 + 3 *
					// blood.
					if(int.Parse(Regex.Replace(c.transform.parent.name, "[^0-9]+", string.Empty)) == 4)
				{
					scr_MC_Play.playCommonSounds(7 + 3 * bloodOpecity, 1);
				}
				else
				{
					scr_MC_Play.playCommonSounds(5 + 3 * bloodOpecity, 1);
				}
				
			}
			catch (UnityException ue)
			{
				Debug.LogError("Error : " + ue.StackTrace);
			}
			
			// Untagging the root and every child means later contacts with these parts fail the
			// "Zombie" check.
			c.transform.parent.tag = "Untagged";
			c.gameObject.AddComponent < FixedJoint > ().connectedBody = transform.parent.rigidbody;
			
			int i = 0;
			animatedSprite = c.transform.parent.GetComponentsInChildren < tk2dSprite > ();
			foreach (Transform child in c.transform.parent)
			{
				child.tag = "Untagged";
				
				if (!child.rigidbody.isKinematic)
				{
					child.rigidbody.velocity = Vector3.zero;
				}
				
				// Indexes sprites in step with the child loop, so it relies on one tk2dSprite per
				// child in the same order. For example, "arm" with blood 1 becomes "arm-blood-1".
				animatedSprite[i].spriteId = animatedSprite[i].GetSpriteIdByName(animatedSprite[i].GetCurrentSpriteDef().name + "-blood-" + bloodOpecity);
				
				i++;
			}
			animatedSprite = null;
			
			c.transform.parent.rigidbody.velocity = Vector3.zero;
			goBlood = null;
			
			if (arrowGenerator.zombiCount == 0)
			{
				// The increment means only the first hit on this generator takes this branch.
				arrowGenerator.zombiCount++;
				
				Destroy(transform.parent.GetComponent < scr_ArrowParent > ());
				Destroy(gameObject.GetComponent < Rigidbody > ());	
				
				foreach (Component comp in c.transform.parent.GetComponents < Component > ())
				{
					// Everything except Transform and GamePlayObject is removed from the zombie
					// root.
					if (comp.GetType().Name != "Transform" && comp.GetType().Name != "GamePlayObject")
					{
						Destroy(comp);
					}
				}
				
				gameObject.layer = 12;
				
				if (scr_MC_Play.zombiTarget > 0)
				{
					scr_MC_Play.zombiTarget--;
					scr_MC_Play.txtMTarget.text = scr_MC_Play.zombiTarget.ToString();
					scr_MC_Play.txtMTarget.Commit();
				}
				
				if (c.transform.name == "Head")
				{
					// A head hit scores 1500 and any other part 750. Both double when TotalZombies
					// is 0 and ZPUSED is not negative, so a head gives 3000.
					nextScore = 1500;
				}
				else
				{
					nextScore = 750;
				}
				
				if (scr_CannonMove.TotalZombies == 0 && scr_CannonMove.ZPUSED >= 0)
				{
					nextScore = nextScore + nextScore;
				}
				
				GameObject goScore = PoolManager.Spawn("p_AnimScore");
				goScore.transform.position = new Vector3(c.transform.position.x, c.transform.position.y, -4f);
				goScore.SendMessage("scoreAnimationStuff", "+" + nextScore.ToString());
				goScore = null;
				
				scr_MC_Play.newScore += nextScore;
				// "#,###0" adds group separators, so 12500 shows as "12,500".
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				
				if (c.transform.parent.name.Contains("ZombieGhost") && transform.rigidbody)
				{
					// Ghost zombies are reparented to the arrow and made kinematic, so the joint
					// is no longer needed.
					c.transform.parent.parent = transform;
					
					foreach (Transform child in c.transform.parent)
					{
						child.rigidbody.velocity = Vector3.zero;
						child.rigidbody.isKinematic = true;
					}
					
					Destroy(c.transform.GetComponent < FixedJoint > ());
				}
				else if (c.transform.parent.name.Contains("ZombieGhost"))
				{
					foreach (Transform child in c.transform.parent)
					{
						Destroy(child.collider);
					}
				}
				
				// This also fires when the target was already 0 before this kill.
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
						// The magnet collider is a sibling of the arrow and is removed only when
						// magnet_power is -2 or less.
						Transform mgtCollider = transform.parent.FindChild("p_mgtCollider");
						if (mgtCollider != null)
							Destroy(mgtCollider.gameObject);
					}
					catch (UnityException ue)
					{
						Debug.LogError("Error : " + ue.StackTrace);
					}
				}
				
				if (LevelEditor.EditLevel_ID == "141")
				{
					Camera.main.SendMessage("StopBlinking");
				}
				
				checkingGoals2(c);
			}
			else
			{
				// The integer Random.Range excludes its maximum, giving 50–99, or 100–198 when
				// doubled.
				nextScore = Random.Range(50, 100);
				
				if (scr_CannonMove.TotalZombies == 0)
				{
					nextScore = nextScore + nextScore;
				}
				
				scr_MC_Play.newScore += nextScore;
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				
				GameObject goScore = PoolManager.Spawn("p_AnimScore");
				goScore.transform.position = new Vector3(c.transform.position.x, c.transform.position.y, -4f);
				goScore.SendMessage("scoreAnimationStuff", "+" + nextScore.ToString());
				goScore = null;
				
				c.transform.parent.SendMessage("destroyBall", 1);
			}
			
			// Counts every qualifying hit, from either branch.
			scr_CannonMove.TOTALKILLEDZOMBIE++;
		}
	}
	
	void checkingGoals2(Collision part)
	{
		// Runs only when some open goal's short name contains "GP".
		if (s_mainCamera.mlist_notCompletedGoals.Exists(delegate(goals g)
				{
					return g.shortName.Contains("GP");
				}))
		{
			int isNormalKilled = 0, isHeadShoot = 0;
			
			foreach (goals goal in s_mainCamera.mlist_notCompletedGoals)
			{
				// The flags let only one GP_Kill goal and one GP_HS goal gain per kill. A second
				// matching goal falls through to the later branches.
				if (isNormalKilled == 0 && goal.shortName.Contains("GP_Kill"))
				{
					isNormalKilled = 1;
					goal.currentValue += 1;
					
					if (goal.currentValue >= goal.limit)
					{
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if (isHeadShoot == 0 && part.transform.name == "Head" && goal.shortName.Contains("GP_HS"))
				{
					isHeadShoot = 1;
					goal.currentValue += 1;
					
					if (goal.currentValue >= goal.limit)
					{
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if (goal.shortName == "GP_Litre_1000")
				{
					// Each kill adds 10 toward this goal.
					goal.currentValue += 10;
					
					if (goal.currentValue >= goal.limit)
					{
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if (goal.shortName.Contains("GP_KT"))
				{
					// Compares the digits of the zombie's name with those of the goal, so "GP_KT3"
					// counts only "Zombie3"-style kills. Completion uses ==, so overshooting the
					// limit never reports.
					int getTargetZombie = int.Parse(Regex.Replace(part.transform.parent.name, "[^0-9]+", string.Empty));
					int getTargetKilledZombie = int.Parse(Regex.Replace(goal.shortName, "[^0-9]+", string.Empty));
					
					if (getTargetZombie == getTargetKilledZombie)
					{
						goal.currentValue += 1;
						
						if (goal.currentValue == goal.limit)
						{
							Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
						}
					}
				}
				else if (tag == "scissor" && goal.shortName == "GP_SCI_50")
				{
					goal.currentValue += 1;
					
					if (goal.currentValue >= goal.limit)
					{
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if (tag == "p_axe" && goal.shortName == "GP_AXE_30")
				{
					goal.currentValue += 1;
					
					if (goal.currentValue >= goal.limit)
					{
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if (goal.shortName == "GP_LC_DifZ")
				{
					if (scr_MC_Play.zombieTypes == null)
					{
						scr_MC_Play.zombieTypes = new List < int > ();
					}
					
					// Records each kill's type number and keeps duplicates.
					scr_MC_Play.zombieTypes.Add(int.Parse(Regex.Replace(part.transform.parent.name, "[^0-9]+", string.Empty)));
				}
			}
		}
		
		part = null;
	}
	
	void OnDestroy()
	{
		// Drops references so the destroyed component holds no sprites, clips or generator.
		animatedSprite = null;
		a_SpikeKill0 = a_SpikeKill1 = null;
		arrowGenerator = null;
	}
}
