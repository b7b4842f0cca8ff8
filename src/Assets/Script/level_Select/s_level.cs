using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Level select screen with two pages of levels, turned by swiping or by the bottom arrows.
/// s_menu_scroll.do_click is a shared lock: taps and the back key are only handled while it is 0.
/// </summary>
public class s_level : MonoBehaviour {

	private GameObject level_container;
	private bool doSwipe = false;
	private Vector2  startPos;
    private Vector2  endPos;
    private Vector3    startPos2, endPos2;
    private float startTime;
    private float endTime;
	private float swipeDirection = 1;
	private GameObject paging_1,paging_2;

    private GameObject arrow_Right;
    private GameObject arrow_Left;
    private tk2dSprite paging1;
    private tk2dSprite paging2;
	
	void Start () {
		// Main Container of Level Select Screen
		level_container = GameObject.Find("level_container");
		// left and right arrow which are page indicator
        arrow_Right = transform.FindChild("btn_next_bottomRight").gameObject;
        arrow_Left = transform.FindChild("btn_next_bottomLeft").gameObject;
		// page indicators
        paging1 = transform.parent.FindChild("paging_1").GetComponent<tk2dSprite>();
        paging2 = transform.parent.FindChild("paging_2").GetComponent<tk2dSprite>();
		// flag to drag the screen for next and previous page
        doSwipe = false;
        // Opens the lock on start so the first tap on this screen is accepted.
        s_menu_scroll.do_click = 0;
	
	}

	void Update () {
        if (Input.touchCount > 0) {
			Touch t = Input.GetTouch (0);

			// if power use is not active
			if(!s_levelPower.levelPower_Active) {
				if (t.phase == TouchPhase.Began) {
					startPos = t.position;
				}
				else if (t.phase == TouchPhase.Moved) {
					endPos = t.position;
					doSwipe = true;
				} else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					Ray ray;
					ray = Camera.main.ScreenPointToRay(t.position);
					RaycastHit hit;
					// A positive value means the finger moved left. For example, start 300 and end
					// 250 gives 50, which is a left swipe showing the second page. Movement of 20
					// pixels or less counts as a tap.
					float value = startPos.x - endPos.x;
					//swipe
					if(doSwipe && Mathf.Abs(value)>20) {
						// swipe_func checks this field, not its parameter, so it must be set
						// first.
						swipeDirection = ((value>0)?-1:1);
						swipe_func(swipeDirection);
					} else {      //Tap
						if(Physics.Raycast(ray, out hit)) {
							// Taps are only handled while no other click holds the lock.
							if (hit.transform.tag == "GUI_Button" && s_menu_scroll.do_click == 0) {
								if (hit.transform.name == "btn_next_bottomRight")	//Right Arrow button
								{
									s_menu_scroll.do_click = 1;
									StartCoroutine(on_next_tap(hit.transform.gameObject, 0));

									// hide the hint on the arrow if it is shown
									if(hit.transform.GetChild(0).gameObject.activeSelf) {
										hit.transform.GetChild(0).gameObject.SetActive(false);
										// Both arrows store the same key, so closing either hint
										// marks the hint as seen.
										PlayerPrefs.SetInt("arrowOnLevelNext",1);
									}
								} else if (hit.transform.name == "btn_next_bottomLeft")	//Left Arrow button
								{
									s_menu_scroll.do_click = 1;
									StartCoroutine(on_next_tap(hit.transform.gameObject, 1));
									
									// hide the hint on the arrow if it is shown
									if(hit.transform.GetChild(0).gameObject.activeSelf) {
										hit.transform.GetChild(0).gameObject.SetActive(false);
										PlayerPrefs.SetInt("arrowOnLevelNext",1);
									}
								} else {
									// for energy single click
									if(hit.transform.name == "btn_energy") {
										// The energy button only takes the lock while energy is at
										// most FullEnergy. Otherwise the lock stays open after the
										// message is sent.
										if(s_mainCamera.energy <= s_mainCamera.FullEnergy) {
											s_menu_scroll.do_click = 1;
										} else {
											s_menu_scroll.do_click = 0;
										}
									} else {
										s_menu_scroll.do_click = 1;
									}
									// Call BTN_Clicked function
									Camera.main.SendMessage("Btn_Clicked", hit.transform.gameObject);
								}
							}	//if
						}	//if raycast
					}
					// Cleared after every release or cancel, so the next gesture is a tap unless
					// it moves.
					doSwipe = false;
				}
			} // end of power use active check
		}


