/*
 * Runs the main episode map screen: it shows per-episode star totals from the level database, the
 * Facebook request badge, the energy countdown and the sign-in button, and it places a rotating
 * rays marker and a bobbing arrow on the current episode. OnEnable wires up the badge, timer and
 * event handler each time the screen appears. Update calls onActive once each time the static flag
 * episod_rays is raised. onActive either moves the map and marker to the active episode, or runs
 * the unlock chain unlockNextLevel, pipe_anim, animate_rays and callLevelScreen, which ends on the
 * level screen. Other classes share state through the static fields and through PlayerPrefs keys
 * such as active_episod and episod_N_status.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Data;
using System.Xml;						// Needed to include XML Classes.
using System.Xml.XPath;					// Needed to include XPath Classes.

/// <summary>
/// OnEnable can run before Start, so code reached from it looks up FB_Mail itself when it is still
/// null instead of relying on Start.
/// </summary>
public class s_menu : MonoBehaviour {
	/// <summary>
	/// 0 hides the goal highlight and 1 shows it and starts its pulse; any other value leaves the
	/// highlight as it was.
	/// </summary>
	public static int newGoal;
	private string txtDisplayTime;
	/// <summary>
	/// When this is true at the time onActive runs, the unlock sequence plays instead of the normal
	/// marker placement; onActive clears it right away.
	/// </summary>
	public static bool episod_unlocked;
	/// <summary>
	/// onActive clears this on entry, so each time it is raised Update runs onActive exactly once.
	/// </summary>
	public static bool episod_rays;
	/// <summary>
	/// Episode the rays marker points at; 0 makes setRaysPos derive it from last_unlocked_level.
	/// </summary>
	public static int episod_no = 0;
	private tk2dTextMesh episod_text;
	private tk2dTextMesh energy_time;
	private tk2dTextMesh energy_text;
	public GameObject pop_up;
	private GameObject rays;
	private GameObject raysParticle;
	private GameObject arrow;
	private tk2dSprite eye;
	public int starsInaRaw = 0;
	
	/// <summary>
	/// Added to every marker x in setRaysPos and subtracted from every scroll target in onActive,
	/// so the whole map layout shifts by one amount.
	/// </summary>
	private float position_change = 7.5f;
	
	GameObject FB_Mail;
	/// <summary>
	/// Only graphRequestEvent sets this, and OnEnable clears it before calling UpdateFB_Msg, so on
	/// enable the badge stays hidden until a request event arrives.
	/// </summary>
	bool isLoadappRequest = false;
	
	/// <summary>
	/// Caches the marker objects before the first Update, which runs onActive because episod_rays
	/// is raised here.
	/// </summary>
	void Start(){
		rays = GameObject.Find("rays").transform.gameObject;
		arrow = transform.FindChild("main_design").FindChild("arrow").gameObject;
		raysParticle = GameObject.Find ("raysParticle").transform.gameObject;
		FB_Mail = transform.FindChild("btn_fbmail").gameObject;
		
		episod_rays = true;
		count_star();
		newGoal = 1;
	}
	
	/// <summary>
	/// Writes an "n/60" star total on each unlocked episode button, where episode i covers level
	/// ids 20i-19 to 20i.
	/// </summary>
	void count_star(){
		
		GameObject go_main_design = transform.FindChild("main_design").gameObject;
		// The episode count is ceil(lastLevel/20); for example lastLevel 150 gives 7.5, rounded up
		// to 8. The int is turned into a float through a string so the division is not integer
		// division.
		for (int i=1; i<=Mathf.CeilToInt(float.Parse(s_mainCamera.lastLevel.ToString())/20); i++) {
			int go_episod_end = 20*i;
			int go_episod_top = go_episod_end-19;
			// Locked episodes (status not 1) keep whatever label they already have.
			if (PlayerPrefs.GetInt("episod_"+i+"_status") == 1) {
				IDbCommand dbcmd = s_mainCamera.dbcon.CreateCommand();
				// For i = 3 this sums totalStar over ids 41 to 60.
				string sqlQuery = "SELECT SUM(totalStar) FROM levelInfo where id <= "+go_episod_end+" AND id >= "+go_episod_top;
				dbcmd.CommandText = sqlQuery;
				IDataReader reader = dbcmd.ExecuteReader();
				while (reader.Read())  {
					episod_text = go_main_design.transform.FindChild("episod_"+i).FindChild("btn_star_"+i).FindChild("text_star_"+i).GetComponent<tk2dTextMesh>();
					// The sum is read as a 16-bit integer and shown against a fixed 60.
					episod_text.text = ""+reader.GetInt16(0).ToString()+"/60";
					episod_text.Commit();
					episod_text = null;
				}
				dbcmd.Dispose();
				dbcmd = null;
				reader.Close();
				reader = null;
			}
			
		}
		go_main_design = null;
	}
	
	//animating eye
	void OnEnable () {
		// The eye is looked up on every enable, and the blink is started by name so OnDisable can
		// stop it by the same name.
		eye = transform.FindChild("main_design").FindChild("bg_box").FindChild("eyeAnim").GetComponent<tk2dSprite>();
		StartCoroutine("eyeAnim");
		
		isLoadappRequest = false;
		UpdateFB_Msg ();
		// When online and logged in, the current request list is copied to s_touch_handler and a
		// new check is sent; its answer comes back through graphRequestEvent, which is subscribed
		// below.
		if(s_mainCamera.isInternetAvailable () && fbModule.userLoggedIn ())
		{
			isLoadappRequest = false;
			s_touch_handler.appRequestsDataOff = fbModule.appRequestsData;
			Camera.mainCamera.GetComponent<fbModule>().checkRequestReceived();
		}
		Camera.main.SendMessage("update_Data");
		StartCoroutine(SetTimer());	
		
		// Subscribes on each enable and unsubscribes in OnDisable, so the handler is attached at
		// most once while the screen is shown.
		fbModule.graphRequestEvent += graphRequestEvent;
		
		// The button is found under this transform but destroyed through the absolute path
		// menu/main_screen.
		if(transform.FindChild("btn_tw") != null)
		{
			Destroy(GameObject.Find ("menu").transform.FindChild("main_screen").FindChild("btn_tw").gameObject);
		}
		
		// The rate button is shown until the DoneReview pref is set to a non-zero value.
		if(transform.FindChild("btn_rateMain") != null && PlayerPrefs.GetInt("DoneReview", 0) == 0)
			transform.FindChild("btn_rateMain").gameObject.SetActive(true);
		
		// GoogleSignIn becomes 1 on the google or samsung store when the user is logged in, and 0
		// on the google store otherwise; on other stores it keeps its saved value.
		if((SocialHandler.AppStore == "google" || SocialHandler.AppStore == "samsung") && GameServices.instance.isUserLoggedIn())
			PlayerPrefs.SetInt("GoogleSignIn",1);
		else if (SocialHandler.AppStore == "google")
			PlayerPrefs.SetInt("GoogleSignIn",0);
		
		// The G+ button is shown only when not signed in and the store is google or samsung; in
		// every other case it is hidden.
		if(PlayerPrefs.GetInt ("GoogleSignIn",0) == 0)
		{
			if(SocialHandler.AppStore == "google" || SocialHandler.AppStore == "samsung")
			{
				if(transform.FindChild("btn_G+") != null)
				{
					transform.FindChild("btn_G+").gameObject.SetActive(true);
				}
			}
			else if(transform.FindChild("btn_G+") != null)
			{
				transform.FindChild("btn_G+").gameObject.SetActive(false);
			}
		}
		else
		{
			if(transform.FindChild("btn_G+") != null)
			{
				transform.FindChild("btn_G+").gameObject.SetActive(false);
			}
		}
		
		if(GameObject.Find("BannerRoot") != null)
		{
			GameObject.Find("BannerRoot").SetActive(false);
		}
	}
	
	void OnDisable () {
		StopCoroutine("eyeAnim");
		fbModule.graphRequestEvent -= graphRequestEvent;
	}
	
	/// <summary>
	/// Fades the eye alpha from 1 to 0 in steps of 0.075 every 0.03 s (14 steps), pauses, fades
	/// back in, then restarts itself by name so the chain loops until StopCoroutine("eyeAnim").
	/// </summary>
	IEnumerator eyeAnim(){
		for(float i=1f;i>=0;i-=0.075f){
			eye.color = new Color(1f,1f,1f,i);
			yield return new WaitForSeconds(0.03f);	
		}
		yield return new WaitForSeconds(0.1f);	// time between blinking 
		for(float i=0f;i<=1f;i+=0.075f){
			eye.color = new Color(1f,1f,1f,i);
			yield return new WaitForSeconds(0.03f);	
		}
		StartCoroutine("eyeAnim");
	}
	
	/// <summary>
	/// Reacts only while main_screen is active and power_screen is not, and only to a successful
	/// "appRequest" result that has at least one request.
	/// </summary>
	void graphRequestEvent(bool isStatus, string msg)
	{
		if( GameObject.Find("menu").transform.FindChild("main_screen").gameObject.activeSelf && 
			!GameObject.Find("menu").transform.FindChild("power_screen").gameObject.activeSelf && 
			isStatus && msg.Equals("appRequest")){
				if(fbModule.appRequestsData.Count > 0){
					FB_Mail.transform.FindChild("txt_back").gameObject.SetActive(true);
					FB_Mail.transform.FindChild("text_social_media").gameObject.SetActive(true);
					FB_Mail.transform.FindChild("text_social_media").GetComponent<tk2dTextMesh>().text = fbModule.appRequestsData.Count.ToString ();
					FB_Mail.transform.FindChild("text_social_media").GetComponent<tk2dTextMesh>().Commit();
					// The stored list is replaced only when the new list is longer.
					if(fbModule.appRequestsData.Count > s_touch_handler.appRequestsDataOff.Count){
						s_touch_handler.appRequestsDataOff = fbModule.appRequestsData;
					}
					isLoadappRequest = true;
				}
			}
	}
	
	/// <summary>
	/// Unlike UpdateFB_Msg, this shows the badge whenever fbModule.appRequestsData is not empty,
	/// without checking the connection, the login or isLoadappRequest.
	/// </summary>
	void UpdateFB_Msg_Power(){
		if(FB_Mail == null){
			FB_Mail = transform.FindChild("btn_fbmail").gameObject;
		}
		FB_Mail.transform.FindChild("txt_back").gameObject.SetActive(false);
		FB_Mail.transform.FindChild("text_social_media").gameObject.SetActive(false);
		
		if(fbModule.appRequestsData.Count > 0){
			FB_Mail.transform.FindChild("txt_back").gameObject.SetActive(true);
			FB_Mail.transform.FindChild("text_social_media").gameObject.SetActive(true);
			FB_Mail.transform.FindChild("text_social_media").GetComponent<tk2dTextMesh>().text = fbModule.appRequestsData.Count.ToString ();
			FB_Mail.transform.FindChild("text_social_media").GetComponent<tk2dTextMesh>().Commit();
		}
	}

	
	/// <summary>
	/// Hides the badge first, so any failed condition leaves it hidden rather than showing a stale
	/// count.
	/// </summary>
	void UpdateFB_Msg(){
		if(FB_Mail == null){
			FB_Mail = transform.FindChild("btn_fbmail").gameObject;
		}
		FB_Mail.transform.FindChild("txt_back").gameObject.SetActive(false);
		FB_Mail.transform.FindChild("text_social_media").gameObject.SetActive(false);
		if(isLoadappRequest && s_mainCamera.isInternetAvailable () && fbModule.userLoggedIn () && fbModule.appRequestsData.Count > 0){
			FB_Mail.transform.FindChild("txt_back").gameObject.SetActive(true);
			FB_Mail.transform.FindChild("text_social_media").gameObject.SetActive(true);
			FB_Mail.transform.FindChild("text_social_media").GetComponent<tk2dTextMesh>().text = fbModule.appRequestsData.Count.ToString ();
			FB_Mail.transform.FindChild("text_social_media").GetComponent<tk2dTextMesh>().Commit();
		}
	}
	
	/// <summary>
	/// Fades the rays marker in at the position chosen for episod_no, then starts it spinning.
	/// </summary>
	IEnumerator animate_rays(){
		
		if(s_mainCamera.isInternetAvailable () && fbModule.userLoggedIn ()){
			transform.FindChild("main_design").SendMessage("FB_Update_Lab");
		}
		
		// Runs after the FB_Update_Lab message so the labs can refresh before the marker appears.
		yield return new WaitForSeconds(0.5f);
		
		foreach (Transform sprite in rays.transform){
			sprite.GetComponent<tk2dSprite>().color = new Color(0,0,0,0);
		}
		
		setRaysPos();
		// The alpha rises 0.03 every 0.01 s, about 34 steps, so the fade-in lasts at least a third
		// of a second.
		for(float i=0f;i<=1f;i+=0.03f){
			foreach (Transform sprite in rays.transform){
				sprite.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,i);
			}
			yield return new WaitForSeconds(0.01f);
		}
		// With iTween RotateBy, z -2 means two full clockwise turns every 6 s, looping linearly.
		iTween.RotateBy(rays,iTween.Hash("x",0,"y",0,"z",-2,"time",6f,"loopType","loop","easeType","linear"));
		Camera.main.SendMessage("update_Data");
	}
	
	/// <summary>
	/// Places the rays, arrow and particle marker for episod_no and starts the arrow bobbing.
	/// </summary>
	private void setRaysPos(){
		
		// For example last_unlocked_level 45 gives ceil(2.25) = 3, which is also stored as
		// active_episod.
		if(episod_no == 0){  // this condition is place when we want to unlock the episod and set the raythere 
			episod_no = Mathf.CeilToInt( float.Parse (PlayerPrefs.GetInt("last_unlocked_level",1).ToString())/20);
			PlayerPrefs.SetInt("active_episod",episod_no);
		}
		
		// Episodes 1 to 8 have fixed spots; odd episodes get the arrow at 180° above the rays and
		// even ones at 270° beside them. Any other value keeps the previous positions.
		if(episod_no == 1){
			rays.transform.localPosition = new Vector3(-5.15f+position_change,0.33f,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,180);
			arrow.transform.localPosition = new Vector3(-5.14f+position_change,2.21f,-1.9f);
		}else if(episod_no == 2){
			rays.transform.localPosition = new Vector3(1.43f+position_change,2.60f,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,270);
			arrow.transform.localPosition = new Vector3(-0.96f+position_change,3.02f,-1.9f);
		}else if(episod_no == 3){
			rays.transform.localPosition = new Vector3(7.48f+position_change,0.12f,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,180);
			arrow.transform.localPosition = new Vector3(7.47f+position_change,1.91f,-1.9f);
		}else if(episod_no == 4){
			rays.transform.localPosition = new Vector3(14.17f+position_change,2.46f,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,270);
			arrow.transform.localPosition = new Vector3(11.29f+position_change,2.6f,-1.9f);
		}else if(episod_no == 5){
			rays.transform.localPosition = new Vector3(20.67f+position_change,1.6f,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,180);
			arrow.transform.localPosition = new Vector3(20.72f+position_change,3.28f,-1.9f);
		}else if(episod_no == 6){
			rays.transform.localPosition = new Vector3(26.97f+position_change,2,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,270);
			arrow.transform.localPosition = new Vector3(23.61f+position_change,1.65f,-1.9f);
		}else if(episod_no == 7){
			rays.transform.localPosition = new Vector3(33.10f+position_change,1.5f,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,180);
			arrow.transform.localPosition = new Vector3(33.15f+position_change,3.4f,-1.9f);
		}else if(episod_no == 8){
			rays.transform.localPosition = new Vector3(39.81f+position_change,2.23f,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,270);
			arrow.transform.localPosition = new Vector3(37.55f+position_change,3.42f,-1.9f);
		}
		rays.SetActive(true);
		arrow.SetActive(true);
		// The particle copies the rays' x and y but uses its own depth.
		raysParticle.transform.localPosition = new Vector3(rays.transform.localPosition.x,rays.transform.localPosition.y,-1.8f);
		// The arrow then bobs 0.4 units up and back every 0.8 s on a ping-pong loop.
		raysParticle.SetActive(true);
		
		// setting arrow aniamation
		iTween.MoveBy(arrow, iTween.Hash("y",0.4f,"time",0.8f,"looptype","pingpong","isLocal",true,"easeType","linear"));
	}
	
	//unlock the first level of the episod
	private void unlockNextLevel(int i){
		// Sets status 1 on the first level of episode i; for example i = 4 gives id 61. It then
		// starts the pipe and lock animation.
		IDbCommand dbcmd = s_mainCamera.dbcon.CreateCommand();
		string sqlQuery = "UPDATE levelInfo SET status = 1 WHERE id = "+((i*20)-19)+"";
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteReader();
		dbcmd.Dispose();
		dbcmd = null;
		//animate pipe
		StartCoroutine(pipe_anim(i));
	}
	
	/// <summary>
	/// Unlock sequence: sound, pipe animation, lock icon pop and shrink, image swap, music, rays
	/// fade-in, then the level screen. do_click stays 1 until callLevelScreen resets it to 0.
	/// </summary>
	IEnumerator pipe_anim(int i){
		s_menu_scroll.do_click = 1;
		if(s_SettingScreen.sound_status == 1){
			audio.Play();	
		}
		yield return new WaitForSeconds(0.1f);
		// The pipe named after the previous episode (i - 1) has its children hidden before
		// PipeAnimation is added to it.
		GameObject pipe = GameObject.Find("pipe_"+(i-1));
		if(pipe != null){
			foreach (Transform pr in pipe.transform){
				pr.gameObject.SetActive(false);
			}
		}
		pipe = null;
		
		GameObject.Find("pipe_"+(i-1)).AddComponent<PipeAnimation>();
		
		// The episode to mark comes from the active_episod pref, not from the parameter i.
		int last_played_episod = PlayerPrefs.GetInt("active_episod");
		// The status is saved here only when menu_flag is false; it is saved again below in every
		// case.
		if (!s_menu_scroll.menu_flag) {
			PlayerPrefs.SetInt("episod_"+last_played_episod+"_status",1);
		}
		
		s_menu_scroll.do_click = 1;
		s_menu_scroll.pop_up_Flag = true;
		yield return new WaitForSeconds(1.5f);
		episod_unlocked = false;
		// change pic of episod btn
		GameObject anim = GameObject.Find("episod_"+last_played_episod);
		GameObject lock_image = anim.transform.FindChild("lock_image").transform.gameObject;
		// The lock scales up to 1.5 in 0.3 s, then shrinks to 0 in 0.6 s; each wait matches its
		// tween time.
		iTween.ScaleTo(lock_image, iTween.Hash("x",1.5,"y",1.5,"time",0.3));
		yield return new WaitForSeconds(0.3f);
		iTween.ScaleTo(lock_image, iTween.Hash("x",0,"y",0,"time",0.6));
		yield return new WaitForSeconds(0.6f);
		StartCoroutine(start_anim2(anim));
			rays.active = false;
			arrow.SetActive(false);
			raysParticle.SetActive(false);
		// Back press is allowed again only after the lock is gone and the marker is hidden.
		PlayerPrefs.SetInt("episod_"+last_played_episod+"_status",1);
		s_touch_handler.allow_backPress = true;
		yield return new WaitForSeconds(0.7f);
		// back music and animate arrow
		if(s_SettingScreen.music_status == 1){
			// The menu background clip is loaded and played only when music is on.
			GameObject goMenu = GameObject.Find("menu");
			goMenu.audio.clip =(AudioClip)Resources.Load("MainScreenBG");
			goMenu.audio.enabled = true;
			goMenu.audio.Play();
			goMenu = null;
		}
		// Waits for the rays fade-in to finish before showing the arrow and leaving for the level
		// screen.
		yield return StartCoroutine(animate_rays());
		arrow.SetActive(true);
		anim = null;
		lock_image = null;
		callLevelScreen();
	}
	
	/// <summary>
	/// Deactivates main_screen, which includes this object, and disables its scripts. It enables
	/// the level scripts before activating level_screen so they are on when it becomes active.
	/// </summary>
	private void callLevelScreen(){
		
			GameObject goMenu = GameObject.Find("menu");
			
			GameObject main_screen = goMenu.transform.FindChild("main_screen").gameObject;
			main_screen.SetActiveRecursively(false);
			main_screen.GetComponent<s_menu>().enabled = false;
			main_screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = false;
			
			s_levelPower.levelPower_Active = false;
			
			s_menu_scroll.do_click = 0;
			GameObject level_screen = goMenu.transform.FindChild("level_screen").gameObject;
			s_level_lock.level_flag = true;
			level_screen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
			level_screen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
			level_screen.SetActiveRecursively(true);
			
			// Saves episod_no so the level screen opens the episode that was just shown.
			PlayerPrefs.SetInt("active_episod",episod_no);
			s_menu_scroll.pop_up_Flag = false;
			
			main_screen = null;
			level_screen = null;
	}
	
	IEnumerator start_anim2(GameObject go){
		// Fades the button to 0.4 over 0.3 s, swaps its texture for the episode image chosen by
		// active_episod, then fades it back to full, ignoring time scale.
		iTween.FadeTo(go,iTween.Hash("a",0.4,"time",0.3,"ignoretimescale",true,"easeType","linear"));
		yield return new WaitForSeconds(0.4f);
		go.renderer.material.mainTexture = (Texture2D)Resources.Load("gameplay_material/Labs/Lab Images/episod-"+PlayerPrefs.GetInt("active_episod")+"-1");
		iTween.FadeTo(go,iTween.Hash("a",1,"time",0.3,"ignoretimescale",true,"easeType","linear"));
	}
	
	// shows the time until the next energy point
	IEnumerator SetTimer()
	{
		// Shows the countdown to the next energy point and the current energy count.
		energy_time = GameObject.Find("menu").transform.FindChild("btn_energy").transform.FindChild("text_energy_time").GetComponent<tk2dTextMesh>();
		energy_text = GameObject.Find("menu").transform.FindChild("btn_energy").transform.FindChild("text_energy").GetComponent<tk2dTextMesh>();
		// If energy is below full when this starts, the loop below never exits, so the code after
		// it runs only when energy was already full at start.
		if(s_mainCamera.energy < s_mainCamera.FullEnergy){
		
			while (true)
			{
				yield return new WaitForSeconds(1);
				// StartTime seconds are shown as mm:ss; for example 125 gives "02:05".
				txtDisplayTime= string.Format("{0:00}:{1:00}", (int)s_mainCamera.StartTime / 60, (int)s_mainCamera.StartTime % 60);
			
				if(s_mainCamera.energy == s_mainCamera.FullEnergy){
					energy_time.text = string.Empty;
					energy_time.Commit();
				}else{
					energy_time.color = new Color(0.152f,0.0784f,0.0196f);
					energy_time.text = "+1 in "+txtDisplayTime;
					energy_time.Commit();
				}
				energy_text.text = s_mainCamera.energy.ToString();
				energy_text.Commit();
			}
		}
		// Clamps energy down to FullEnergy and saves it as TotalEnergy.
		if(s_mainCamera.energy >= s_mainCamera.FullEnergy){
			s_mainCamera.energy = s_mainCamera.FullEnergy;
			PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
			energy_time.text = string.Empty;
			energy_time.Commit();
			energy_text.text = s_mainCamera.energy.ToString();
			energy_text.Commit();
		}
		Camera.main.SendMessage("update_Data");
		energy_text.text = s_mainCamera.energy.ToString();
		energy_text.Commit();
	}
	
	IEnumerator display_pop_up(){
		// Shows the empty-energy popup 1 s later, but only when energy is exactly 0.
		if(s_mainCamera.energy == 0){
			yield return new WaitForSeconds(1f);
			pop_up = PoolManager.Spawn("0_energy_popup");
			pop_up.transform.FindChild("sprite").transform.FindChild("redArrow").gameObject.SetActive (false);
			pop_up.transform.position = new Vector3(-0.57f,0.35f,-1f);
			pop_up.transform.FindChild("taptoconti").localPosition = new Vector3(pop_up.transform.FindChild("taptoconti").localPosition.x,pop_up.transform.FindChild("taptoconti").localPosition.y,-3.1f);
			iTween.ScaleTo(pop_up,iTween.Hash("x",1,"y",1,"easeType","easeOutBounce","time",0.6f));	
			// Recording the popup here keeps onActive from showing it again while the pref stays
			// 1.
			PlayerPrefs.SetInt("0_energy_pop_up",1);
		}
	}
	
	void Update(){
		// Running onActive from Update lets other scripts request a refresh by raising the static
		// flag.
		if(episod_rays){
			onActive();
		}
	}
	
	/// <summary>
	/// Pulses the sprite's alpha from 0.3 up to 1, holds 0.2 s, then lowers it again.
	/// </summary>
	IEnumerator startAnimation(tk2dSprite child_image){
		child_image.color = new Color(1,1,1,0.3f);
		for (float i=0.3f; i<=1f; i+=0.05f) {
			child_image.color = new Color(1,1,1,i);
			yield return new WaitForSeconds(0.03f);
		}
		child_image.color = new Color(1,1,1,1);
		yield return new WaitForSeconds(0.2f);
		for (float i=1f; i>=0.2f; i-=0.05f) {
			child_image.color = new Color(1,1,1,i);
			yield return new WaitForSeconds(0.03f);
			// Once the alpha falls to 0.3 it starts a fresh copy and breaks, so the pulse repeats
			// without end.
			if (i<=0.3) {
				StartCoroutine(startAnimation(child_image));
				break;
			}
		}
		child_image = null;
	}
	
	/// <summary>
	/// Looks for the first locked episode from 3 upward. It sends unlockNewEpisod only when
	/// last_level_reached equals the last level of the episode before it, for example 60 for
	/// episode 4, and only if it was not already sent for that episode.
	/// </summary>
	void callEpisodUnlock(){
		int go_episode = 0;
		// Starts at 3, so episodes 1 and 2 are never chosen here.
		for (int i=3; i<=Mathf.CeilToInt(float.Parse(s_mainCamera.lastLevel.ToString())/20); i++) {
			if(PlayerPrefs.GetInt("episod_"+i+"_status",0) == 0)
			{
				go_episode = i;
				break;
			}
		}
		if(PlayerPrefs.GetInt("episodUnloockedCalled",0) != go_episode && go_episode != 0 && PlayerPrefs.GetInt("last_level_reached",1) == ((go_episode-1)*20) && PlayerPrefs.GetInt("episod_"+go_episode+"_status",0) == 0){
			Camera.main.SendMessage("unlockNewEpisod");
			PlayerPrefs.SetInt("episodUnloockedCalled",go_episode);
		}
	}
	
	/// <summary>
	/// Refreshes the map each time Update sees episod_rays raised: sign-in button, active episode,
	/// energy popup, goal highlight, then either the unlock sequence or the marker fade-in.
	/// </summary>
	void onActive(){
		
		episod_rays = false;
		
		SocialHandler.specialMode = "";
		
		// Unlike OnEnable, this writes GoogleSignIn for every store, so stores other than google
		// and samsung always get 0.
		if((SocialHandler.AppStore == "google" || SocialHandler.AppStore == "samsung") && GameServices.instance.isUserLoggedIn())
			PlayerPrefs.SetInt("GoogleSignIn",1);
		else
			PlayerPrefs.SetInt("GoogleSignIn",0);
		
		if(PlayerPrefs.GetInt ("GoogleSignIn",0) == 0)
		{
			if(SocialHandler.AppStore == "google" || SocialHandler.AppStore == "samsung")
			{
				if(transform.FindChild("btn_G+") != null)
				{
					transform.FindChild("btn_G+").gameObject.SetActive(true);
				}
			}
			else if(transform.FindChild("btn_G+") != null)
			{
				transform.FindChild("btn_G+").gameObject.SetActive(false);
			}
		}
		else
		{
			if(transform.FindChild("btn_G+") != null)
			{
				transform.FindChild("btn_G+").gameObject.SetActive(false);
			}
		}
		
		int active_episod = PlayerPrefs.GetInt("active_episod",1);
		// A stored 0 is replaced by ceil(last_unlocked_level/20) and saved.
		if(active_episod == 0){
			active_episod = Mathf.CeilToInt( float.Parse (PlayerPrefs.GetInt("last_unlocked_level",1).ToString())/20);
			PlayerPrefs.SetInt("active_episod",active_episod);
		}
		s_menu_scroll.do_click = 0;
		
		PlayerPrefs.SetInt("EpisodeInAppDone", 1);
		if(PlayerPrefs.GetInt("EpisodeInAppDone", 0) == 0){
			int go_episode = 0;
			for (int i=3; i<=Mathf.CeilToInt(float.Parse(s_mainCamera.lastLevel.ToString())/20); i++) {
				if(PlayerPrefs.GetInt("episod_"+i+"_status",0) == 0)
				{
					go_episode = i;
					if(episod_no > i){
						episod_no = i-1;
					}
					break;
				}
			}
			if(go_episode != 0 && PlayerPrefs.GetInt("last_level_reached",1) >= ((go_episode-1)*20) && PlayerPrefs.GetInt("episod_"+(go_episode-1)+"_status",0) == 1){
				GameObject episodeObj = GameObject.Find("episod_"+go_episode);
				tk2dSprite spriteLock = episodeObj.transform.FindChild("lock_image").GetComponent<tk2dSprite>();
				spriteLock.spriteId = spriteLock.GetSpriteIdByName("key");
				active_episod = go_episode;
				PlayerPrefs.SetInt("active_episod",go_episode);
			}
		}else{
			callEpisodUnlock();
		}
		
		// energy 
		if(s_mainCamera.energy == 0 && PlayerPrefs.GetInt("0_energy_pop_up",0) == 0){
			// The popup appears only while the 0_energy_pop_up pref is still 0.
			StartCoroutine(display_pop_up());
		}
		// goal light
		GameObject new_goal_image = transform.FindChild("btn_goal").FindChild("new_goal_image").gameObject;
		// The pulse is stopped by name before it is restarted, so showing the highlight again does
		// not start a second pulse from here.
		if(newGoal == 0){
			new_goal_image.SetActive(false);
		}else if(newGoal == 1){
			new_goal_image.SetActive(true);
			StopCoroutine("startAnimation");			
			StartCoroutine("startAnimation",new_goal_image.GetComponent<tk2dSprite>());
		}
		
		// episod unlocked animation
		if(episod_unlocked){
			episod_unlocked = false;
			s_menu_scroll.do_click = 1;
			// off rays first
			rays.SetActive(false);
			arrow.SetActive(false);
			raysParticle.SetActive(false);
			s_touch_handler.allow_backPress = false;
			if(PlayerPrefs.GetInt("episodToUnlock",0) != 0){
				active_episod = PlayerPrefs.GetInt("episodToUnlock",0);
				episod_no = active_episod;
			}else{
				active_episod = episod_no;
			}
			Debug.Log(active_episod);
			// For example episode 3 scrolls to -7.1 - 7.5 = -14.6. Episode 7 and everything above
			// share one target, and 1 or less does not scroll.
			if(active_episod == 2){
					iTween.MoveTo(transform.FindChild("main_design").transform.gameObject, iTween.Hash("x",-0.32f-position_change,"time",0.8f));
			}else if(active_episod == 3){
					iTween.MoveTo(transform.FindChild("main_design").transform.gameObject, iTween.Hash("x",-7.1f-position_change,"time",0.8f));
			}else if(active_episod > 3 && active_episod < 5){
					iTween.MoveTo(transform.FindChild("main_design").transform.gameObject, iTween.Hash("x",-15f-position_change,"time",0.8f));
			}else if(active_episod >= 5 && active_episod < 6){
					iTween.MoveTo(transform.FindChild("main_design").transform.gameObject, iTween.Hash("x",-19.3f-position_change,"time",0.8f));
			}else if(active_episod == 6){
					iTween.MoveTo(transform.FindChild("main_design").transform.gameObject, iTween.Hash("x",-28f-position_change,"time",0.8f));
			}else if(active_episod == 7){
					iTween.MoveTo(transform.FindChild("main_design").transform.gameObject, iTween.Hash("x",-34.5f-position_change,"time",0.8f));
			}else if(active_episod >= 8){
					iTween.MoveTo(transform.FindChild("main_design").transform.gameObject, iTween.Hash("x",-34.5f-position_change,"time",0.8f));
			}
			unlockNextLevel(active_episod);
		}else if(!episod_unlocked){
			// menu_flag snaps the map to x -1.4 and then scrolls with the same table as the unlock
			// branch. The music clip is loaded and enabled but not played here.
			if(s_menu_scroll.menu_flag){
				s_menu_scroll.pop_up_Flag = false;
				if(s_SettingScreen.music_status == 1){
					GameObject goMenu = GameObject.Find("menu");
					goMenu.audio.clip =(AudioClip)Resources.Load("MainScreenBG");
					goMenu.audio.enabled = true;
					goMenu = null;
				}
				s_menu_scroll.do_click = 0;
				transform.FindChild("main_design").transform.position = new Vector3(-1.4f,transform.FindChild("main_design").transform.position.y, 0f);
				if(active_episod == 2){
					iTween.MoveTo(transform.FindChild("main_design").transform.gameObject, iTween.Hash("x",-0.32-position_change,"time",0.8f));
			}else if(active_episod == 3){
					iTween.MoveTo(transform.FindChild("main_design").transform.gameObject, iTween.Hash("x",-7.1f-position_change,"time",0.8f));
			}else if(active_episod > 3 && active_episod < 5){
					iTween.MoveTo(transform.FindChild("main_design").transform.gameObject, iTween.Hash("x",-15f-position_change,"time",0.8f));
			}else if(active_episod >= 5 && active_episod < 6){
					iTween.MoveTo(transform.FindChild("main_design").transform.gameObject, iTween.Hash("x",-19.3f-position_change,"time",0.8f));
			}else if(active_episod == 6){
					iTween.MoveTo(transform.FindChild("main_design").transform.gameObject, iTween.Hash("x",-28f-position_change,"time",0.8f));
			}else if(active_episod == 7){
					iTween.MoveTo(transform.FindChild("main_design").transform.gameObject, iTween.Hash("x",-34.5f-position_change,"time",0.8f));
			}else if(active_episod >= 8){
					iTween.MoveTo(transform.FindChild("main_design").transform.gameObject, iTween.Hash("x",-34.5f-position_change,"time",0.8f));
			}
			}
			rays.SetActive(false);
			raysParticle.SetActive(false);
			arrow.SetActive(false);
			// The marker is hidden first so animate_rays can move it to the new episod_no and fade
			// it back in.
			episod_no = active_episod;
			StartCoroutine(animate_rays());
			
		}
		// Star labels are refreshed on every pass, after any unlock has been started.
		count_star();
	}
	
	/// <summary>
	/// Clears the cached references when the object is destroyed.
	/// </summary>
	void OnDestroy(){
		rays = null;
		energy_time = null;
		energy_text = null;
		txtDisplayTime = null;
	}
}
