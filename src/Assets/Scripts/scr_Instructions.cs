/*
 * Runs a level's instruction panel: a hand pointer and an aim marker show where to shoot, the
 * cannon turns toward that spot, and cannon movement stays off until the player dismisses the
 * panel. Start reads the level number, holds the cannon still and spawns the hand. getDataList
 * then lays out the panel, arrow and text from an Instructions record and starts the
 * level-specific tweens. Update sends a finished touch or Escape to the zombie-pack button check,
 * to a pause popup or to destroyThis, which gives touch and cannon movement back. OnDestroy leaves
 * a detached hand and the aim at the shown spot, and adds a faded guide aim on some levels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class scr_Instructions : MonoBehaviour 
{
	private Ray ray;
	private RaycastHit hit;
	
	/// <summary>
	/// Hand pointer. It is parented to this panel until destroyThis detaches it, and it is nulled
	/// when getDataList removes it.
	/// </summary>
	private GameObject goHand = null;
	private GameObject txtMZombiCount;
    private GameObject txtMTargetCount;
    private GameObject goCircle;
    private GameObject goCircle1;
    private GameObject goAim = null;
    /// <summary>
    /// World position of the hand target, computed once in getDataList; OnDestroy parks the hand
    /// and aim there.
    /// </summary>
    private Vector3 handPos;
	/// <summary>
	/// Gates both touch and Escape handling in Update; Escape clears it and only setBool sets it
	/// back.
	/// </summary>
	private bool allowClick = true;
	private int levelNO;
	
	private scr_CannonMove cannon;
	
	void Start()
	{		
		// int.Parse throws on a non-numeric level ID, which would stop Start before the hand is
		// created.
		levelNO = int.Parse(LevelEditor.EditLevel_ID);
		// Keeps the cannon still while the panel is up; destroyThis sets it back to 1.
		scr_CannonMove.allowCannonMove = 0;
		
		goAim = GameObject.Find("p_aim");
		
		goHand = (GameObject) Instantiate(Resources.Load("LC_Objects/Others/p_zombie_inst_hand"));
		goHand.transform.position = new Vector3(-7, 7, -4);
		// The aim is kept at z -3 while the hand uses -4, the same split the later tweens keep.
		goAim.transform.position = new Vector3(goHand.transform.position.x, goHand.transform.position.y, -3);
		// Parenting makes the hand move with the panel and be destroyed with it, unless
		// destroyThis detaches it first.
		goHand.transform.parent = transform;
		
		
		// A positive ZPUSED turns the panel into a pointer at the zombie-pack button instead of a
		// shooting demo.
		if(scr_CannonMove.ZPUSED > 0)
		{
			s_pause.InstructionsOnScreen = 1;
			transform.position = new Vector3(transform.position.x,transform.position.y, -3);
			
			GameObject btnZombieZPack = GameObject.Find("btnzombiePack");
			// The button goes to z -4.5, between the panel at -3 and the hand at -4.7.
			btnZombieZPack.transform.localPosition = new Vector3(btnZombieZPack.transform.localPosition.x,
			                                                    btnZombieZPack.transform.localPosition.y,-4.5f);
			
			btnZombieZPack.GetComponent<tk2dSprite>().spriteId = 
				btnZombieZPack.GetComponent<tk2dSprite>().GetSpriteIdByName("zombie-pack-button-disable");
			
			goHand.transform.localPosition = new Vector3(3f,15f,-4.7f);
			// The added source plays a click in doZPStuff when sound is on.
			goHand.AddComponent<AudioSource>();
			goHand.audio.clip = (AudioClip)Resources.Load("MainButton");
	
			transform.FindChild("taptoconti").position = transform.FindChild("taptoconti").position+(new Vector3(0,0,-2));
			Destroy(transform.FindChild("taptoconti").gameObject);
			
		}else
		{
			// destroyThis only acts while Pause_active is -1; in the zombie-pack case doZPStuff
			// sets it later.
			scr_MC_Play.Pause_active = -1;
		}
		
	}
	
	/// <summary>
	/// Lays out the panel from one Instructions record, then animates the demo across two short
	/// waits. _Position becomes the panel's world position, and the other positions in the record
	/// are local to the panel.
	/// </summary>
	IEnumerator getDataList(Instructions instructions)
	{
		cannon = FindObjectOfType(typeof(scr_CannonMove)) as scr_CannonMove;
		transform.position = instructions._Position;
		tk2dTextMesh txtDiscription = GetComponentInChildren<tk2dTextMesh>();
		GameObject goArrow = transform.GetChild(0).FindChild("redArrow").gameObject;
		
		goArrow.transform.localPosition = instructions._arrowPosition;
		goArrow.transform.localEulerAngles =  new Vector3 (0, 0, instructions._arrowRotation);
		handPos = transform.TransformPoint(instructions._handPosition);
		

        // The arrow bobs 0.5 units down and back, one second each way, in a loop.
        iTween.MoveBy(goArrow, iTween.Hash("y", -0.5, "loopType", "pingpong", "easeType", "linear", "time", 1));
        // Turns literal backslash-n pairs in the stored text into real line breaks; Commit pushes
        // the change to the mesh.
        txtDiscription.text = instructions._objectDis.Replace("\\n", "\n");
        txtDiscription.Commit();

		yield return new WaitForSeconds(0.15f);
		
		// A local hand y above 15 means the record has no hand demo, so the hand is removed and
		// the hand-guarded steps below are skipped.
		if(instructions._handPosition.y > 15f )
		{
			Destroy(goHand);
			goHand = null;
		}
		
		if(goHand != null)
		{
			// Both markers start hidden on the cannon and are shown only after their tweens are
			// queued.
			goHand.transform.position = cannon.transform.position;
			goHand.renderer.enabled = false;
				
			goAim.transform.position = cannon.transform.position;
			goAim.renderer.enabled = false;
			goAim.GetComponent<tk2dSprite>().spriteId = goAim.GetComponent<tk2dSprite>().GetSpriteIdByName("target");
		}

		
		// World-space target for the aim; the hand tweens in local space to the same point one
		// unit lower.
		Vector3 Temp = transform.TransformPoint(instructions._handPosition);
			
		// Levels 2, 9 and 12 without a zombie pack get a fixed cannon angle and a looping 3 s
		// pingpong demo. Every other case does a one-shot 2 s move and aims the cannon at a
		// computed angle.
		if(levelNO == 2 || levelNO == 9 || levelNO == 12)
		{
			if(scr_CannonMove.ZPUSED <= 0 )
			{
				if(levelNO == 2)
				{
					// Each level offsets the hand and aim from the cannon so the loop starts
					// beside it; the cannon rotation starts after 1 s, the same delay as the loop.
					if(goHand != null)
					goHand.transform.position =  new Vector3(goHand.transform.position.x + 1.5f,
					                                         goHand.transform.position.y + 0.5f,
					                                         -4);
					goAim.transform.position =  new Vector3(goAim.transform.position.x + 1.5f,
					                                         goAim.transform.position.y + 1.5f,
					                                         -3);
					iTween.RotateTo(cannon.gameObject , iTween.Hash("z",35,"time",1,"delay",1));
					
				}else if(levelNO == 9)
				{
					if(goHand != null)
					goHand.transform.position =  new Vector3(goHand.transform.position.x - 3f,
					                                         goHand.transform.position.y ,
					                                         -4);
					
					goAim.transform.position =  new Vector3(goAim.transform.position.x - 3f,
					                                         goAim.transform.position.y + 1.0f,
					                                         -3);
					
					
					iTween.RotateTo(cannon.gameObject , iTween.Hash("z",140,"time",1,"delay",1));
				}else if(levelNO == 12)
				{
					if(goHand != null)
					goHand.transform.position =  new Vector3(goHand.transform.position.x + 1.0f,
					                                         goHand.transform.position.y + 1.5f,
					                                         -4);
					goAim.transform.position =  new Vector3(goAim.transform.position.x + 1.0f,
					                                         goAim.transform.position.y + 2.5f,
					                                         -3);
					iTween.RotateTo(cannon.gameObject , iTween.Hash("z",60,"time",1,"delay",1));
				}
				
				
				if(goHand != null)
				{
					// The hand moves 3 s each way between its offset start and the target, looping
					// until destroyThis stops it.
					iTween.MoveTo(goHand, iTween.Hash("x",instructions._handPosition.x,
								                "y",instructions._handPosition.y-1,
								                "z",instructions._handPosition.z,
								                "time", 3 , "islocal",true ,"loopType", "pingpong","easeType", "linear" , "delay" , 1));
					
					iTween.MoveTo(goAim, iTween.Hash("x",Temp.x,
													"y",Temp.y,
													"z",-3,
													"time",3 , "loopType", "pingpong","easeType", "linear" , "delay" , 1));
				}
	
			}else
			{
				if(goHand != null)
				{
					iTween.MoveTo(goHand, iTween.Hash("x",instructions._handPosition.x,
				                                "y",instructions._handPosition.y-1,
				                                "z",instructions._handPosition.z,
				                                "time", 2 , "islocal",true));
					
					iTween.MoveTo(goAim, iTween.Hash("x",Temp.x,
												"y",Temp.y,
												"z",-3,
												"time",2 ));
					
					// atan2 of cannon minus point gives the direction from the point to the
					// cannon, and subtracting 180 turns it to face from the cannon toward the
					// point 3 units above the aim. Example: cannon (0,0) and Temp (4,-3) give the
					// point (4,0), atan2(0,-4)=180, so the angle is 0, along +x.
					float angle = Mathf.Atan2( cannon.transform.position.y - (Temp.y+3),cannon.transform.position.x - (Temp.x)) * 180 / Mathf.PI - 180;
					iTween.RotateTo(cannon.gameObject , iTween.Hash("z",angle,"time",1,"delay",0.5f));
				}
			}
		}else
		{
			if(goHand != null)
			{
				iTween.MoveTo(goHand, iTween.Hash("x",instructions._handPosition.x,
			                                "y",instructions._handPosition.y-1,
			                                "z",instructions._handPosition.z,
			                                "time", 2 , "islocal",true));
				
				iTween.MoveTo(goAim, iTween.Hash("x",Temp.x,
											"y",Temp.y,
											"z",-3,
											"time",2 ));
							
				// Same cannon angle as in the zombie-pack branch above.
				float angle = Mathf.Atan2( cannon.transform.position.y - (Temp.y+3),cannon.transform.position.x - (Temp.x)) * 180 / Mathf.PI - 180;
				iTween.RotateTo(cannon.gameObject , iTween.Hash("z",angle,"time",1,"delay",0.5f));
			}
			
		}
		
		yield return new WaitForSeconds(0.05f);
		
		
		if(goHand != null)
			goHand.renderer.enabled = true;
		
		// The aim is shown only when a hand exists, matching the hidden state set earlier.
		if(goHand != null)
			goAim.renderer.enabled = true;
		
		
		txtDiscription = null;
		goArrow = null;

        // Level 4 adds the highlight on the count labels once the demo is set up.
        if (levelNO == 4)
        {
            level4StartAnimation();
        }
	}

    /// <summary>
    /// To highlight level 4 weapons
    /// </summary>
    void level4StartAnimation()
    {
        // Expects "zombieCount" and "Targets" in the scene, and a "Circle" child under the first.
        txtMZombiCount = GameObject.Find("zombieCount");
        txtMTargetCount = GameObject.Find("Targets");
        
        goCircle = txtMZombiCount.transform.FindChild("Circle").gameObject;
        goCircle.SetActive(true);

        // The clone is reparented under Targets so both labels get a spinning ring;
        // level4StopAnimation destroys it.
        goCircle1 = (GameObject) Instantiate(goCircle);
        goCircle1.transform.parent = txtMTargetCount.transform;
        goCircle1.transform.localPosition = new Vector3(0,0.5f,0.4f);

        // iTween RotateBy counts in full turns, so -1 over 1 s is one full turn per second,
        // looped.
        iTween.RotateBy(goCircle, iTween.Hash("z", -(1), "easeType", "linear", "time", 1, "loopType", "loop"));
        iTween.RotateBy(goCircle1, iTween.Hash("z", -(1), "easeType", "linear", "time", 1, "loopType", "loop"));

        // Both labels scale to 1.3 over 0.3 s; level4StopAnimation resets them to scale 1.
        iTween.ScaleTo(txtMZombiCount.gameObject, iTween.Hash("x", 1.3f, "y", 1.3f, "time", 0.3f, "looptype", "pingpong","easeType", "linear"));
        iTween.ScaleTo(txtMTargetCount.gameObject, iTween.Hash("x", 1.3f, "y", 1.3f, "time", 0.3f, "looptype", "pingpong", "easeType", "linear"));
		
		// The weapons blink until touch is enabled again.
		StartCoroutine("blinkWeapons");
    }

    /// <summary>
    /// To stop highlight level 4 weapons
    /// </summary>
    void level4StopAnimation()
    {
        // A UnityException in this teardown is logged with its stack trace, and the steps after it
        // are skipped.
        try
        {
            goCircle.SetActive(false);
            Destroy(goCircle1.gameObject);
            iTween.Stop(goCircle);
            iTween.Stop(txtMZombiCount.gameObject);
            iTween.Stop(txtMTargetCount.gameObject);
            txtMZombiCount.transform.localScale = Vector3.one;
            txtMTargetCount.transform.localScale = Vector3.one;
            txtMZombiCount = txtMTargetCount = goCircle = goCircle1 = null;
        }
        catch (UnityException ue)
        {
            Debug.LogError("Error : " + ue.StackTrace);
        }
    }
	
	IEnumerator blinkWeapons()
	{
		// Gathers every tk2dSprite under the root of each object holding scr_KillingWeapons, then
		// starts one decreaseAlpha per sprite.
		scr_KillingWeapons[] scrWeapons = FindObjectsOfType(typeof(scr_KillingWeapons)) as scr_KillingWeapons[];
		
		List<tk2dSprite[]> allWeaponsSprite = new List<tk2dSprite[]>();
		
		foreach(scr_KillingWeapons killingWeapons in scrWeapons)
		{
						allWeaponsSprite.Add
							(
								killingWeapons.transform.root.GetComponentsInChildren<tk2dSprite>()				
							);
		}
		for(int i=0 ; i < allWeaponsSprite.Count ; i++ )
		{
			foreach(tk2dSprite sprite in allWeaponsSprite[i])
			{
				StartCoroutine(decreaseAlpha(sprite));
			}
		}
		// The blink coroutines run on their own; after this wait only the local lists are dropped.
		yield return new WaitForSeconds(1.3f);
		
		allWeaponsSprite.Clear();
		
		allWeaponsSprite = null;
		scrWeapons = null;
	}
	
	/// <summary>
	/// Flashes one sprite red while allowTouch is 0: green and blue step from 1 toward 0 and back
	/// in 0.2 steps every 0.03 s, about 0.36 s per cycle. The condition is checked only between
	/// cycles, so a running cycle finishes and the sprite ends white. The null checks keep the loop
	/// going if the sprite is destroyed.
	/// </summary>
	IEnumerator decreaseAlpha(tk2dSprite sprite)
	{
		while(scr_CannonMove.allowTouch == 0)
		{
			float ic = 1f;
			while(ic >= 0)
			{
				if(sprite != null)
				{
					sprite.color = new Color(1f,ic,ic,1);
				}
				yield return new WaitForSeconds(0.03f);
				ic -= 0.2f;
			}
			
			float dc = 0f;
			while(dc <= 1f)
			{
				if(sprite != null)
				{
					sprite.color = new Color(1f,dc,dc,1);
				}
				yield return new WaitForSeconds(0.03f);
				dc += 0.2f;
			}
			if(sprite != null)
			{
				sprite.color = new Color(1f,1f,1f,1);
			}
		}
		
	}
	/// <summary>
	/// Re-enables the input that Escape turned off.
	/// </summary>
	void setBool ()
	{
		allowClick = true;
	}
	
	void setBoolFalse()
	{
		allowClick = false;
	}

    void Update()
	{
	
		// Only the first touch is read, and only when it ends or is cancelled.
		if(Input.touchCount>0 && allowClick == true)
		{
			
			Touch touch = Input.GetTouch(0); 
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				// With more than one zombie pack, taps go to the pack button. Otherwise the tap
				// tries to dismiss, which works only if Pause_active is -1.
				if(scr_CannonMove.ZPUSED > 1)
				{
					ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					doZPStuff();
				}else
				{
					StartCoroutine(destroyThis());
				}
			}
		}
		
		// Escape clears allowClick before branching, so a second Escape is ignored until setBool
		// runs.
		if(Input.GetKeyUp(KeyCode.Escape) && allowClick == true)
		{
			allowClick = false;
			// With packs, Escape opens the pause popup instead; Pause_active 1 keeps destroyThis
			// from acting until it is set to -1 again.
			if(scr_CannonMove.ZPUSED > 1)
			{
								
				allowClick = false;
				
				scr_MC_Play.Pause_active = 1;
				
                scr_CannonMove.allowTouch = 0;
                s_pause.InstructionsOnScreen = 1;

                GameObject goPausePopUp = (GameObject)Instantiate(Resources.Load("prefab/pause") as GameObject);
                
                if (s_SettingScreen.sound_status == 1)
                    goPausePopUp.audio.Play();

                s_touch_handler.openPopupTime = 0.7f;
                Camera.main.SendMessage("OpenPopUps", goPausePopUp);

                // Saves the kill total when the pause popup opens.
                PlayerPrefs.SetInt("TotalKilledZombie", scr_CannonMove.TOTALKILLEDZOMBIE);
                goPausePopUp = null;
			}else
			{
				StartCoroutine(destroyThis());
			}
		}
        

		
	}
	
	void doZPStuff ()
	{
		
		// Acts only when the ray hits the object named btnzombiePack; a miss leaves the panel up.
		if (Physics.Raycast(ray, out hit) && hit.transform.name == "btnzombiePack")
		{	
			iTween.PunchScale(hit.transform.gameObject ,  iTween.Hash("x",0.5f,"y",0.5f,"easeType","linear","time",1.0f));
			if(goHand != null)
				if(s_SettingScreen.sound_status == 1)
					goHand.audio.Play();
			
			// ZPUSED is reloaded from the saved ZombiePack count.
			scr_CannonMove.ZPUSED = PlayerPrefs.GetInt("ZombiePack");
			
			hit.transform.GetComponent<tk2dSprite>().spriteId = 
				hit.transform.GetComponent<tk2dSprite>().GetSpriteIdByName("zombie-pack-button-active");
			
			// Hides the dim backdrop and pulls the button back to z -1 as the panel goes away.
			GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(false);
			
			hit.transform.localPosition = new Vector3(hit.transform.localPosition.x,
			                                                     hit.transform.localPosition.y,-1);
			
			
			
			// Setting -1 is what lets destroyThis go ahead.
			scr_MC_Play.Pause_active = -1;
			s_pause.InstructionsOnScreen = 0;
			
			StartCoroutine(destroyThis());
		}
		
	}
	
	/// <summary>
	/// destroys this
	/// </summary>
	/// <returns>time delay</returns>
	
	IEnumerator destroyThis()
	{	
	
		// Does nothing unless Pause_active is -1; otherwise, after 0.25 s, it hands control back
		// to gameplay and destroys the panel.
		if(scr_MC_Play.Pause_active == -1)
		{
			yield return new WaitForSeconds(0.25f);
		
			if(goHand != null)
			{
				// Without a zombie pack the hand is kept. Its loop is stopped, and it is detached
				// so the Destroy below does not take it with the panel.
				if(scr_CannonMove.ZPUSED <= 0 )
				{
					try
					{
						iTween.Stop(goHand);
						iTween.Stop(goAim);
						goHand.transform.parent = null;
						
						goHand.AddComponent<scr_ZombieHand>();
                        goHand.AddComponent<GamePlayObject>();
					}catch(UnityException ue)
					{
						Debug.LogError("Error : " + ue.StackTrace);
					}
					
				}
			}
			// Gives back the touch and cannon movement held since Start; allowTouch 1 also ends
			// the decreaseAlpha loops.
			scr_CannonMove.allowTouch = 1;
			scr_CannonMove.allowCannonMove = 1;
			scr_MC_Play.Pause_active = 0;

            if (levelNO == 4)
            {
                // Level 4 keeps the highlight 0.4 s past dismissal before tearing it down.
                yield return new WaitForSeconds(0.4f);
                level4StopAnimation();
            }
            else if (levelNO == 35)
            {
                try
                {
                    // Level 35 wakes the rigidbody of the object named "p_Rotating_Wheel(Clone)".
                    GameObject.Find("p_Rotating_Wheel(Clone)").rigidbody.WakeUp();
                }
                catch (UnityException ue)
                {
                    Debug.LogError("Error : " + ue.StackTrace);
                }
            }
            Destroy(gameObject);
		}
    }

    void OnDestroy()
    {
        if (goHand != null)
        {
            // The remaining hand and aim are parked at the shown target, with the hand one unit
            // lower as in the tween.
            goHand.transform.position = new Vector3(handPos.x, handPos.y-1,handPos.z);
            goAim.transform.position = new Vector3(handPos.x, handPos.y, goAim.transform.position.z);
            goAim.renderer.enabled = true;

            // On these levels a copy of the aim at half alpha stays behind, named GuideAim.
            int[] specialAimLevels  = {6,9,12,28,35,51,61};

            if(System.Array.Exists<int>(specialAimLevels,element => element == levelNO))
            {
                GameObject goGuideAim = (GameObject)Instantiate(goAim);
                goGuideAim.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
                goGuideAim.transform.position = goAim.transform.position;
                goGuideAim.name = "GuideAim";
                goGuideAim.AddComponent<GamePlayObject>();
                if (levelNO == 9)
                {
                    try
                    {
                        // Level 9 also attaches the p_Guide-9 prefab under the guide aim at a
                        // fixed local offset.
                        GameObject nextObstcleInst = (GameObject)Instantiate(Resources.Load("LC_Objects/Others/p_Guide-9"));
                        nextObstcleInst.transform.parent = goGuideAim.transform;
                        nextObstcleInst.transform.localPosition = new Vector3(-2.9f, -2.2f, -1);
                        nextObstcleInst = null;
                    }
                    catch (UnityException ue)
                    {
                        Debug.LogError("Error : " + ue.StackTrace);
                    }
                }
                goGuideAim = null;
            }
        }
        goHand = goAim = null;
        // Stops the cannon's tweens so a pending rotation does not carry on after the panel is
        // gone.
        if (cannon.gameObject != null)
        {
            iTween.Stop(cannon.gameObject);
        }
        cannon = null;
    }
}
