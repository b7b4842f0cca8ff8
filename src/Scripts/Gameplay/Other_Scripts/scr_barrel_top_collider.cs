/*
 * Handles a non-zombie object resting on the beaker top. Each stay event pauses play for two
 * seconds while fewer than three hints have been shown. If contact lasts and targets remain, the
 * level fails. The first three failures freeze both objects in front of an instruction prefab and
 * count it in the BeakerFailInst preference; later ones load the level-failed prefab.
 */
using UnityEngine;
using System.Collections;

public class scr_barrel_top_collider : MonoBehaviour {

	/// <summary>
	/// Each stay event sets this and OnTriggerExit clears it, so a 1 after the wait means contact
	/// lasted.
	/// </summary>
	int check;
	
	IEnumerator OnTriggerStay(Collider c) {

		if(!c.tag.Contains("Zombie") && c.name != "p_mgtCollider"&&c.name !="ttrGO" && c.name !="p_PumpBox")
		{
			check = 1;
			
			if(PlayerPrefs.GetInt("BeakerFailInst",0) < 3)
			{
				if(scr_MC_Play.zombiTarget > 0)
				{
					scr_MC_Play.Pause_active = 1 ;
				}
			}
			yield return new WaitForSeconds(2);
			
			if(PlayerPrefs.GetInt("BeakerFailInst",0) < 3)
			{
				scr_MC_Play.Pause_active = 0 ;
			}
			
			
			try{
			if(check==1 && scr_MC_Play.zombiTarget > 0 && scr_CannonMove.skip_power!=-2)
			{
			// Setting -1 makes every other pending stay coroutine fail its zombiTarget > 0 test,
			// so failure runs once. Destroy takes effect at the end of the frame, so the lines
			// below can still use this transform.
			scr_MC_Play.zombiTarget=-1;
			Destroy(transform.gameObject);
				
			if(PlayerPrefs.GetInt("BeakerFailInst",0) < 3)
			{
					// freezing all parts of the zombie
					if(transform.root.rigidbody)
					{
						transform.root.rigidbody.isKinematic = true;
					}
					if(c.transform.root.rigidbody)
					{
						c.transform.root.rigidbody.isKinematic = true;
					}
					transform.root.position = new Vector3(transform.root.position.x,transform.root.position.y,-6f);
					c.transform.root.position = new Vector3(c.transform.root.position.x,c.transform.root.position.y,-6f);
					c.transform.root.parent = transform.parent;
					
					// Counting here caps the hints at three; from the fourth failure on, the else
					// branch runs instead.
					int count = PlayerPrefs.GetInt("BeakerFailInst",0);
					count ++;
					PlayerPrefs.SetInt("BeakerFailInst",count);
					
					GameObject goInst = (GameObject) Instantiate(Resources.Load("LC_Objects/Others/p_BeakerFailInst"));
					goInst.transform.position = new Vector3(transform.root.position.x,transform.root.position.y + 4.2f,-6.2f);
				goInst= null;

			}else
			{
				
				GameObject go =  (GameObject) Instantiate(Resources.Load("prefab/level_failed"));
			}
			}
			}catch (UnityException ue) {
				GameObject go =  (GameObject) Instantiate(Resources.Load("prefab/level_failed"));
				Debug.LogError("Error : " + ue.StackTrace);
			}
		}
		
	}
	
	void OnTriggerExit(Collider c)
	{
		check=0;
	}
	void OnDestroy(){
		// Clears the pause in case this object is destroyed during the two-second wait.
		if(PlayerPrefs.GetInt("BeakerFailInst",0) < 3)
		{
			scr_MC_Play.Pause_active = 0 ;

		}

	}
}