        // Sets the lock before leaving so repeated back presses are ignored.
        if (Input.GetKeyUp(KeyCode.Escape) && s_menu_scroll.do_click == 0 && !s_menu_scroll.pop_up_Flag && s_touch_handler.allow_backPress)
        {
			s_menu_scroll.do_click = 1;
            CallLevelBack();

        }
	}

    void CallLevelBack()
    {
        // LEVEL Select 
        GameObject Screen_GUI = GameObject.Find("menu");

        // Check for episode 2 unlocked or not
        if (s_menu.episod_unlocked)
        {
            //Old Level Select Screen
            GameObject Level_Select = (GameObject)Screen_GUI.transform.FindChild("level_screen").gameObject;
            Level_Select.SetActiveRecursively(false);

            //New Main Screen
            s_menu_scroll.menu_flag = true;
            s_menu.episod_rays = true;
            s_levelPower.levelPower_Active = false;

            GameObject Main_Screen = (GameObject)Screen_GUI.transform.FindChild("main_screen").gameObject;
            Main_Screen.SetActiveRecursively(true);

            s_menu_scroll.do_click = 0;
            s_menu_scroll.pop_up_Flag = false;

            // With the episode unlocked, the main screen's input scripts stay disabled while the
            // episodeUnlocked popup is shown.
            Main_Screen.GetComponent<s_menu>().enabled = false;
            Main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = false;

            Level_Select.transform.FindChild("level_select").GetComponent<s_level>().enabled = false;
            Level_Select.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = false;

            Level_Select = null;
            Main_Screen = null;

            GameObject episodUnklock = (GameObject)Instantiate(Resources.Load("prefab/episodUnlocked"));
            // Set before the OpenPopUps message is sent.
            s_touch_handler.openPopupTime = 0.7f;
            Camera.main.SendMessage("OpenPopUps", episodUnklock);
            episodUnklock = null;
        }
        else
        {
            //Old Level Select Screen
            GameObject Level_Select = (GameObject)Screen_GUI.transform.FindChild("level_screen").gameObject;
            Level_Select.SetActiveRecursively(false);

            //New Main Screen
            s_menu_scroll.menu_flag = true;
            s_menu.episod_rays = true;
            s_levelPower.levelPower_Active = false;
            GameObject Main_Screen = (GameObject)Screen_GUI.transform.FindChild("main_screen").gameObject;
            Main_Screen.SetActiveRecursively(true);

            s_menu_scroll.do_click = 0;
            s_menu_scroll.pop_up_Flag = false;

            Main_Screen.GetComponent<s_menu>().enabled = true;
            Main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;

            Level_Select.transform.FindChild("level_select").GetComponent<s_level>().enabled = false;
            Level_Select.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = false;

            Level_Select = null;
            Main_Screen = null;
        }
    }

	/*** function to On or Off arrow according to page index ***/
    void displayArrow()
    {
        // Only two states are handled. A positive parent x leaves both arrows as they are.
        if (transform.parent.position.x < 0)
        {
            arrow_Right.SetActive(true);
            arrow_Left.SetActive(false);
        }
        else if (transform.parent.position.x == 0)
        {
            arrow_Right.SetActive(false);
            arrow_Left.SetActive(true);
        }
    }

	/*** swipe function to move screen ****/
    void swipe_func(float swipe_Direction) {
		// only if no popup or ad is showing
        if(doSwipe && !s_menu_scroll.pop_up_Flag && s_chartboostEventListener.CB_show == 0) {
			// swipe left
			if(swipeDirection == -1) {
				// Page positions: x = -18 * PixelMultiplier shows the second page and x = 0 the
				// first. The paging sprites and arrows are swapped to match.
				iTween.MoveTo(level_container, iTween.Hash("x",-18f * PixelManager.PixelMultiplier,
				 			 								"time", .5f,
												 			 "easeType", "easeOutBack"));
                paging1.spriteId = paging1.GetSpriteIdByName("paging");
                paging2.spriteId = paging2.GetSpriteIdByName("paging-1");
                arrow_Left.SetActive(true); // left arrow on
                arrow_Right.SetActive(false);   // right arrow off
			}

			// swipe right
			else if(swipeDirection == 1) {
				iTween.MoveTo(level_container, iTween.Hash("x",0,
				 			 								"time", .5f,
												 			 "easeType", "easeOutBack"));
                paging1.spriteId = paging1.GetSpriteIdByName("paging-1");
                paging2.spriteId = paging2.GetSpriteIdByName("paging");
                arrow_Left.SetActive(false);    //left arrow off
                arrow_Right.SetActive(true);    // right arrow on
			}

		}
    }

	/*** on destroy call to CLEAR variables ***/
    void OnDestroy() {
        paging1 = null;
        paging2 = null;
		level_container = null;
    }

	/**** coroutine for arrow button clicked ***/
	IEnumerator on_next_tap(GameObject Btn, int temp) {
		iTween.PunchScale(Btn,iTween.Hash("x",0.8f,
											"y",-0.8f,
											"easeType","linear",
											"time",1));
		// play sound effect for BUTTON
        if (s_SettingScreen.sound_status == 1)
        {
            Camera.main.audio.Play();
        }

        // Lets the punch animation play before the page moves. Popup and ad state is checked again
        // after the wait because either may have opened meanwhile.
        yield return new WaitForSeconds(0.6f);
	
		// only if no popup or ad is showing
		if(!s_menu_scroll.pop_up_Flag && s_chartboostEventListener.CB_show == 0) {
			// for right button clicked
			if(temp == 0) {
				// Stops any tween still running on the container so the new move does not compete
				// with it.
				iTween.Stop(GameObject.Find("level_container"));
                
                iTween.MoveTo(level_container, iTween.Hash("x",-18f * PixelManager.PixelMultiplier,
				 			 				 "time", .3f,
												 			 "easeType", "easeOutBack"));
                paging1.spriteId = paging1.GetSpriteIdByName("paging");
                paging2.spriteId = paging2.GetSpriteIdByName("paging-1");

                arrow_Right.SetActive(false);   // right arrow off
                arrow_Left.SetActive(true); // left arrow on
			} 
			// for left button clicked
			else if(temp == 1) {
				iTween.Stop(GameObject.Find("level_container"));
                
				iTween.MoveTo(level_container, iTween.Hash("x",0,	
				 			 								"time", .3f,
												 			 "easeType", "easeOutBack"));
                paging1.spriteId = paging1.GetSpriteIdByName("paging-1");
                paging2.spriteId = paging2.GetSpriteIdByName("paging");

                arrow_Right.SetActive(true);    // right arrow on
                arrow_Left.SetActive(false);    // left arrow off

			}
		}	//if

        // Releases the lock even when a popup or ad stopped the page move.
        s_menu_scroll.do_click = 0;
	}	//coroutine
}
