/*
 * Acts as a landmine that also counts as one of the level's targets. The first zombie to hit it
 * falls apart into loose pieces, disables the mine, lowers the target count, adds a score and
 * updates goals. Later hits on the used mine give only a small score. When the mine leaves the
 * screen, an untriggered mine fails the level and a triggered one counts a goal before being
 * removed. State is shared with scr_MC_Play and scr_CannonMove through their static fields.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class scr_landmine : MonoBehaviour {

	/// <summary>
	/// 0 until the first zombie hit and 1 afterwards; it picks the small-score branch and the
	/// triggered case in OnBecameInvisible.
	/// </summary>
	int zombiCount = 0;
	int nextScore = 0;
	/// <summary>
	/// Read from the BloodStatus preference and used to offset the common sound index.
	/// </summary>
	int bloodOpecity = 0;
	public AudioClip a_ScreamBurn;

    // Use this for initialization
    void Start()
    {
		// Each mine adds one target, and its first hit takes that target back.
		scr_MC_Play.zombiTarget ++;
		bloodOpecity = PlayerPrefs.GetInt("BloodStatus",0);
	}

	Component[] zrCpnt;

	IEnumerator OnCollisionEnter(Collision c){

		if(c.transform.tag == "Zombie")
		{
			c.transform.root.eulerAngles=transform.root.eulerAngles;
			audio.Play();
			// Only the digits of the zombie's parent name are kept, so a name like a1b2 gives 12.
			// Type 4 plays common sound 7 + 3 * bloodOpecity, which is 10 when the value is 1.
			if(int.Parse(Regex.Replace(c.transform.parent.name, "[^0-9]+", string.Empty)) == 4)
			{
				scr_MC_Play.playCommonSounds(7+(3*bloodOpecity),1f);
			} else
			{
				audio.PlayOneShot(a_ScreamBurn);
			}

			PoolManager.Spawn("CFXM_Explosion").transform.position = c.contacts[0].point;
			// Every component on the root except Transform and GamePlayObject is removed, and then
			// each child is freed, so the zombie breaks into loose pieces.
			zrCpnt =(Component[]) c.transform.root.GetComponents(typeof(Component));
			foreach(Component cnt in zrCpnt){
				if(cnt.GetType().Name !="Transform" && cnt.GetType().Name !="GamePlayObject")
				{
					Destroy(cnt);
				}
			}
			zrCpnt = null;
			// Each piece is retagged and moved to layer 14 so it no longer counts as a zombie. It
			// also gets an upward impulse of 5 and loses its joint.
			foreach(Transform t in c.transform.root)
			{
				t.tag="ZombiePices";
				t.rigidbody.AddRelativeForce(5*Vector3.up,ForceMode.Impulse);
				Destroy(t.GetComponent<CharacterJoint>());
				t.gameObject.layer= 14;

			}
			c.transform.root.tag = "Untagged";//change zombie tag
			// Only the first hit counts as a kill; layer 12 and the disabled sprite mark the mine
			// as used.
			if(zombiCount == 0 )
			{
				//change the landemine to disable image
				gameObject.layer = 12;
				transform.parent.GetComponent<tk2dSprite>().spriteId = transform.parent.GetComponent<tk2dSprite>().GetSpriteIdByName("9-land-mine-disable");
				zombiCount ++;
				
				Destroy(transform.root.FindChild("ttrGO").gameObject);
				// The guard keeps a failed level's -1 from being lowered further.
				if(scr_MC_Play.zombiTarget > 0)
				{
					scr_MC_Play.zombiTarget --;
					scr_MC_Play.txtMTarget.text=scr_MC_Play.zombiTarget.ToString();
					scr_MC_Play.txtMTarget.Commit();
				}
				//after 1 second(bigger score)
				yield return new WaitForSeconds(1);

				if(c.transform.name == "Head")
				{
					nextScore=1500;
				}
				else
				{
					nextScore=750;
				}
				
				//2X Score for the first ball, no play
				if(scr_CannonMove.TotalZombies == 0 && scr_CannonMove.ZPUSED >= 0)
				{					
					// Doubling gives 3000 for a head hit and 1500 for any other part.
					nextScore+=nextScore;
				}
				GameObject score =  (GameObject) PoolManager.Spawn("p_AnimScore");
				score.transform.position = new Vector3(transform.position.x,transform.position.y,-4);
				score.SendMessage("scoreAnimationStuff","+"+nextScore.ToString());
				score = null;
				scr_MC_Play.newScore=scr_MC_Play.newScore+nextScore;
				// The #,###0 format adds group separators, so 1500 shows as 1,500.
				scr_MC_Play.txtMScore.text=scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				
				// The level is completed here only when this kill brings the count to zero.
				if(scr_MC_Play.zombiTarget == 0)
				{
					StartCoroutine(scr_MC_Play.levelComplete());
				}

				//Destroy Magnit offer Point 2; 1 kill
				if(scr_CannonMove.magnet_power <= -2)
				{
					try{
					Transform mgtCollider = transform.FindChild("p_mgtCollider");
					if(mgtCollider != null)
						Destroy(mgtCollider.gameObject);
					}catch (UnityException ue) {
						Debug.LogError("Error : " + ue.StackTrace);}
					
				}

				// In level 28, the kill also stops the camera's blinking and removes the aiming
				// guide.
				if(LevelEditor.EditLevel_ID == "28")
				{
					Camera.main.SendMessage("StopBlinking");
					Destroy(GameObject.Find("GuideAim"));
				}
				
				checkingGoals2(c);
			}
			else
			{
				//small score
				nextScore=UnityEngine.Random.Range(50, 100);

				// Random.Range with ints leaves out the upper bound, so the base is 50 to 99, or
				// 100 to 198 after doubling.
				if(scr_CannonMove.TotalZombies==0)
				{					
					nextScore=nextScore+nextScore;
				}
				scr_MC_Play.newScore=scr_MC_Play.newScore+nextScore;
				scr_MC_Play.txtMScore.text=scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				GameObject score =  (GameObject) PoolManager.Spawn("p_AnimScore");
				score.transform.position = new Vector3(transform.position.x,transform.position.y, -4);
				score.SendMessage("scoreAnimationStuff","+"+nextScore.ToString());
				score = null;
				
			}
			scr_CannonMove.TOTALKILLEDZOMBIE ++;

			// The zombie's parent object is removed three seconds after the hit.
			yield return new WaitForSeconds(3);
			try{
			if(c.gameObject!=null && c.transform.parent.gameObject!=null){
			Destroy(c.transform.parent.gameObject);
			}
			}catch (UnityException ue) {
				Debug.LogError("Error : " + ue.StackTrace);
			}
		}

	}

	/// <summary>
	/// One second after going off screen, an untriggered mine fails the level if targets remain and
	/// skip_power is not -2. For the first three failures, counted in LevalFailInst, it moves the
	/// frozen mine under an instruction prefab; after that it loads the level-failed prefab and
	/// removes its root.
	/// </summary>
	IEnumerator OnBecameInvisible(){
		yield return new WaitForSeconds(1);
		if(zombiCount == 0 && scr_MC_Play.zombiTarget > 0 && scr_CannonMove.skip_power!=-2)
		{
			scr_MC_Play.zombiTarget = -1;
			// No hint is added while Pause_active is 1, that is, during the beaker hint pause.
			if(PlayerPrefs.GetInt("LevalFailInst",0) < 3 && scr_MC_Play.Pause_active == 0)
			{
				int count = PlayerPrefs.GetInt("LevalFailInst",0);
				count ++;
				PlayerPrefs.SetInt("LevalFailInst",count);
				
				GameObject goInst = (GameObject) Instantiate(Resources.Load("LC_Objects/Others/p_LevalFailInst"));
				transform.root.localPosition = new Vector3(-2.2f,0f,-6f);
				// freezing all parts of the zombie
				if(transform.root.rigidbody)
				{
					transform.root.rigidbody.isKinematic = true;
				}
				foreach(Transform trfm in transform.root)
				{
					if(trfm.rigidbody)
					{
						trfm.rigidbody.isKinematic = true;
					}
				}
				Destroy(transform.root.FindChild("ttrGO").gameObject);
				if(scr_CannonMove.magnet_power == -2)
				{
					Transform mgtCollider = transform.FindChild("p_mgtCollider");
					if(mgtCollider != null)
						Destroy(mgtCollider.gameObject);
				}
				transform.root.parent= goInst.transform;
			}else
			{
				Instantiate(Resources.Load("prefab/level_failed"));
				Destroy(transform.root.gameObject);
			}
			
		}
		else if(zombiCount == 1 && scr_MC_Play.zombiTarget >= 0)
		{
			// Exists stops at the first matching goal, so only one GP_DrpZombieWeapons_5 goal
			// advances.
			if(s_mainCamera.mlist_notCompletedGoals.Exists(
				delegate (goals goal){
					if(goal.shortName == "GP_DrpZombieWeapons_5") {
						goal.currentValue++;	
						if(goal.currentValue == goal.limit){
							Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
						}
						return true;
					}
					return false;
				}
			))
			{
			}
			yield return new WaitForSeconds(3);
			
			// A count of 0 means the level is completing, so the root is kept then.
			if(scr_MC_Play.zombiTarget != 0 )
			{
			Destroy(transform.root.gameObject);
			}
			
		}
		else
		{
			yield return new WaitForSeconds(3);
		Destroy(transform.root.gameObject);
		}
	}
	
	/// <summary>
	/// Adds a magnet particle only while the mine is still armed.
	/// </summary>
	public void setMegnetCollider(){
		if(zombiCount == 0)
		{
			GameObject goMegnetParticle = (GameObject) PoolManager.Spawn("MagnetParticle");
			goMegnetParticle.transform.parent = transform;
			goMegnetParticle.transform.localPosition = new Vector3(0, 0.5f, 0.5f);
			goMegnetParticle = null;
		}
	}

	/// <summary>
	/// Runs only when some goal name contains GP. The two flags let only the first GP_Kill goal,
	/// and on head hits the first GP_HS goal, advance; a later goal with the same prefix falls
	/// through to the remaining tests.
	/// </summary>
	private void checkingGoals2(Collision part){
		if(s_mainCamera.mlist_notCompletedGoals.Exists(
		delegate (goals g){
			return g.shortName.Contains("GP");
		}
		)){
			int goalComplete=0;//kill
			int goalKill = 0;//hs
			foreach(goals g in s_mainCamera.mlist_notCompletedGoals)
			{
				if(goalComplete==0 && g.shortName.Contains("GP_Kill"))
				{
					goalComplete=1;
					g.currentValue++; 
					if(g.currentValue == g.limit){
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(g));
					}
				}else if(goalKill == 0 && part.transform.name=="Head" && g.shortName.Contains("GP_HS"))
				{
					goalKill = 1;
					g.currentValue++; 
					if(g.currentValue == g.limit){
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(g));
					}
				} else if(g.shortName.Contains("GP_KT"))
				{

					// Both numbers come from stripping non-digits, so a goal named like GP_KT3
					// counts kills of zombie type 3.
					int currentZombi = int.Parse(Regex.Replace(part.transform.parent.name, "[^0-9]+", string.Empty));
					int zombieName = int.Parse(Regex.Replace(g.shortName, "[^0-9]+", string.Empty));;

					if(currentZombi == zombieName)
					{
						g.currentValue++; 
						if(g.currentValue == g.limit){
							Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(g));
						}
					}
				}  else if(g.shortName == "GP_LM_30") {
					g.currentValue++; 
					if(g.currentValue == g.limit){
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(g));
					}
				} else if(g.shortName == "GP_ZParts_500") {
					// The count steps by 6 and can pass the limit without equalling it, so the
					// test uses >=; a limit of 500 is crossed at 504.
					g.currentValue = g.currentValue+6;
					if(g.currentValue >= g.limit){
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(g));
					}
				} else if(g.shortName == "GP_LC_DifZ") {
					
					// The list is created on first use and records each killed type, repeats
					// included.
					if(scr_MC_Play.zombieTypes == null ){
						scr_MC_Play.zombieTypes = new System.Collections.Generic.List<int>();
					}
					int currentZombi = int.Parse(Regex.Replace(part.transform.parent.name, "[^0-9]+", string.Empty));
					scr_MC_Play.zombieTypes.Add(currentZombi);
				}
			}
		}
		part = null;
	}
}
