/*
 * Runs one pumpkin trap that sits under a parent object and kills the zombies that touch it. On
 * start it adds itself to the shared zombie target, turns the parent's authored rotation and scale
 * into looping iTween motion, then resets that rotation and scale. A zombie that enters the
 * trigger or collides has its root stripped of components, and its child parts fall apart as loose
 * rigidbodies while blood, sound and score are added to the static counters on scr_MC_Play. Only
 * the first kill (zombiCount 0) stops the top's animation, lowers the target, can start level
 * completion and, on collision, advances goals through checkingGoals2. Wooden objects that are hit
 * break with effects, and loose zombie pieces are hidden.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class scr_Pumpkin : MonoBehaviour {
	
	public AudioClip a_picesCut;
	/// <summary>
	/// a_Cut0 keeps the AudioSource's authored clip and a_Cut1 the gore clip loaded in Start;
	/// setBloodOpecity copies one of them into audio.clip.
	/// </summary>
	AudioClip a_Cut0,a_Cut1;
	/// <summary>
	/// zombiCount stays 0 until this pumpkin's first kill; every later kill takes the small
	/// random-score branch instead.
	/// </summary>
	int zombiCount,nextScore;
	GameObject goTopPump;
	tk2dSprite[] sprite;
	/// <summary>
	/// Holds the PlayerPrefs "BloodStatus" value; it scales the common-sound index and, when 0,
	/// swaps zombie sprites for body-part sprites.
	/// </summary>
	int bloodOpecity;
	Component[] zrCpnt;

	IEnumerator Start ()
	{
		// Each pumpkin adds one to the shared target here; only its first kill takes one away
		// again.
		scr_MC_Play.zombiTarget ++;
		Transform trfmParent = transform.parent;
		goTopPump = trfmParent.FindChild("TopPump").gameObject;
		// Random delay of 0 to 1.5 seconds, so pumpkins do not wobble their tops in step.
		float randomNumber = UnityEngine.Random.Range(0f,1.5f);
		
		////////// add rotation to pump if its type is "PumpkinRotate" /////////
		if(trfmParent.name.Contains("p_PumpkinRotate"))
		{						
			Vector3 rot = trfmParent.localEulerAngles;
			// The parent's x angle encodes a spin period: below 300 it is the seconds for one
			// +360° turn (x = 4 gives a turn every 4 s), and at 300 or above it is read as
			// negative (x = 356 gives -360° every 4 s).
			if(rot.x < 300)
			{
				iTween.RotateAdd(trfmParent.gameObject,iTween.Hash("z",360,"time",trfmParent.localEulerAngles.x,"looptype","loop","easeType","linear"));
			}
			else
			{
				iTween.RotateAdd(trfmParent.gameObject,iTween.Hash("z",-360,"time",360 - trfmParent.localEulerAngles.x,"looptype","loop","easeType","linear"));
			}
			// Clears the encoded x angle so it does not also tilt the pumpkin.
			trfmParent.localEulerAngles = new Vector3(0,trfmParent.localEulerAngles.y,trfmParent.localEulerAngles.z);
		}
		else
		{
			// For other types, nonzero x or y angles encode a world-space move offset, and
			// localScale.z gives the ping-pong duration.
			if(trfmParent.transform.localEulerAngles.x != 0 || trfmParent.transform.localEulerAngles.y != 0)
			{
				float xA = trfmParent.transform.localEulerAngles.x;
				float yA = trfmParent.transform.localEulerAngles.y;
				// Angles above 300 count as negative, e.g. 350 becomes -10 units.
				if(xA > 300)
					xA -= 360;
				if(yA > 300)
					yA -= 360;
				
				/////// set Rotation and Move As per the Direction /////////
				iTween.MoveBy(trfmParent.gameObject,iTween.Hash("x",xA,"y",yA,"time",trfmParent.localScale.z,"looptype","pingpong","easeType","linear","space","world"));
				iTween.RotateAdd(trfmParent.FindChild("wing").gameObject,iTween.Hash("z",-60,"time",0.05f,"looptype","pingpong","easeType","linear"));
			}
			
			// A negative x scale marks a mirrored pumpkin: the scale is reset to one later, so the
			// mirror is rebuilt as a 180° y turn with z negated, and each child's local z is
			// negated.
			if(trfmParent.localScale.x < 0)
			{
					trfmParent.localEulerAngles = new Vector3(0,180,-trfmParent.localEulerAngles.z);
					foreach(Transform trfm in trfmParent)
					{
						trfm.localPosition = new Vector3(trfm.localPosition.x,trfm.localPosition.y,-trfm.localPosition.z);
						if(trfm.name == "TopPump" && !trfmParent.name.Contains("p_PumpkinMove"))
						{					
							// Non-moving pumpkins also get their eyes repositioned for the
							// mirrored view.
							trfm.FindChild("eyes").localPosition = new Vector3(-1.3f,0,0.01f);
						}
					}
			}
			else
			{
				trfmParent.localEulerAngles = new Vector3(0,0,trfmParent.localEulerAngles.z);
			}
		}
		// Must come after the reads above, because localScale.x and .z are used as encoded values
		// before this reset.
		trfmParent.localScale = UnityEngine.Vector3.one;
		// Captured before setBloodOpecity overwrites audio.clip.
		a_Cut0 = audio.clip;
		a_Cut1 = (AudioClip)Resources.Load("Zombie Kill/ZombieCut-Gore");
		setBloodOpecity();
		
		////////// add rotation to pump's top /////////
		yield return new WaitForSeconds(randomNumber);
		// After the random wait, starts a looping 40° top wobble with a further 1-second delay.
		iTween.RotateAdd(goTopPump,iTween.Hash("z",40, "time",0.3f,"looptype","pingpong","delay",1));
	}

	private void setBloodOpecity()
	{
		// The default 0 keeps the authored clip; any other value selects the gore clip.
		bloodOpecity = PlayerPrefs.GetInt("BloodStatus",0);
		if(bloodOpecity == 0)
		{
			audio.clip = a_Cut0;
		}
		else
		{
			audio.clip = a_Cut1;
		}
	}
	
	/// <summary>
	/// Runs as a coroutine, so the 1.6-second wait below also delays the zombie check for that
	/// collider.
	/// </summary>
	IEnumerator OnTriggerEnter(Collider c)
	{
		////////// reset trigger for top pump if its pumpkin moves ////////
		if(c.name == "TopPump")
		{		
			// A collider named TopPump turns this trigger into a solid collider for 1.6 seconds.
			collider.isTrigger = false;
			yield return new WaitForSeconds(1.6f);
			collider.isTrigger = true;
		}
		
		///////// cast for collider detection /////
		if ((c.transform.parent != null) && ((c.transform.parent).name.Contains("ZombieGhost")))
		{						
			audio.Play();
			// The digits in the parent name become the zombie type, e.g. "ZombieGhost4" gives 4. A
			// name with no digits leaves an empty string, which Int32.Parse rejects with a
			// FormatException.
			int ZCount = Int32.Parse(Regex.Replace((c.transform.parent).name, "[^0-9]+", string.Empty));
			if( ZCount==4)
			{				
				// With bloodOpecity 1 this plays sound 10 for type 4, and sound 9 for other types.
				scr_MC_Play.playCommonSounds(7 + (3*bloodOpecity),1.0f);
			}
			else
			{
				scr_MC_Play.playCommonSounds(6 + (3*bloodOpecity),1.0f);
			}		
			
			/////// add 3D blood /////////
			Transform bld = PoolManager.Spawn("blood-saw-gilli-wheel-mine").transform;
			bld.position = new Vector3(c.transform.position.x,c.transform.position.y,-3.2f);
			Transform bloodObj = PoolManager.Spawn("blood-saw").transform;
			bloodObj.position = new Vector3(c.transform.position.x,c.transform.position.y,-3.2f);
	
			/////// add rigidbody properties ////////
			c.transform.root.tag = "ZombiePices";
			zrCpnt = c.transform.root.GetComponents<Component>();
			
			foreach (Component cnt in zrCpnt)
			{
				if(cnt.GetType().Name != "Transform" && cnt.GetType().Name != "GamePlayObject")
				{
					Destroy(cnt);
				}
			}
			zrCpnt = null;
			int i=0;
			sprite = c.transform.root.GetComponentsInChildren<tk2dSprite>();
			// Each direct child of the root needs a Rigidbody. The counter i indexes sprite in the
			// same order, so child i gets "zombie-bodypart-(i+1)" when bloodOpecity is 0. Each
			// part loses its joint and collider and gets a 5-unit upward impulse.
			foreach(Transform t in c.transform.root)
			{
				t.tag = "ZombiePices";
				t.rigidbody.useGravity = true;
				if(bloodOpecity == 0)
				{
					sprite[i].spriteId = sprite[i].GetSpriteIdByName("zombie-bodypart-"+(i+1));
				}
				i++;
				Destroy(t.GetComponent<CharacterJoint>());
				Destroy(t.collider);
				t.rigidbody.AddForce(5*Vector3.up,ForceMode.Impulse);
				t.gameObject.layer = 14;
			}
			sprite = null;
			
			//////////// if first part then stop pump animation and do not broke other pump ///
			if(zombiCount == 0)
			{
				gameObject.layer = 12;
				iTween.Stop(goTopPump);
				if(!transform.parent.name.Contains("p_PumpkinMove"))
				{
					goTopPump.GetComponentInChildren<tk2dAnimatedSprite>().Stop();
					goTopPump.GetComponentInChildren<tk2dAnimatedSprite>().SetFrame(0);
				}
				goTopPump.transform.localEulerAngles = UnityEngine.Vector3.zero;
				Destroy(transform.parent.FindChild("ttrGO").gameObject);
				zombiCount++;
				// The target only goes down while positive, so it never drops below zero.
				if(scr_MC_Play.zombiTarget > 0)
				{
					scr_MC_Play.zombiTarget -= 1;
					scr_MC_Play.txtMTarget.text = scr_MC_Play.zombiTarget.ToString();
					scr_MC_Play.txtMTarget.Commit();
				}
				
				/// score animation and Score Calculation //////
				if(c.transform.name == "Head")
				{
					nextScore = 1500;
				}
				else
				{
					nextScore = 750;
				}
				if(scr_CannonMove.TotalZombies == 0 && scr_CannonMove.ZPUSED >=0)
				{
					nextScore += nextScore;
				}
				GameObject score = PoolManager.Spawn("p_AnimScore");
				score.transform.position = new Vector3(transform.position.x,transform.position.y,-4);
				score.SendMessage("scoreAnimationStuff","+" +nextScore.ToString());
				score = null;
				scr_MC_Play.newScore += nextScore;
				// "#,###0" adds group separators, e.g. 12500 shows as "12,500".
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				
				//// level complete if zombitarget = 0 //// 
				if(scr_MC_Play.zombiTarget == 0)
				{
					StartCoroutine(scr_MC_Play.levelComplete());				
				}
				// At magnet_power -2 or below, a child named p_mgtCollider is removed if present.
				if(scr_CannonMove.magnet_power <= -2)
				{
					try{
						Transform mgtCollider = transform.FindChild("p_mgtCollider");
						if(mgtCollider != null)
							Destroy(mgtCollider.gameObject);
					}
					catch(UnityException ue)
					{
						Debug.LogError("Error : "+ue.StackTrace);
					}
				}
			}
			else
			{
				// The upper bound of the integer Random.Range is exclusive, so this gives 50–99,
				// or 100–198 when doubled.
				nextScore = UnityEngine.Random.Range(50,100);
				if(scr_CannonMove.TotalZombies == 0)
				{
					nextScore += nextScore;
				}
				scr_MC_Play.newScore += nextScore;
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				GameObject score = PoolManager.Spawn("p_AnimScore");
				score.transform.position = new Vector3(transform.position.x,transform.position.y,-4);
				score.SendMessage("scoreAnimationStuff","+" +nextScore.ToString());
				score = null;
			}
			scr_CannonMove.TOTALKILLEDZOMBIE ++;
			
			/////// destroy zombie outside //////
			Destroy(c.transform.parent.gameObject);
		}//if parent zombie
	}

	/// <summary>
	/// Follows the same kill flow as OnTriggerEnter but for colliders tagged Zombie. Blood goes at
	/// the first contact point, first-kill scoring waits one second and then updates goals, and the
	/// whole zombie root is destroyed three seconds later.
	/// </summary>
	IEnumerator OnCollisionEnter(Collision c)
	{
		if(c.transform.tag == "Zombie")
		{
			audio.Play();
			// The colliding transform must have a parent whose name contains digits, the same as
			// in OnTriggerEnter.
			int ZCount = Int32.Parse(Regex.Replace(c.transform.parent.name, "[^0-9]+", string.Empty));
			if( ZCount==4)
			{				
				scr_MC_Play.playCommonSounds(7 + (3*bloodOpecity),1.0f);
			}
			else
			{
				scr_MC_Play.playCommonSounds(6 + (3*bloodOpecity),1.0f);
			}
				
			PoolManager.Spawn("blood-saw-gilli-wheel-mine").transform.position = c.contacts[0].point;
			PoolManager.Spawn("blood-saw").transform.position = c.contacts[0].point;
			
			c.transform.root.tag = "ZombiePices";
			zrCpnt = c.transform.root.GetComponents<Component>();
			
			foreach (Component cnt in zrCpnt)
			{
				if(cnt.GetType().Name != "Transform" && cnt.GetType().Name != "GamePlayObject")
				{
					Destroy(cnt);
				}
			}
			zrCpnt = null;
			int i=0;
			sprite = c.transform.root.GetComponentsInChildren<tk2dSprite>();
			foreach(Transform t in c.transform.root)
			{
				t.tag = "ZombiePices";
				t.rigidbody.useGravity = true;
				if(bloodOpecity == 0)
				{
					sprite[i].spriteId = sprite[i].GetSpriteIdByName("zombie-bodypart-"+(i+1));
				}
				i++;
				Destroy(t.GetComponent<CharacterJoint>());
				Destroy(t.collider);
				t.rigidbody.AddForce(5*Vector3.up,ForceMode.Impulse);
				t.gameObject.layer = 14;
			}
			sprite = null;
			
			if(zombiCount == 0)
			{
				gameObject.layer = 12;
				iTween.Stop(goTopPump);
				if(!transform.parent.name.Contains("p_PumpkinMove"))
				{
					goTopPump.GetComponentInChildren<tk2dAnimatedSprite>().Stop();
					goTopPump.GetComponentInChildren<tk2dAnimatedSprite>().SetFrame(0);
				}
				goTopPump.transform.localEulerAngles = UnityEngine.Vector3.zero;
				Destroy(transform.parent.FindChild("ttrGO").gameObject);
				zombiCount++;
				if(scr_MC_Play.zombiTarget > 0)
				{
					scr_MC_Play.zombiTarget -= 1;
					scr_MC_Play.txtMTarget.text = scr_MC_Play.zombiTarget.ToString();
					scr_MC_Play.txtMTarget.Commit();
				}
				// zombiCount is already incremented at this point, so another zombie hit during
				// this wait takes the random-score branch.
				yield return new WaitForSeconds(1);
				
				if(c.transform.name == "Head")
				{
					nextScore = 1500;
				}
				else
				{
					nextScore = 750;
				}
				if(scr_CannonMove.TotalZombies == 0 && scr_CannonMove.ZPUSED >=0)
				{
					nextScore += nextScore;
				}
				
				GameObject score = PoolManager.Spawn("p_AnimScore");
				score.transform.position = new Vector3(transform.position.x,transform.position.y,-4);
				score.SendMessage("scoreAnimationStuff","+" +nextScore.ToString());
				score = null;
				
				scr_MC_Play.newScore += nextScore;
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				if(scr_MC_Play.zombiTarget == 0)
				{
					StartCoroutine(scr_MC_Play.levelComplete());				
				}
				if(scr_CannonMove.magnet_power <= -2)
				{
					try{
						Transform mgtCollider = transform.FindChild("p_mgtCollider");
						if(mgtCollider != null)
							Destroy(mgtCollider.gameObject);
					}
					catch(UnityException ue)
					{
						Debug.LogError("Error : "+ue.StackTrace);
					}
				}
				#region checkingGoals2
				// Goal counting on a first kill happens only on collision, not on the trigger
				// path.
				checkingGoals2(c);
				#endregion
			}
			else
			{
				nextScore = UnityEngine.Random.Range(50,100);
				if(scr_CannonMove.TotalZombies == 0)
				{
					nextScore += nextScore;
				}
				scr_MC_Play.newScore += nextScore;
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				GameObject score = PoolManager.Spawn("p_AnimScore");
				score.transform.position = new Vector3(transform.position.x,transform.position.y,-4);
				score.SendMessage("scoreAnimationStuff","+" +nextScore.ToString());
				score = null;
			}
			scr_CannonMove.TOTALKILLEDZOMBIE ++;
			// The three-second wait lets the loose parts fall before their root is removed.
			yield return new WaitForSeconds(3);
						
			Destroy(c.transform.root.gameObject);
		}
		else if(c.transform.tag.Contains("Objects_Wooden"))
		{
			// A wooden object is destroyed, and a tinted blast plus a pooled break object named
			// after its tag take its place.
			Destroy(c.transform.gameObject);
			
			GameObject goBlastAnim = PoolManager.Spawn("a_BallBlast");
			goBlastAnim.GetComponent<tk2dSprite>().color = new Color(0.69f,0.37f,0.04f,1.0f);
			
			GameObject goBoxBreak = PoolManager.Spawn(c.transform.tag);
			// The break sound plays only when sound_status is 1.
			if(s_SettingScreen.sound_status == 1)
				goBoxBreak.audio.Play();
			goBlastAnim.transform.position = new Vector3(c.transform.position.x,c.transform.position.y,-3.0f);
			goBoxBreak.transform.position = c.transform.position;
			yield return new WaitForSeconds(1.0f);
			// The blast is removed after 1 second and the break object 2 seconds later, 3 seconds
			// after the hit.
			Destroy(goBlastAnim);
			goBlastAnim = null;
			yield return new WaitForSeconds(2.0f);			
			Destroy(goBoxBreak);
			goBoxBreak = null;
			
			// Exists serves as a search with side effects: it stops at the first GP_WB_20 goal and
			// advances it. goal_Complete is sent with its index only when the value equals the
			// limit exactly.
			if(s_mainCamera.mlist_notCompletedGoals.Exists(goal => {
				if(goal.shortName == "GP_WB_20")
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
		else if(c.transform.tag == "ZombiePices")
		{
			audio.PlayOneShot(a_picesCut);
			// Loose zombie pieces hit by the pumpkin are deactivated and replaced by a blood
			// effect.
			c.gameObject.active = false;
			PoolManager.Spawn("zombiepices-blood").transform.position = c.contacts[0].point;
		}
	}
	
	/// <summary>
	/// Attaches a MagnetParticle child only while this pumpkin has not killed yet, at offset (-1,
	/// 0.5) with scale (2, 2, 1) and particle size 3.
	/// </summary>
	public void setMegnetCollider()
	{
		if(zombiCount == 0)
		{
			GameObject oMgnt = PoolManager.Spawn("MagnetParticle");
			ParticleEmitter eMgnt = oMgnt.GetComponent<ParticleEmitter>();
			oMgnt.transform.parent = transform;
			oMgnt.transform.localPosition = new Vector3(-1,0.5f,0.0f);
			oMgnt.transform.localScale = new Vector3(2,2,1);
			eMgnt.minSize = eMgnt.maxSize = 3;
			oMgnt = null;
			eMgnt = null;
		}
	}
	
	/// <summary>
	/// Runs only when some not-yet-completed goal name contains "GP". In the else-if chain each
	/// goal takes only its first matching branch. The kill, HS and saw flags let one goal of each
	/// of those kinds advance per call, so a second GP_Kill goal falls through to the later tests.
	/// </summary>
	private void checkingGoals2(Collision part)
	{
		if(s_mainCamera.mlist_notCompletedGoals.Exists(g => g.shortName.Contains("GP")))
		{
			int kill = 0, HS = 0, saw = 0;
			foreach(goals goal in s_mainCamera.mlist_notCompletedGoals)
			{
				if(kill == 0 && goal.shortName.Contains("GP_Kill"))
				{
					kill = 1;
					goal.currentValue++;
					if(goal.currentValue >= goal.limit)
					{
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					} 
				}
				else if(HS == 0 && part.transform.name == "Head" && goal.shortName.Contains("GP_HS") )
				{
					HS = 1;
					goal.currentValue++;
					if(goal.currentValue >= goal.limit)
					{
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if(goal.shortName == "GP_Litre_1000")
				{
					// Each kill adds 10 to this goal and 6 to GP_ZParts_500. These branches, like
					// the kill and HS branches, complete at or above the limit, while KT, Saw and
					// Guil need exact equality.
					goal.currentValue += 10;
					if(goal.currentValue >= goal.limit)
					{
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if(goal.shortName.Contains("GP_KT"))
				{
					// The digits of the zombie's parent name must equal the digits in the goal
					// name, e.g. "GP_KT3" only counts zombies whose parent name holds 3.
					int pCount = Int32.Parse(Regex.Replace(part.transform.parent.name, "[^0-9]+", string.Empty));
					int numTypes = Int32.Parse(Regex.Replace(goal.shortName, "[^0-9]+", string.Empty));
					if(pCount == numTypes)
					{
						goal.currentValue++;
						if(goal.currentValue == goal.limit)
						{
							Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
						}
					}
				}
				else if(name == "p_Saw" && saw == 0 && goal.shortName.Contains("GP_Saw"))
				{
					saw = 1;
					goal.currentValue++;
					if(goal.currentValue == goal.limit)
					{
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if(goal.shortName == "GP_ZParts_500")
				{
					goal.currentValue += 6;
					if(goal.currentValue >= goal.limit)
					{
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if(name == "guillotone" && goal.shortName == "GP_Guil_35")
				{
					goal.currentValue ++;
					if(goal.currentValue == goal.limit)
					{
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
				}
				else if(goal.shortName == "GP_LC_DifZ")
				{
					// The shared type list is created on first use, and every counted kill appends
					// its type number, duplicates included.
					if(scr_MC_Play.zombieTypes == null)
					{
						scr_MC_Play.zombieTypes = new List<int>();	
					}
					scr_MC_Play.zombieTypes.Add(Int32.Parse(Regex.Replace(part.transform.parent.name, "[^0-9]+", string.Empty)));
				}
			} //for Each
		}
		part = null;
	}
	
	void OnDestroy()
	{
		// Drops the clip and top-piece references when the pumpkin is destroyed.
		a_picesCut = a_Cut1 = a_Cut0 = null;
		goTopPump = null;
	}
}//for class
