/*
 * A second-chance popup shown when a level is failed, which offers either a video rescue or the
 * level-failed screen. Update raycasts the first touch, and buttons tagged GUI_Button go to
 * touch_handler; the Android back key goes to OnNoClick. Every path closes this popup and opens
 * the next by messaging the main camera, after first setting the static s_touch_handler close or
 * open time. The allow_click flag keeps a held finger from acting twice. The chance_given flag
 * lets whichever comes first, video_timer or the external videoResponce call, decide the outcome.
 */
using UnityEngine;
using System.Collections;


public class s_secondChanceVideo : MonoBehaviour {

	public static int ZPUSED = 0;

	//Variable from external class
	public AudioClip	bg_sound = null;
	public AudioClip	tap_sound = null;

	private bool		breakFlag;

	private bool		allow_click;
	/// <summary>
	/// Set by whichever of video_timer and videoResponce runs first, so the later one does nothing.
	/// </summary>
	private bool chance_given=false;
	
	
	IEnumerator Start () {
		allow_click = true;
		breakFlag=true;

		//Play SoundEffects
		if(s_SettingScreen.sound_status == 1){
			audio.PlayOneShot(bg_sound);
		}
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Report for finger touch.
	/// </summary>
	void Update () {
		if(Input.touchCount > 0){
			Touch touch = Input.GetTouch(0);
			// Moved and Stationary repeat every frame while the finger is held, so touch_handler
			// can start many times; only the first passes its allow_click check.
			if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary){
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(touch.position);	// (Vector3)touch.position
				if(Physics.Raycast(ray,out hit)){
					if(hit.transform.tag == "GUI_Button"){
						StartCoroutine(touch_handler(hit.transform.gameObject));
					}
				}
			}
		}
		//Report for Android back Key
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(allow_click && s_touch_handler.allow_backPress) 	StartCoroutine(OnNoClick());
		}
	}
	/// <summary>
	/// Button touch handler.
	/// </summary>
	/// <param name="Btn">Button</param>
	IEnumerator touch_handler(GameObject Btn){
		if(Btn.name == "btn_yes" && allow_click == true){
			// Cleared before the first yield so the coroutines started on later frames fall
			// through both button checks.
			allow_click = false;
			//Play SoundEffects
			if(s_SettingScreen.sound_status == 1){
				audio.PlayOneShot(tap_sound);
			}
			//PunchScale		
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType", "linear", "time", 1f));
			
			yield return new WaitForSeconds(0.5f);
			// Disables this object's AudioSource and then stops it, so neither the background clip
			// nor a tap sound keeps playing under the next popup.
			this.gameObject.transform.audio.enabled = false;
			audio.Stop();
			bool shown = false;

			SocialHandler.FLURRYHALPER("Interstitial_Video_ads","5_Rescue_Reward_Using_Video_Ads","Click_Video_For_Rescue");

			if(!shown){
				//  if not shown or no connection say sorry no videos
				s_VideoError.lastPopUp ="SecondChance";
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",this.gameObject);
				GameObject popup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				popup.AddComponent<s_VideoError>();
				
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",popup);
			}
			else{
				//if shown wait for the result

				StartCoroutine("video_timer");
			}
		}
		if(Btn.name == "btn_no" && allow_click == true){
			allow_click = false;
			//Play SoundEffects
			if(s_SettingScreen.sound_status == 1){
				audio.PlayOneShot(tap_sound);
			}
			
			//PunchScale
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType", "linear", "time", 1f));
			
			yield return new WaitForSeconds(0.5f);
			//Destroy self
			audio.Stop();
			
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",this.gameObject);
			scr_MC_Play.Pause_active = 0;
			
			// Same 0.3 seconds as closePopupTime, so the close finishes before level_failed is
			// created.
			yield return new WaitForSeconds(0.3f);
		
			// Create LevelFailed
			GameObject levelFailed = (GameObject)Instantiate(Resources.Load("prefab/level_failed"));
			
			s_touch_handler.openPopupTime = 0.3f;
		}

	}

	/// <summary>
	/// Started by name so videoResponce can stop it with StopCoroutine(string), which only stops
	/// coroutines started by name. After 3 seconds with no response it claims chance_given and
	/// opens the alert.
	/// </summary>
	IEnumerator video_timer (){
		yield return new WaitForSeconds(3.0f);
		chance_given=true;

		// if no response from video ads show sorry popup
		s_VideoError.lastPopUp ="SecondChance";
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps",this.gameObject);
		GameObject popup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
			popup.AddComponent<s_VideoError>();
		
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps",popup);

	}

	/// <summary>
	/// First caller wins. A response at 2 seconds stops the timer, while one at 4 seconds finds
	/// chance_given already set at 3 seconds and is ignored.
	/// </summary>
	public IEnumerator videoResponce( bool res){
		if(!chance_given){
			// stop the video timer
			StopCoroutine ("video_timer");
			chance_given=true;
			if(res){
				// if ready play video
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",this.gameObject);

				// The rescue leaves one zombie. tk2dTextMesh needs Commit before the new text is
				// drawn.
				scr_CannonMove.TotalZombies = 1;
				tk2dTextMesh counter = 	GameObject.Find("zombieCount").GetComponent<tk2dTextMesh>();
				counter.text = scr_CannonMove.TotalZombies.ToString();
				counter.Commit();
				yield return new WaitForSeconds(0.3f);
				
				// Touch and cannon movement come back only after the 0.3 second close has run.
				scr_CannonMove.allowTouch=1;
				scr_CannonMove.allowCannonMove=1;	
			}
			else{
				//if not ready
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",this.gameObject);
				scr_MC_Play.Pause_active = 0;
				
				yield return new WaitForSeconds(0.3f);
				
				// Create LevelFailed
				GameObject levelFailed = (GameObject)Instantiate(Resources.Load("prefab/level_failed"));

				s_touch_handler.openPopupTime = 0.3f;
			}
		}

	}

	/// <summary>
	/// Back-key path. It halts spawning, clears gameplay objects and picks the episode before
	/// showing level_failed.
	/// </summary>
	IEnumerator OnNoClick(){
		allow_click = false;
		
		this.gameObject.transform.audio.enabled = false;
		
		// Stop spawning zombies 
		scr_MC_Play.zombiTarget = -1;
		//Load Episods
		s_menu.episod_rays =true;
		
		//Remove reward effect
		s_levelPower.levelPower_Active =false;
		
		//Destroy all GameObjects with "GamePlayObject" script
		GC_Collect();
		
		//Define  episod NO on LevelEditor.EditLevel_ID
		s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20f);

		yield return new WaitForSeconds(0.5f);

		//Destroy self

		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps",this.gameObject);
		scr_MC_Play.Pause_active = 0;

		yield return new WaitForSeconds(0.3f);
			
		GameObject levelFailed = (GameObject)Instantiate(Resources.Load("prefab/level_failed"));
		s_touch_handler.openPopupTime = 0.3f;
	}

	/// <summary>
	/// Garbage collection
	/// </summary>
	private void GC_Collect(){
		// Finds every active GamePlayObject component and destroys its whole GameObject; Unity
		// completes the destruction at the end of the frame.
		foreach(GamePlayObject copy_of_obj in (Object.FindObjectsOfType(typeof(GamePlayObject)) as GamePlayObject[])){
			Destroy(copy_of_obj.gameObject);
		}
	}

}
