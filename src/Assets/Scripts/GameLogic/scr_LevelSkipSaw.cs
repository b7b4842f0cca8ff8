/*
 * Runs a spinning saw that cuts through zombies to clear a level. Start dims the screen with a
 * black overlay, plays the launch sound, moves and spins the saw upward, and sets the shared pause
 * flag. Each hit on a Zombie-tagged object strips the zombie root, drops its parts under gravity,
 * and updates the static target and score on scr_MC_Play. When the target reaches zero, it starts
 * the cleanup coroutine and then the level-complete sequence.
 */
using UnityEngine;
using System.Collections;

public class scr_LevelSkipSaw : MonoBehaviour
{
	private tk2dSprite[] sprite;
	int bloodOpecity;
	int ZombieCount;
	bool levelCompleteStarted;

	Component[] zrCpnt;

	void Start()
	{
		GameObject goOtherScreen = GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject;
		goOtherScreen.SetActive(true);
		goOtherScreen.renderer.material.color = (new Color(1f,1f,1f,0));
		// The overlay starts fully transparent and fades to 0.6 alpha over half a second. It
		// ignores time scale, so it still fades while play is paused.
		iTween.FadeTo(goOtherScreen, iTween.Hash("a", 0.6f, "time", 0.5f,"ignoretimescale", true,"easeType","linear"));
		
		// Kiem tra am thanh dang On hay Off
		if(s_SettingScreen.sound_status == 1)
		{
			transform.parent.audio.Play();
		}

		iTween.MoveTo(transform.parent.FindChild("shine").gameObject, iTween.Hash("y", 3.5f,"easeType","linear", "time",0.7f));
		iTween.MoveTo(gameObject, iTween.Hash("y", 5,"easeType","linear", "time",0.7f));
		// iTween RotateBy counts whole turns, so z of -1 gives one full clockwise turn every 0.7
		// seconds, looping.
		iTween.RotateBy(gameObject, iTween.Hash("z", (-1), "loopType", "loop","easeType","linear", "time",0.7f));
		
		scr_MC_Play.Pause_active = 1; // pause when game play
		
		goOtherScreen = null;
		
		
		Destroy(transform.FindChild("Msg").gameObject);
		
		// An unsaved value reads as 0. A value of 1 selects the gore clip and translucent splats,
		// while 0 swaps cut parts to other sprites.
		bloodOpecity = PlayerPrefs.GetInt("BloodStatus",0);
		
		if(bloodOpecity == 1)
		{
			audio.clip = (AudioClip)Resources.Load("Zombie Kill/ZombieCut-Gore");
		}
	}


	IEnumerator destroyObject(){
		yield return new WaitForSeconds(1.5f);
		
		try{
		
		GameObject goCannon=null;
		// The z value depends on which cannon is found: 2 for p_Cannon3Root and -1 for p_Cannon.
		goCannon = GameObject.Find ("p_Cannon(Clone)");
		if(goCannon == null)
		{
			goCannon = GameObject.Find ("p_Cannon3Root(Clone)");
			goCannon.transform.position = new Vector3(goCannon.transform.position.x, goCannon.transform.position.y,2);
            
		}
		else
			goCannon.transform.position = new Vector3(goCannon.transform.position.x, goCannon.transform.position.y,-1);
		goCannon=null;
		}catch(UnityException ue) { Debug.LogError("Error : " + ue.StackTrace); }
		
		// This sits after the try block, so cannon movement is re-enabled even when the lookup
		// logs an error.
		scr_CannonMove.allowCannonMove = 1;
		Destroy(transform.parent.gameObject);
		
	}
	
	IEnumerator OnCollisionEnter(Collision c)
	{
		if(c.transform.tag == "Zombie")
		{
			// Kiem tra am thanh dang On hay Off
			if(s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			PoolManager.Spawn("blood-saw-gilli-wheel-mine").transform.position = (c.contacts[0].point);
		
			
			c.transform.root.tag = "ZombiePices";
			
			zrCpnt = c.transform.root.GetComponents<Component>();
			
			foreach(Component cnt in zrCpnt)
			{
				// Type names are compared, so the root keeps only its Transform and
				// GamePlayObject; removing everything else stops the zombie's own behaviour.
				if(cnt.GetType().Name != "Transform" && cnt.GetType().Name != "GamePlayObject")
				{
					Destroy(cnt);
				}
			}
			

	
			zrCpnt = null;
			int i = 0;
			sprite = c.transform.root.GetComponentsInChildren<tk2dSprite>();
				foreach(Transform t in c.transform.root)
				{
					t.tag = "ZombiePices";
					t.rigidbody.useGravity = true;
					
					if(bloodOpecity == 0)
					{
						// Child i uses sprite[i], so the third child (i = 2) gets spriteId 6.
						sprite[i].spriteId = 4+i;
					}
					
					i++;
					
					Destroy(t.GetComponent<CharacterJoint>());
					t.rigidbody.AddForce(5*Vector3.up,ForceMode.Impulse);
					t.gameObject.layer = 14;
				
				}
			sprite = null;
	// ZombieCount only increases here, so the blood splats on the saw are switched on just once,
	// at the first cut.
	if(ZombieCount == 0){
				
				ZombieCount++;
				
			GameObject goBloodDwn = transform.FindChild("sawDownBlood").gameObject;
			GameObject goBloodUp = transform.FindChild("sawUpBlood").gameObject;
			
			goBloodDwn.SetActive(true);
			goBloodUp.SetActive(true);
			
				if(bloodOpecity == 1){
					goBloodDwn.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,0.25f);
					goBloodUp.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,0.25f);
				}
			
				goBloodDwn = null;
				goBloodUp = null;
	}
			
			
			// zombie target
			if(scr_MC_Play.zombiTarget > 0)
			{
				scr_MC_Play.zombiTarget--;
				scr_MC_Play.txtMTarget.text = scr_MC_Play.zombiTarget.ToString();
				scr_MC_Play.txtMTarget.Commit();
			}
    
			// tinh diem
			scr_MC_Play.newScore += 500;
			
			
			if(c.transform.name == "Head"){


				GameObject score =  PoolManager.Spawn("p_AnimScore");
	
				score.transform.position = new Vector3(c.transform.position.x, c.transform.position.y, -7);
				score.SendMessage("scoreAnimationStuff","+1,000");
			
				score = null;
				
				// A head hit adds 500 twice, giving 1,000 to match the popup; any other part adds
				// 500.
				scr_MC_Play.newScore += 500;
			}else{


				
				GameObject score = PoolManager.Spawn("p_AnimScore");
				
				
				score.transform.position = new Vector3(c.transform.position.x, c.transform.position.y, -7);
				score.SendMessage("scoreAnimationStuff","+500");

				score = null;
			}
			
			// For example, a score of 12500 shows as "12,500".
			scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
			scr_MC_Play.txtMScore.Commit();

			// complete level
			if(scr_MC_Play.zombiTarget <= 0 && !levelCompleteStarted)
			{
				// This flag keeps later hits from starting the completion sequence a second time.
				levelCompleteStarted = true;
				yield return new WaitForSeconds(0.3f);
				
				// The target is checked again after the 0.3 second wait before the saw is
				// scheduled for removal.
				if(scr_MC_Play.zombiTarget == 0)
				{
					StartCoroutine(destroyObject());
				}
				
				yield return new WaitForSeconds(1f);
				s_touch_handler.openPopupTime = 0.7f; // WinCondition
				StartCoroutine(scr_MC_Play.levelComplete());
			}
			yield return new WaitForSeconds(1f);
			Destroy(c.transform.parent.gameObject);
		}
	}
    
    void OnDestroy()
    {
       
       sprite = null;
	   zrCpnt=null;
    }
    


}
