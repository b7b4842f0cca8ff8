/*
 * Runs the power-boost screen shown before a level starts, the hub that links the shop, energy,
 * help and social screens. Once onstartUp sets level_power_flag, Update starts get_data, which
 * loads the level's powers into the static mlist_power and then calls power_init to put the
 * buttons into their slots. Touches are raycast in Update and passed to touch_handler, which
 * toggles powers and keeps the unpaid cost in the static totalCoins and totalGems. On play,
 * startGamePlay charges those totals, sets the scr_CannonMove power values, spends energy and
 * starts the level. OnClose, the home button and unlockEpisod leave the screen, and resetAllValue
 * returns the power buttons to this object.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text.RegularExpressions;

//summary : this script handles all the magic within the power screen. it's basically the hub that
//connects all the other screens and initializes all the power booster stuff.

public class s_levelPower : MonoBehaviour {
	// summary: required references for db access.
	private IDbCommand dbcmd;
	/// <summary>
	/// Shared by get_data and updateRetryCount, which create, use and null them within one call, so
	/// neither keeps an open reader between calls.
	/// </summary>
	private IDataReader reader;
	
	// summary: unused references.
	private tk2dTextMesh energy_text;
	/// <summary>
	/// SetTimer and showData each declare a local named energy_value that hides this field, so
	/// those methods never write to it.
	/// </summary>
	private tk2dTextMesh energy_value;
	
	// summary: checks the current level among other things.
	private int current_level;

	//Check Flags.
	
	public static bool levelPower_Active;
	/// <summary>
	/// Update checks this each frame and clears it before starting get_data, so the level data
	/// loads only once each time the screen opens.
	/// </summary>
	public static bool level_power_flag = false; // if power flag is true then carry out the process.
	
	//ScreenContainers
	private GameObject popup; //power popups.
	/// <summary>
	/// The FB_Black overlay found under otherScreen. A non-null value means a dimmed tutorial state
	/// is showing; startGamePlay and OnClose put back the z values it changed and then null it.
	/// </summary>
	private GameObject powerBlackImage; //black background that pops up sometimes.

	/// <summary>
	/// Played with PlayOneShot when a power is toggled. allowSound and soundcheck limit it to one
	/// play every half second.
	/// </summary>
	public AudioClip power_Select;
	
	// summary: required variables to select temp game objects.
	private GameObject go_hitObject;
	/// <summary>
	/// The spinner created by FB_UpdateDetail. Any method that finds it still alive stops that
	/// coroutine by name and destroys it.
	/// </summary>
	private GameObject FBLoading;
	/// <summary>
	/// Root of the ranking panel inside fb_slidescreen. A null value is what makes power_init call
	/// setFBScreen to build it again.
	/// </summary>
	private GameObject FB_FR_Ranking;
	private GameObject FB_Mail; //facebook mail button that shows the number of pending app requests.
	
	//Total Coins and Gems
	public static float totalCoins = 0;
	/// <summary>
	/// Pending, not yet charged, cost of the selected powers, paired with totalCoins above. The bar
	/// shows s_mainCamera balance minus these, onstartUp zeroes them and startGamePlay subtracts
	/// them from the real balances.
	/// </summary>
	public static float totalGems = 0;
	// summary: required variables to change sprites at runtime.
	private tk2dSprite tempSprite;
	/// <summary>
	/// Scratch references set by ChangeSpriteId and setVisible: the tapped plus button's sprite and
	/// the background sprite at sibling index 1.
	/// </summary>
	private tk2dSprite tempSpritePowerBg;
	
	
	// summary: reset these variables to "false" for every power up per level.
	private bool magnetPower;
	/// <summary>
	/// With magnetPower above and the flags below, records which powers are selected.
	/// ChangeSpriteId sets them by power_id (1 trajectory, 2 magnet, 3 ttb, 4 ghost, 5 ttr, 6
	/// sticky) and startGamePlay reads them.
	/// </summary>
	private bool stickyPower;
	private bool trajectoryPower;
	private bool ghostPower;
	private bool ttbPower;
	private bool ttrPower;
	/// <summary>
	/// Input gate. Each touch_handler branch clears it while it runs, and Update only passes
	/// GUI_Button taps on while it is true.
	/// </summary>
	private bool allow_click;
	/// <summary>
	/// Set once play, home or close starts, so every touch_handler branch and the Escape key are
	/// ignored until power_init clears it on the next visit.
	/// </summary>
	private bool play_clicked;
	/// <summary>
	/// Only set by showPopUp's level 9 branch. While it is true, a tap on FB_Black in Update closes
	/// that popup.
	/// </summary>
	private bool energyPopUp; // summary:power screen is triggered once but contains several events within it, so it needs to receive input on when to close it.
	//Helper
	public static bool changeSpriteAfterPurchase = false; //summary: if the user goes to the shop screen to buy something, then this flag change the sprite of the power he/she tried to buy.
	/// <summary>
	/// Id of the power given free on a tutorial level; showPopUp sets 1 on level 8, 2 on 14, 4 on
	/// 32 and 5 on 40. Zero means no free power, and resetAllValue puts it back to zero.
	/// </summary>
	private int introducePowerId;
	/// <summary>
	/// Slot number N of the "power_N" object holding the free power, which power_init pulls forward
	/// to z -2 above the overlay. Zero means none; startGamePlay and OnClose use it to put the slot
	/// back to z 0.
	/// </summary>
	private int powerContainer;
		
	/// <summary>
	/// Indexed by power_id - 1, so ids 1 to 5 map to the five entries. power_init gives ids 6 and 7
	/// no button.
	/// </summary>
	public GameObject[] power = new GameObject[5];
	
	// summary: used for determining current level during gameplay preparation.
	private int MeLevelNumber = 1;
	
	//Sound
	private bool allowSound = true;
	
	// summary: transforms for all the main screens. It will work if they are given in the right order
	// in the hierarchy.
	private Transform menu;
	/// <summary>
	/// With menu and the fields below, cached by Start and found again when null in
	/// checkForPowerUnlock and OnEnable, which can run before Start has cached them.
	/// </summary>
	private Transform fb_slidescreen;
	private Transform buttons;
	private Transform main_container;
	
	// summary: total coins and total gems and powers are initially reset to zero.
	private int totalPurchasedCoins = 0;
	private int totalPurchasedGems = 0;
	
	/// <summary>
	/// Static, so other scripts can read the current level's powers. get_data rebuilds it ordered
	/// by powerId, which puts ids 6 and 7 last, so slot "power_N" always holds the entry at index N
	/// - 1.
	/// </summary>
	public static List<Power> mlist_power = null;
	
	// Use this for initialization
	void Start () {
		// menu is searched for in the whole scene by name; the other three are direct children of
		// this screen.
		menu = GameObject.Find("menu").transform;
		main_container = transform.FindChild("mainContainer");
		fb_slidescreen = transform.FindChild("facebook_panel");
		buttons = transform.FindChild("buttons");
		
		// Scales only the x position by PixelManager.PixelMultiplier so buttons spread with screen
		// width. For example x 2.0 with a multiplier of 1.2 becomes 2.4. Start runs once, so the
		// scaling is never applied twice.
		for(int j=0; j<=buttons.childCount-1; j++)
		{
			buttons.GetChild(j).localPosition = new Vector3(buttons.GetChild(j).localPosition.x * PixelManager.PixelMultiplier, 
															buttons.GetChild(j).localPosition.y,
															buttons.GetChild(j).localPosition.z);
		}
		
		// The Google Plus / goals button sits outside the buttons container, so it gets the same x
		// scaling on its own.
		Transform facebookButton = transform.FindChild("btn_goal_power");
		facebookButton.localPosition = new Vector3(facebookButton.localPosition.x * PixelManager.PixelMultiplier, 
													facebookButton.localPosition.y,
													facebookButton.localPosition.z);
		facebookButton = null;
	}
	
	/// <summary>
	/// Prepares the screen when it is shown. It finds the transforms again, hides the in-game HUD
	/// during gameplay, clears a stale Facebook spinner, restores the panel from the fb_opend pref
	/// and sets the Google Plus sprite. In normal mode it can then open an unlock popup instead of
	/// the screen; otherwise it calls onstartUp.
	/// </summary>
	void checkForPowerUnlock()
	{
		if (menu == null){ // if in this screen, the menu container objects are not found in the hierarchy.
			menu = GameObject.Find("menu").transform;
		}
		
		if ( main_container == null ){
			main_container 	= transform.FindChild("mainContainer");
		}
		
		if(fb_slidescreen == null){ // if this script is enabled, fb_slidescreen, buttons and promotion should exists.
			fb_slidescreen 	= transform.FindChild("facebook_panel");
		}
		
		if(buttons == null){
			buttons 		= transform.FindChild("buttons");
		}

		// Hidden while the screen opens; resetAllValue and ChangeSpriteId show it again and start
		// its ping-pong tween.
		main_container.FindChild("arrowOnPlay").gameObject.SetActive(false);	
		
		// Game mode 1 means the screen was opened from inside a level, so the level's pause,
		// powers and label controls are hidden while it is up.
		if(scr_MC_Play.game_mode == 1)
		{
			GameObject gameplay_top = GameObject.Find("main").transform.FindChild("gameplay_top").gameObject;
			gameplay_top.transform.FindChild("pause").gameObject.SetActive(false);
			gameplay_top.transform.FindChild("BtnPowers").gameObject.SetActive(false);
			gameplay_top.transform.FindChild("p_Lables").gameObject.SetActive(false);
			gameplay_top = null;
		}
		
		// Cleared here so a slot raised during an earlier visit is not treated as the free-power
		// slot this time.
		powerContainer = 0;
		
		if(FB_FR_Ranking == null && FBLoading != null){ // if the facebook ranking is destroyed and the loading component still exists, destroy it.
			StopCoroutine("FB_UpdateDetail");
			Destroy(FBLoading);
			FBLoading = null;
		}
		
		// A child still named FBLoading can outlive the field reference, so it is searched for by
		// name and removed too.
		if(FBLoading == null && fb_slidescreen.FindChild("FBLoading") != null){
			Destroy(fb_slidescreen.transform.FindChild("FBLoading").GetComponent<Transform>().gameObject);
		}
		
		if(PlayerPrefs.GetInt("fb_opend",1) == 0){ // the facebook panel was closed the last time.
			// These x values match the end positions of FB_OpenCLose(1): content at 0 and the
			// panel pushed off to -2. The default of 1 for fb_opend means the panel starts open on
			// the first run.
			main_container.localPosition = new Vector3(0f, 0f, 0f);
			fb_slidescreen.localPosition = new Vector3(-2f, 0f, fb_slidescreen.localPosition.z);
			fb_slidescreen.gameObject.SetActive(false);
			main_container.FindChild("fb_open").gameObject.SetActive(true);
		}else{
			// Open layout, the same as FB_OpenCLose(0): content shifted to -1.8 and the panel at
			// 0.22.
			main_container.localPosition = new Vector3(-1.8f, 0f, 0f);
			fb_slidescreen.localPosition = new Vector3(0.22f, 0f, fb_slidescreen.localPosition.z);
			fb_slidescreen.gameObject.SetActive(true);
			main_container.FindChild("fb_open").gameObject.SetActive(false);
		}
		
		GameObject go_social_announce = transform.FindChild("btn_goal_power").gameObject;
		if(PlayerPrefs.GetInt("GoogleSignIn",0)==1) // if the google plus social ID has been added.
		{
			go_social_announce.transform.GetChild(0).gameObject.SetActive(true);
			go_social_announce.transform.GetChild(1).gameObject.SetActive(true);
			
			tk2dSprite btn_image = go_social_announce.GetComponent<tk2dSprite>();
			btn_image.spriteId = btn_image.GetSpriteIdByName("google-plus-active");
		}else{ // if not then show the disabled sprites for google plus social integration.
			go_social_announce.transform.GetChild(0).gameObject.SetActive(false);
			go_social_announce.transform.GetChild(1).gameObject.SetActive(false);
			
			tk2dSprite btn_image = go_social_announce.GetComponent<tk2dSprite>();
			btn_image.spriteId = btn_image.GetSpriteIdByName("google-plus-disable");
		}
		go_social_announce = null;
		
		// showPopUp raises the energy button to z -2.3 for the level 9 tutorial. This puts it back
		// to 0 if it was left raised.
		if(buttons.FindChild("btn_energy").transform.localPosition.z > 0){
			buttons.FindChild("btn_energy").transform.localPosition = new Vector3(buttons.FindChild("btn_energy").transform.localPosition.x, buttons.FindChild("btn_energy").transform.localPosition.y, 0);
		}

		if(scr_MC_Play.game_mode == 0) // if the game mode is in main menu mode
		{
			menu.audio.enabled = false; // mute the audio
		}
		

		// A special mode skips the energy tweaks and every unlock popup and goes straight to
		// onstartUp.
		if(SocialHandler.specialMode == string.Empty){
			// Levels below 9 hide the energy icon on play, matching startGamePlay, which only
			// spends energy from level 9 up.
			if(int.Parse(LevelEditor.EditLevel_ID)<9){
				main_container.FindChild("btn_play").FindChild("energy_image").gameObject.SetActive(false);
			}else if(PlayerPrefs.GetInt("reduce_energy",0) == 0 && int.Parse(LevelEditor.EditLevel_ID) > 9){
				PlayerPrefs.SetInt("reduce_energy",1);
			}
			
			// check if the level will unlock newer features like powerboosts and zombies.
			if(int.Parse(LevelEditor.EditLevel_ID) == 8 && PlayerPrefs.GetInt("power_1_unlocked",0) == 0){ // summary: power_1_unlocked and others.
				// Only the first matching branch runs. Power popups need their own _unlocked pref
				// to be 0. Zombie popups need zombie_unlocked to equal the stage reached so far (0
				// at level 10, 1 at 22 and so on up to 5 at 75), and this class never writes that
				// pref. Both popup calls skip onstartUp, so the power screen itself does not load.
				callPowerUnlocked();
			}else if(int.Parse(LevelEditor.EditLevel_ID) == 14 && PlayerPrefs.GetInt("power_2_unlocked",0) == 0){
				callPowerUnlocked();
			}else if(int.Parse(LevelEditor.EditLevel_ID) == 20 && PlayerPrefs.GetInt("power_6_unlocked",0) == 0){
				callPowerUnlocked();
			}else if(int.Parse(LevelEditor.EditLevel_ID) == 32 && PlayerPrefs.GetInt("power_4_unlocked",0) == 0){
				callPowerUnlocked();
			}else if(int.Parse(LevelEditor.EditLevel_ID) == 40 && PlayerPrefs.GetInt("power_5_unlocked",0) == 0){
				callPowerUnlocked();
			}else if(int.Parse(LevelEditor.EditLevel_ID) == 10 && PlayerPrefs.GetInt("zombie_unlocked",0) == 0){
				callZombieUnlocked();
			}else if(int.Parse(LevelEditor.EditLevel_ID) == 22 && PlayerPrefs.GetInt("zombie_unlocked",0) == 1){
				callZombieUnlocked();
			}else if(int.Parse(LevelEditor.EditLevel_ID) == 36 && PlayerPrefs.GetInt("zombie_unlocked",0) == 2){
				callZombieUnlocked();
			}else if(int.Parse(LevelEditor.EditLevel_ID) == 49 && PlayerPrefs.GetInt("zombie_unlocked",0) == 3){
				callZombieUnlocked();
			}else if(int.Parse(LevelEditor.EditLevel_ID) == 62 && PlayerPrefs.GetInt("zombie_unlocked",0) == 4){
				callZombieUnlocked();
			}else if(int.Parse(LevelEditor.EditLevel_ID) == 75 && PlayerPrefs.GetInt("zombie_unlocked",0) == 5){
				callZombieUnlocked();
			}else{
				onstartUp(); // normal process to initialize this script.
			}
		}else{
			// Special modes always go straight to onstartUp.
			onstartUp();
		}
	}
	
	//open a pop-up page for new powerups.
	void callPowerUnlocked(){
		// Stops running tweens and disables the whole screen before the popup appears. The popup
		// slides to x 0 over 0.45 s with ignoretimescale, so it still moves while the game is
		// paused.
		iTween.Stop(transform.gameObject);
		transform.gameObject.SetActiveRecursively(false);
		
		GameObject power_unlocked = (GameObject)Instantiate(Resources.Load("prefab/powerUnlocked"));
		iTween.MoveTo(power_unlocked,iTween.Hash("x",0,"easeType","linear","ignoretimescale",true,"time",0.45f));
		power_unlocked = null;
	}
	
	// opens zombie unlock pop-ups. performs a specific operation, which allows us to open a new container.
	void callZombieUnlocked(){
		// Same shutdown as callPowerUnlocked, but the popup is passed to the camera's OpenPopUps
		// handler instead of being tweened here. unlockEpisod is the method that popup calls back.
		iTween.Stop(transform.gameObject);
		transform.gameObject.SetActiveRecursively(false);
		
		GameObject zombieUnlocked = (GameObject)Instantiate(Resources.Load("prefab/newZombieUnlock"));
		Camera.main.SendMessage("OpenPopUps",zombieUnlocked);
		zombieUnlocked = null;
	}
	
	// the start of the power screen trigger.
	void onstartUp(){
		// Clears the pending totals and every selection flag so a previous visit does not carry
		// over into this level's charges.
		totalCoins = totalGems = 0;
		magnetPower = stickyPower = trajectoryPower = ghostPower = ttbPower = ttrPower = false;
		
		levelPower_Active = true;
		// Brings the coin, gem and energy bar forward to z -0.3 so it draws in front of the screen
		// content.
		buttons.localPosition = new Vector3(0f, buttons.localPosition.y, -0.3f);
		
		current_level = int.Parse(LevelEditor.EditLevel_ID);
		
		level_power_flag = true; // power screen comprises of power boost selections.
		
		allow_click = true;
		
		// Sets the shared do_click state to 2 when it was 3, or when it was 0 or 1 during
		// gameplay; any other value is left as it was.
		if(s_menu_scroll.do_click == 3){
			s_menu_scroll.do_click = 2;
		}else if(s_menu_scroll.do_click <= 1 && scr_MC_Play.game_mode == 1){
			s_menu_scroll.do_click = 2;
		}
	}
	
	/// <summary>
	/// Called at the end of get_data once mlist_power is filled. It rebuilds the Facebook panel if
	/// needed, sets the help sprite and starts showPopUp, then puts each offered power into the
	/// next free slot with its price, making the free power stand out.
	/// </summary>
	void power_init(){
		if(FBLoading != null){ // if facebook loading has been required but still exists, then destroy it.
			StopCoroutine("FB_UpdateDetail");
			Destroy(FBLoading);
			FBLoading = null;
		}
		
		if(FBLoading == null && fb_slidescreen.transform.FindChild("FBLoading") != null){
			Destroy(fb_slidescreen.FindChild("FBLoading").gameObject);
		}
		
		if(FB_FR_Ranking == null){
			setFBScreen();
		}

		// Checks prefs power_0 to power_5 for a value of exactly 1. A power that startGamePlay has
		// moved to 2 after its free use no longer counts.
		int isAnyPowerUnlocked = 0;
		for(int i=0; i<= 5; i++){
			if(PlayerPrefs.GetInt("power_"+i+"_unlocked",0) == 1){
				isAnyPowerUnlocked = 1;
				break;
			}
		}
		
		// change the sprite into the active variant if any power has been unlocked, changing the sprite at runtime.
		tk2dSprite help_btn_image = main_container.transform.FindChild("btn_help").GetComponent<tk2dSprite>();
		if(isAnyPowerUnlocked == 1 || SocialHandler.specialMode != string.Empty){
			help_btn_image.spriteId = help_btn_image.GetSpriteIdByName("help-updated");
		}else if(isAnyPowerUnlocked == 0){
			help_btn_image.spriteId = help_btn_image.GetSpriteIdByName("help-disable");
		}
		help_btn_image = null;
		
		// Runs synchronously up to its first yield. For levels 8, 14, 32 and 40 that means
		// introducePowerId is already set before the loop below checks it.
		StartCoroutine(showPopUp());
		
		if(scr_MC_Play.game_mode == 0) // is we are still in main menu
		{
			menu.FindChild("buttons").gameObject.SetActiveRecursively(false); // disable buttons
			menu.FindChild("btn_energy").gameObject.SetActiveRecursively(false); // and disable the energy buying gems
		}
		
		// calling to display helpful info.
		showData();
		// showData may already have set this; it is set again here, together with clearing
		// play_clicked, so the screen accepts input from this point.
		allow_click = true;
		play_clicked = false;
		
		// summary: the mlist_power list holds the powers of the current level, as read from the database.
		GameObject go_powers;
		tk2dSprite price_curency;
		tk2dTextMesh price_text;
		
		// Counts the offered powers that get a slot, so the slots fill in database order: the
		// first shown power goes to "power_1", the second to "power_2" and so on.
		int numPower = 0;
		for(int i =0; i <= mlist_power.Count-1; i++){
			// Ids 6 and 7 get no slot. Id 7 only clears skip_power in the else branch below; id 6
			// falls through with nothing done.
			if(mlist_power[i].power_id != 7 && mlist_power[i].power_id != 6){
				numPower++;
				// The buttons were deactivated by Update just before get_data ran, so only the
				// ones this level offers come back.
				go_powers = power[mlist_power[i].power_id - 1].gameObject;
				go_powers.SetActiveRecursively(true);
				
				tk2dSprite power_bg = go_powers.transform.FindChild("power_bg").GetComponent<tk2dSprite>();
				power_bg.spriteId = power_bg.GetSpriteIdByName("boost-bg");
				
				// sets the power number
				
				try{
					GameObject.Find("power_" + numPower).gameObject.SetActiveRecursively(true);
					GameObject.Find("power_" + numPower).transform.FindChild("btn_Locked").gameObject.SetActiveRecursively(false);
				}catch(UnityException e1){
					Debug.LogError("Error : " + e1.StackTrace);
				}
				
				// Moves the button under its slot and places it one unit nearer in world z so it
				// draws in front of the slot's background.
				go_powers.transform.parent = GameObject.Find("power_" + numPower).transform;
				Vector3 temp_vec = GameObject.Find("power_" + numPower).transform.position;
				go_powers.transform.position = new Vector3(temp_vec.x, temp_vec.y, temp_vec.z - 1);
				
				// Child 2 of each power button is the price row: child 0 is the currency icon and
				// child 1 is the amount text.
				price_curency = go_powers.transform.GetChild(2).transform.GetChild(0).GetComponent<tk2dSprite>();
				price_text = go_powers.transform.GetChild(2).transform.GetChild(1).GetComponent<tk2dTextMesh>();
				
				if(mlist_power[i].power_unit == 1){ // if the power is priced in coins, show the coin sprite.
					price_curency.spriteId = price_curency.GetSpriteIdByName("coin");
				}else{
					price_curency.spriteId = price_curency.GetSpriteIdByName("gems");
				}
				price_curency = null;
				
				// Free power setup: the price reads "Free", the slot is recorded in
				// powerContainer, the overlay is shown at z -7.34 and the slot is raised to z -2
				// above it. Play is greyed to alpha 0.4 with its collider off until the player
				// selects the power, which ChangeSpriteId then notices.
				if(introducePowerId == mlist_power[i].power_id){
					price_text.text = "Free";
					Vector3 tempVec = go_powers.transform.parent.localPosition;
					powerContainer = numPower;
					
					powerBlackImage = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
					powerBlackImage.SetActive(true);
					powerBlackImage.transform.localPosition = new Vector3(0f, 0f, -7.34f);
					
					go_powers.transform.parent.localPosition = new Vector3(tempVec.x, tempVec.y, -2f);

					GameObject playBtn = main_container.FindChild("btn_play").gameObject;
					playBtn.GetComponent<tk2dSlicedSprite>().color = new Color(1,1,1,0.4f);
					playBtn.GetComponent<BoxCollider>().enabled  = false; // play button desactivated.
					
					// This is the tutorial popup spawned by showPopUp. Its red arrow fades in to
					// point the player at the free power.
					if(GameObject.Find("0_energy_popup(Clone)0") != null){
						tk2dSprite arrow = GameObject.Find("0_energy_popup(Clone)0").transform.FindChild("sprite").FindChild("redArrow").GetComponent<tk2dSprite>();
						StartCoroutine(changeAlphaToOne(arrow));
						arrow = null;
					}
					
					iTween.Stop(main_container.FindChild("arrowOnPlay").gameObject);
					main_container.FindChild("arrowOnPlay").gameObject.SetActive(false);
					
					// The play and back buttons are moved to z -3 so they stay visible above the
					// dim overlay; back remains usable.
					playBtn.transform.localPosition = new Vector3(playBtn.transform.localPosition.x, playBtn.transform.localPosition.y, -3);

					tk2dSprite playArrow = main_container.FindChild("arrowOnPlay").GetComponent<tk2dSprite>();
					StartCoroutine(changeAlphatoZero(playArrow));
					playArrow = null;
					
					GameObject BackButton = main_container.FindChild("btn_back_power").gameObject;
					BackButton.transform.localPosition = new Vector3(BackButton.transform.localPosition.x, BackButton.transform.localPosition.y, -3);
					
					BackButton  = null;

					playBtn = null;
					
					// Eighty percent opacity, so the screen behind stays faintly visible.
					powerBlackImage.renderer.material.color = new Color(1f, 1f, 1f, 0.8f);
				}else{
					// "#,###0" adds group separators, for example 1500 gives "1,500" and 0 gives
					// "0".
					price_text.text = mlist_power[i].power_price.ToString("#,###0"); // unsures the cost is comma separated, looks nicer.
				}
				price_text.Commit();
				price_text = null;
				// Chooses the scr_CannonMove value by the button's object name and moves it from
				// its reset_data value (-1, or 10 for sticky) to 0 for each power this level
				// offers.
				if(go_powers.transform.name == "btn_ghost")
				{
					scr_CannonMove.ghost_power = 0; //summary: sets the flag of unlock to default ZERO -UNLOCK
				}
				else if(go_powers.transform.name == "btn_magnet")
				{
					scr_CannonMove.magnet_power = 0; //summary: sets the flag of unlock to default ZERO -UNLOCK
				}
				else if(go_powers.transform.name == "btn_ttr")
				{
					scr_CannonMove.ttr_power = 0; //summary: sets the flag of unlock to default ZERO -UNLOCK
				}
				else if(go_powers.transform.name == "btn_trejectory")
				{
						scr_CannonMove.trj_power = 0; //summary: sets the flag of unlock to default ZERO -UNLOCK
				}
				else if(go_powers.transform.name == "btn_sticky")
				{
					scr_CannonMove.sticky_power = 0; //summary: sets the flag of unlock to default ZERO -UNLOCK
				}
				
			}else if(mlist_power[i].power_id == 7){
				scr_CannonMove.skip_power = 0; //summary: sets the flag of unlock to default ZERO -UNLOCK
			}
			go_powers = null;
		}
		// Set again so the flag is true once the slots are filled, even if something cleared it
		// while get_data was waiting.
		levelPower_Active = true; // makes sure power_screen is active.
	}
	
	/* 
		Function: used to reset variables and erase the UI set for power up selections, resets all element sprites to
				  defaults and store the original state of the power screen. 
	*/
	
	void resetAllValue(){
		// Stops and removes any Facebook spinner and the ranking panel so setFBScreen builds fresh
		// ones next time.
		if(FBLoading != null){
			StopCoroutine("FB_UpdateDetail");
			Destroy(FBLoading);
			FBLoading = null;
		}
		
		if(FBLoading == null && fb_slidescreen.transform.FindChild("FBLoading") != null){ // try to find the loading prefab and then destroy it.
			Destroy(fb_slidescreen.transform.FindChild("FBLoading").gameObject);
		}
		
		if(FB_FR_Ranking != null){
			Destroy(FB_FR_Ranking);
			FB_FR_Ranking = null;
		}
		
		try{
			// Walks the slots in the same order as power_init. Because ids 6 and 7 sort last,
			// "power_" + (i + 1) is the slot that power_init filled for entry i.
			if(mlist_power != null && mlist_power.Count > 0){
				for(int i=0; i <= mlist_power.Count-1; i++)
				{
					if(mlist_power[i].power_id != 7 && mlist_power[i].power_id != 6){					
						GameObject go_temp_powerObj = GameObject.Find("power_" + (i+1));
						if(go_temp_powerObj != null){
							foreach(Transform child in go_temp_powerObj.transform)
							{
								// btn_Locked covers an empty slot again. Any other child is a
								// power button: its plus icon and background go back to their
								// defaults, it is hidden, and it is moved back under this object
								// for power_init to use next time.
								if(child.name == "btn_Locked")
								{
									child.gameObject.SetActiveRecursively(true);
								}
								else
								{
									tk2dSprite powerSprite = child.GetChild(0).GetComponent<tk2dSprite>();
									powerSprite.spriteId = powerSprite.GetSpriteIdByName("green-add-btn");
								
									powerSprite = child.GetChild(1).GetComponent<tk2dSprite>();
									powerSprite.spriteId = powerSprite.GetSpriteIdByName("power");
								
									child.gameObject.SetActiveRecursively(false);
									child.transform.parent = base.transform;
									powerSprite = null;
								}
							}
						}
						go_temp_powerObj = null;
					}
				}
			}
		}catch(UnityException e1){
			Debug.LogError("Error : " + e1.StackTrace);
		}
		
		// Undoes power_init's free-power lock so play is opaque and clickable for the next visit.
		GameObject playBtn = main_container.FindChild("btn_play").gameObject;
		playBtn.GetComponent<tk2dSlicedSprite>().color = new Color(1,1,1,1);
		playBtn.GetComponent<BoxCollider>().enabled  = true;
		
		main_container.FindChild("arrowOnPlay").gameObject.SetActive(true);
		// Puts the play arrow back to its rest spot and starts it swinging 0.4 units left and back
		// every 0.8 s.
		main_container.FindChild("arrowOnPlay").localPosition = new Vector3(-2.84f, -3.5f, -2.8f);
		
		tk2dSprite playArrow = main_container.FindChild("arrowOnPlay").GetComponent<tk2dSprite>();
		StartCoroutine(changeAlphatoZero(playArrow));
		playArrow = null;
		iTween.MoveBy(GameObject.Find("arrowOnPlay"),iTween.Hash("x", -0.4, "time", 0.8,"looptype","pingpong","easeType","linear"));
		
		playBtn = null;
		playArrow = null;
		
		introducePowerId = 0;
	}
	
		
	// Update is called once per frame
	void Update () {
		// First frame after onstartUp: clears the flag, starts the data load and resets the power
		// values.
		if(level_power_flag){ // if flag indicates to prepare, then prepare - only once for safety
			level_power_flag = false;
			
			current_level = int.Parse(LevelEditor.EditLevel_ID);
			
			// get_data waits 0.2 s before reading, so reset_data and the deactivation loop below
			// finish first and power_init then turns on only this level's buttons.
			StartCoroutine(get_data()); // set values at a reduced runtime and lets the game focus on other variables.
			
			reset_data();
			
			foreach(GameObject gO_power in power)
			{
				gO_power.SetActiveRecursively(false);
			}
		}
		
		// so on touches and power booster decisions, these magic does some stuff.
		if(Input.touchCount > 0)
		{
			// Only the first touch is read; other fingers are ignored.
			Touch touch = Input.GetTouch(0);
			
			// On press, the achievements or leaderboard button shows its pressed sprite. The
			// release branch below restores both.
			if(touch.phase == TouchPhase.Began)
			{
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit_power;
				
				if(Physics.Raycast(ray, out hit_power))
				{
					if(hit_power.transform.name == "btn_achievements"){
						tk2dSprite btn_image = hit_power.transform.GetComponent<tk2dSprite>();
						btn_image.spriteId = btn_image.GetSpriteIdByName("power_achievements-1");
						btn_image = null;
					}else if(hit_power.transform.name == "btn_leaderBoard"){
						tk2dSprite btn_image = hit_power.transform.GetComponent<tk2dSprite>();
						btn_image.spriteId = btn_image.GetSpriteIdByName("leaderboards-1");
						btn_image = null;
					}
				}
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit_power;
			
				// Any release that hits a collider restores both normal sprites, whatever was hit.
				if(Physics.Raycast(ray, out hit_power)){
					tk2dSprite btn_image = transform.FindChild("btn_goal_power").FindChild("btn_achievements").GetComponent<tk2dSprite>();
					btn_image.spriteId = btn_image.GetSpriteIdByName("power_achievements");
					btn_image = null;

					btn_image = transform.FindChild("btn_goal_power").FindChild("btn_leaderBoard").GetComponent<tk2dSprite>();
					btn_image.spriteId = btn_image.GetSpriteIdByName("leaderboards");
					btn_image = null;
					
					// Tapping the dim overlay while the level 9 energy tutorial is up closes it:
					// the popup is destroyed, the energy button goes back to z 0 and the overlay
					// is parked at z -5.3 and hidden.
					if(hit_power.transform.name == "FB_Black" && energyPopUp){
						if(powerBlackImage != null){
							if(popup != null){
								Destroy(popup);
							}
							
							GameObject energyButton = buttons.FindChild("btn_energy").transform.gameObject;
							energyButton.transform.localPosition = new Vector3(energyButton.transform.localPosition.x, energyButton.transform.localPosition.y, 0);
							
							powerBlackImage.transform.localPosition = new Vector3(0f,0f,-5.3f);
							powerBlackImage.SetActive(false);
							energyPopUp = false;
						}
					}else if(hit_power.transform.tag == "GUI_Button" && allow_click){
						StartCoroutine(touch_handler(hit_power.transform.gameObject));
					}
				 }
			}
		}
		
		// The back key works like the back button. Passing null makes OnClose skip the punch
		// animation.
		if(Input.GetKeyUp(KeyCode.Escape) && !play_clicked && allow_click && s_touch_handler.allow_backPress){
			StartCoroutine(OnClose(null));
		}
	}

	/// <summary>
	/// Default values for the shared scr_CannonMove power values before a level loads: -1 for most
	/// and 10 for sticky. power_init then sets offered powers to 0, startGamePlay sets paid ones to
	/// -2 or 1, and checkForIntroducedPower sets the free one.
	/// </summary>
	void reset_data(){
		scr_CannonMove.magnet_power = -1;
		scr_CannonMove.sticky_power = 10;
		scr_CannonMove.trj_power = -1;
		scr_CannonMove.ghost_power = -1;
		scr_CannonMove.skip_power = -1;
		scr_CannonMove.ttr_power = -1;
	}
	
	
	/*
		Function: it's a coroutine that resets the mlist_power and reads the powers of the current level
				  from the database.
				  
		Note: if you need to find the database from the level you're currently on, it is a great place to start from.
	*/
	IEnumerator get_data()
	{
		// In a special mode the label shows the level relative to specialModeLevel, for example ID
		// 105 with specialModeLevel 100 shows "Level 5".
		tk2dTextMesh level_text = GameObject.Find("level_text").GetComponent<tk2dTextMesh>();
		if(SocialHandler.specialMode == string.Empty){
			level_text.text = "Level " + LevelEditor.EditLevel_ID.ToString();
		}else{
			level_text.text = "Level " + (int.Parse(LevelEditor.EditLevel_ID) - SocialHandler.specialModeLevel);
		}
		level_text.Commit();
		level_text = null;
		
		// The delay lets the rest of Update run before the database read and the slot layout
		// begin.
		yield return new WaitForSeconds(0.2f);

		mlist_power = null;
		

		mlist_power = new List<Power>(); //sets the power list for the current level.
		
		// Uses the shared connection held by s_mainCamera; this method only creates and disposes
		// its own command.
		dbcmd = s_mainCamera.dbcon.CreateCommand(); // create a new instance of database inquiry on current level.
		string sql = string.Empty;
		
		if(SocialHandler.specialMode==string.Empty){
			// The rows are ordered by powerId, which both power_init and resetAllValue count on
			// when they number the slots.
			sql = "select * from levelPowers where leveId = " + current_level + " ORDER BY powerId";
		}else{
			sql = "select * from levelPowers where leveId = " + 41 + " ORDER BY powerId"; // if it's a special mode, get the 41th level power.
		}
		dbcmd.CommandText = sql;
		reader = dbcmd.ExecuteReader();
		
		// Columns 0 and 1 are skipped; columns 2 to 7 go to the Power constructor in order, one
		// Power per row.
		while( reader.Read()){
										// using a constructor to set data temporarily for display.
			mlist_power.Add( new Power(reader.GetInt32(2), reader.GetInt32(3), reader.GetFloat(4), 
										reader.GetInt32(5), reader.GetInt32(6), reader.GetInt32(7)));
		}
		
		// The reader is closed before the command that produced it is disposed.
		reader.Close();
		reader = null;
		
		dbcmd.Dispose();
		dbcmd = null;
		sql = null;
		
		// Called only after the list is complete, because power_init indexes mlist_power directly.
		power_init();
	}
	
	void OnGUI()
	{
	}
	
	IEnumerator soundcheck()
	{
		// Sound throttle: after a select sound, allowSound stays false for 0.5 s. If it is already
		// true the coroutine ends at once.
		if(!allowSound)
		{
			yield return new WaitForSeconds(0.5f);
			allowSound = true;
		}
	}
	
	// function to change the alpha of the arrow, yaay.
	IEnumerator changeAlphatoZero(tk2dSprite arrow){
		// Fades alpha from 1 toward 0 in steps of 0.1 every 0.05 s, about half a second in all.
		// The last line forces exactly 0, since the float steps can stop just above it.
		arrow.color = new Color(1,1,1, 1);
		for(float i=1; i>=0; i=i-0.1f)	{
			arrow.color = new Color(1,1,1, i);
			yield return new WaitForSeconds(0.05f);
		}
		arrow.color = new Color(1,1,1, 0);
	}
	
	/// <summary>
	/// Mirror of changeAlphatoZero, fading from 0 up to exactly 1 over about half a second.
	/// </summary>
	IEnumerator changeAlphaToOne(tk2dSprite arrow){
		arrow.color = new Color(1,1,1, 0);
		for(float i=0; i<=1; i=i+0.1f)	{
			arrow.color = new Color(1,1,1, i);
			yield return new WaitForSeconds(0.05f);
		}
		arrow.color = new Color(1,1,1, 1);
	}
	
	// obviously changes sprite id
	void ChangeSpriteId(Transform hitObject, int tempPowerId)
	{
		// Toggles one power button between selected ("done-img" with the "power-1" background) and
		// unselected ("green-add-btn" with "boost-bg"). tempPowerId is an index into mlist_power.
		// It does not change the pending totals, which touch_handler has already adjusted, but it
		// redraws the balances from them.
		tempSprite = hitObject.gameObject.GetComponent<tk2dSprite>();
		tempSpritePowerBg = hitObject.parent.GetChild(1).GetComponent<tk2dSprite>();
		if(tempSprite.spriteId == tempSprite.GetSpriteIdByName("done-img"))
		{
			tempSprite.spriteId = tempSprite.GetSpriteIdByName("green-add-btn");
			tempSpritePowerBg.spriteId = tempSpritePowerBg.GetSpriteIdByName("boost-bg");
			// Maps power_id to its flag: 1 trajectory, 2 magnet, 3 ttb, 4 ghost, 5 ttr, 6 sticky.
			if(mlist_power[tempPowerId].power_id == 1){
				trajectoryPower = false;
			}else if(mlist_power[tempPowerId].power_id == 2){
				magnetPower = false;
			}else if(mlist_power[tempPowerId].power_id == 3){
				ttbPower = false;
			}else if(mlist_power[tempPowerId].power_id == 4){
				ghostPower = false;
			}else if(mlist_power[tempPowerId].power_id == 5){
				ttrPower = false;
			}else if(mlist_power[tempPowerId].power_id == 6){
				stickyPower = false;
			}
			
			
			// if the introduced free power is deselected, disable the play button again.
			if(mlist_power[tempPowerId].power_id == introducePowerId && GameObject.Find("btn_play").transform.collider.enabled){
				GameObject.Find("btn_play").GetComponent<tk2dSlicedSprite>().color = new Color(1,1,1,0.4f);
				GameObject.Find("btn_play").GetComponent<BoxCollider>().enabled  = false;
				
				iTween.Stop(GameObject.Find("arrowOnPlay"));
				main_container.FindChild("arrowOnPlay").gameObject.SetActive(false);
				
				tk2dSprite playArrow = main_container.FindChild("arrowOnPlay").GetComponent<tk2dSprite>();
				StartCoroutine(changeAlphatoZero(playArrow));
				playArrow = null;
				
				if(GameObject.Find("0_energy_popup(Clone)0") != null){
					tk2dSprite arrow = GameObject.Find("0_energy_popup(Clone)0").transform.FindChild("sprite").FindChild("redArrow").GetComponent<tk2dSprite>();
					StartCoroutine(changeAlphaToOne(arrow));
					arrow = null;
				}
			}
		}
		else
		{
			// Selecting: the button takes the "done" look and the matching flag below is set.
			tempSprite.spriteId = tempSprite.GetSpriteIdByName("done-img");
			tempSpritePowerBg.spriteId = tempSpritePowerBg.GetSpriteIdByName("power-1");
			
			if(mlist_power[tempPowerId].power_id == 1){
				trajectoryPower = true;
			}else if(mlist_power[tempPowerId].power_id == 2){
				magnetPower = true;
			}else if(mlist_power[tempPowerId].power_id == 3){
				ttbPower = true;
			}else if(mlist_power[tempPowerId].power_id == 4){
				ghostPower = true;
			}else if(mlist_power[tempPowerId].power_id == 5){
				ttrPower = true;
			}else if(mlist_power[tempPowerId].power_id == 6){
				stickyPower = true;
			}
			
			// Selecting the free power, while play is still locked, unlocks play. The tutorial
			// arrow fades out and the play arrow fades in and swings to point at play.
			if(mlist_power[tempPowerId].power_id == introducePowerId && !GameObject.Find("btn_play").transform.collider.enabled){
				GameObject.Find("btn_play").GetComponent<tk2dSlicedSprite>().color = new Color(1,1,1,1f);
				GameObject.Find("btn_play").GetComponent<BoxCollider>().enabled  = true;
				
				if(GameObject.Find("0_energy_popup(Clone)0") != null){
					tk2dSprite arrow = GameObject.Find("0_energy_popup(Clone)0").transform.FindChild("sprite").FindChild("redArrow").GetComponent<tk2dSprite>();
					StartCoroutine(changeAlphatoZero(arrow));
					arrow = null;
				}
				
				
				main_container.FindChild("arrowOnPlay").gameObject.SetActive(true);
				
				tk2dSprite playArrow = main_container.FindChild("arrowOnPlay").GetComponent<tk2dSprite>();
				StartCoroutine(changeAlphaToOne(playArrow));
				playArrow = null;
				
				main_container.FindChild("arrowOnPlay").localPosition = new Vector3(-2.84f, -3.5f, -2.8f);	
				iTween.MoveBy(GameObject.Find("arrowOnPlay"),iTween.Hash("x", -0.4, "time", 0.8,"looptype","pingpong","easeType","linear"));
			}
		}
		
		// Shows balance minus pending cost, for example 1000 coins with 300 pending shows "700".
		tk2dTextMesh text_coins = buttons.FindChild("btn_coins").FindChild("text_coins").GetComponent<tk2dTextMesh>();
		tk2dTextMesh text_gems = buttons.FindChild("btn_gems").FindChild("text_gems").GetComponent<tk2dTextMesh>();
		
		text_coins.text = (s_mainCamera.Coins - totalCoins).ToString("#,###0");
		text_coins.Commit();
		
		text_gems.text = (s_mainCamera.Gems - totalGems).ToString("#,###0");
		text_gems.Commit();
		
		text_coins = null;
		text_gems = null;
	}
	
	void checkForIntroducedPower()
	{
		// Applies the free power's values. startGamePlay calls this after the paid flags, so these
		// values replace any set there. Ghost and ttr get 1, with their flurry_ values set to -3
		// instead.
		if(introducePowerId == 1)
		{
			scr_CannonMove.trj_power = -3;
		}
		else if(introducePowerId == 2)
		{
			scr_CannonMove.magnet_power = -3;
		}
		else if(introducePowerId == 4)
		{
			scr_CannonMove.ghost_power = 1;
			scr_CannonMove.flurry_Ghost = -3;
		}
		else if(introducePowerId == 5)
		{
			scr_CannonMove.ttr_power = 1;
			scr_CannonMove.flurry_TTR = -3;
		}
		else if(introducePowerId == 6)
		{
			scr_CannonMove.sticky_power = -3;
		}
		else if(introducePowerId == 7)
		{
			scr_CannonMove.skip_power = 1;
		}
	}
	
	/*
		Function: used after the player has made his/her choice of power booster selections.
	*/
	IEnumerator startGamePlay(){
		// Counts each paid power value set below; a count of 5 completes the select-all goal.
		int powerCount = 0;
		
		// summary: totalCoins field is set to default value of zero, before usage. For example, checks could be
		// carried out for how many items the player has purchased, so that's why the flags need to be accessible.
		if(totalCoins > 0)
		{
			// Deducts the pending coins from the real balance, saves it and adds the same amount
			// to the lifetime coinsSpend counter.
			s_mainCamera.Coins -= totalCoins;
			PlayerPrefs.SetFloat("TotalCoins", s_mainCamera.Coins);
			
			int totalCoinSpend = PlayerPrefs.GetInt("coinsSpend",0);
			PlayerPrefs.SetInt("coinsSpend",totalCoinSpend + int.Parse(totalCoins.ToString()));
			
			// The camera is told the coin amount as an int through its spendCoins handler.
			Camera.main.SendMessage("spendCoins",(int)totalCoins);
			
			// Every selected power gets its value in this coin block, gem-priced ones included.
			// The gem block repeats each one only when no coins were spent, so nothing is applied
			// twice. For example, magnet for 300 coins plus ghost for 5 gems sets both here, and
			// the gem block then only deducts the gems.
			if(magnetPower)
			{
				SocialHandler.FLURRYHALPER("Power Boosts",
											"01_Boost_Selected_Boost_Screen",
											"Magnet");
				
				scr_CannonMove.magnet_power = -2;
				powerCount++;
			}
			if(stickyPower)
			{
				SocialHandler.FLURRYHALPER("Power Boosts",
											"01_Boost_Selected_Boost_Screen",
											"Sticky");
				
				scr_CannonMove.sticky_power = -2;
				powerCount++;
			}
			if(ghostPower)
			{
				SocialHandler.FLURRYHALPER("Power Boosts",
											"01_Boost_Selected_Boost_Screen",
											"Ghost");
				
				scr_CannonMove.ghost_power = 1;
				powerCount++;
			}
			if(trajectoryPower)
			{
				SocialHandler.FLURRYHALPER("Power Boosts",
											"01_Boost_Selected_Boost_Screen",
											"Trajectory");
				
				scr_CannonMove.trj_power = -2;
				powerCount++;
			}
			if(ttrPower)
			{
				SocialHandler.FLURRYHALPER("Power Boosts",
											"01_Boost_Selected_Boost_Screen",
											"Tap To Remove");
				
				scr_CannonMove.ttr_power = 1;
				powerCount++;
			}
		}
		
		// same process for gems.
		if(totalGems > 0)
		{
			// Same charging steps as for coins, using TotalGems, gemsSpend and spendGems.
			s_mainCamera.Gems -= totalGems;
			PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
			
			int totalGemSpend = PlayerPrefs.GetInt("gemsSpend",0);
			PlayerPrefs.SetInt("gemsSpend",totalGemSpend + int.Parse(totalGems.ToString()));
			
			Camera.main.SendMessage("spendGems",(int)totalGems);
			
			// Each power is applied in this block only when the coin block did not run.
			if(magnetPower && totalCoins <= 0)
			{
				SocialHandler.FLURRYHALPER("Power Boosts",
											"01_Boost_Selected_Boost_Screen",
											"Magnet");
				
				scr_CannonMove.magnet_power = -2;
				powerCount++;
			}
			if(stickyPower && totalCoins <= 0)
			{
				SocialHandler.FLURRYHALPER("Power Boosts",
											"01_Boost_Selected_Boost_Screen",
											"Sticky");
				
				scr_CannonMove.sticky_power = -2;
				powerCount++;
			}
			if(ghostPower && totalCoins <= 0)
			{
				SocialHandler.FLURRYHALPER("Power Boosts",
											"01_Boost_Selected_Boost_Screen",
											"Ghost");
				
				scr_CannonMove.ghost_power = 1;
				powerCount++;
			}
			if(trajectoryPower && totalCoins <= 0)
			{
				SocialHandler.FLURRYHALPER("Power Boosts",
											"01_Boost_Selected_Boost_Screen",
											"Trajectory");
				
				scr_CannonMove.trj_power = -2;
				powerCount++;
			}
			if(ttrPower && totalCoins <= 0)
			{
				SocialHandler.FLURRYHALPER("Power Boosts",
											"01_Boost_Selected_Boost_Screen",
											"Tap To Remove");
				
				scr_CannonMove.ttr_power = 1;
				powerCount++;
			}
		}
		
		//user has been instructed for free power booster.
		if(introducePowerId != 0)
		{
			// Runs after the paid flags, so the free power's values take their place.
			checkForIntroducedPower();
		}
		
		
		//Reduce energy & energy use goals
		// summary: playing a level uses energy, which also counts towards the energy use goals.
		if(s_mainCamera.energy > 0){
			// Only levels 9 and up cost a unit of energy, matching the energy icon hidden on
			// earlier levels.
			if(int.Parse(LevelEditor.EditLevel_ID) >= 9)
			{
				s_mainCamera.energy--;
				PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
			}
			
			// On the play that takes energy from full to one below, s_mainCamera.ReadSavedTime is
			// called.
			if(s_mainCamera.energy == s_mainCamera.FullEnergy - 1)
			{
				s_mainCamera.ReadSavedTime();
			}
			
			// Energy-use goals count only once reduce_energy is 1, which checkForPowerUnlock sets
			// from level 10 on. Each unfinished goal named energyuse20 or energyuse50 goes up by
			// one; the loop stops at the first one that completes, so a goal after it is not
			// counted on that play.
			if(PlayerPrefs.GetInt("reduce_energy",0) == 1 && int.Parse(LevelEditor.EditLevel_ID) >= 9
			   && s_mainCamera.mlist_notCompletedGoals != null){
				foreach(goals G in s_mainCamera.mlist_notCompletedGoals)
				{
					if(G.shortName == "energyuse20"  && G.currentValue < G.limit && G.status == 0)
					{
						G.currentValue += 1;
						
						if(G.currentValue >= G.limit)
						{
							Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
							break;
						}
					}
					else if(G.shortName == "energyuse50" && G.currentValue < G.limit && G.status == 0)
					{
						G.currentValue += 1;
						
						if(G.currentValue >= G.limit)
						{
							Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
							break;
						}
					}
				}
			}
		}
		
		PlayerPrefs.SetInt("UpdateCoinsGems", 1);
		
		// Puts the level id back to the value captured when the screen loaded, in case it changed
		// while the screen was open.
		LevelEditor.EditLevel_ID = current_level.ToString();
		
		// summary: in case of choosing all 5 power ups, the select all powers goal is completed.
		if(powerCount == 5 && s_mainCamera.mlist_notCompletedGoals != null)
		{
			// Sets the first unfinished selectAllPower goal straight to its limit and reports its
			// index to the camera.
			foreach(goals obj in s_mainCamera.mlist_notCompletedGoals)
			{
				if(obj.shortName == "selectAllPower" && obj.currentValue < obj.limit && obj.status == 0)
				{
					obj.currentValue = obj.limit;
					
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(obj));
					break;
				}
			}
		}
		
		//Popup Close.
		if(popup != null){
			// Shrinks the tutorial popup to nothing over 0.3 s, then destroys it, before the
			// screen closes.
			iTween.ScaleTo(popup, iTween.Hash("x", 0, "y", 0, "easeType", "easeInBack", "time", 0.3f));
			yield return new WaitForSeconds(0.3f);
		
			Destroy(popup);
		
			yield return new WaitForSeconds(0.2f);
		}
		
		// either 1.) a free power bonus popup is shown while in gameplay mode,
		// 2.) or the power screen is closed and the level is set up and started.
		
		if(PlayerPrefs.GetInt("gotFreePower",0) == 1 && scr_MC_Play.game_mode == 1){
			// Free-power branch in gameplay: the screen closes and the powerUnlocked prefab opens
			// with s_newPowerUnlocked swapped for k_BonusPopupScreenScript. The level is not set
			// up and updateRetryCount is not called on this path.
			Resources.UnloadUnusedAssets();
			
			s_touch_handler.closePopupTime = 0.3f;
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			PlayerPrefs.SetInt("gotFreePower",0);
			
			yield return new WaitForSeconds(0.3f);
			
			GameObject bonus = (GameObject)Instantiate(Resources.Load("prefab/powerUnlocked"));
			Destroy(bonus.GetComponent<s_newPowerUnlocked>());
			bonus.AddComponent<k_BonusPopupScreenScript>();
			
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps",bonus);
			bonus = null;
		}else{
			if(introducePowerId != 0){
				// Marks the free power as used with the value 2. Then checkForPowerUnlock's check
				// for 0 will not show its popup again, and the "any unlocked" checks for 1 stop
				// counting it.
				PlayerPrefs.SetInt("power_" + introducePowerId + "_unlocked", 2);
				// Sends an analytics event for the tutorial level where the free power was taken.
				if(int.Parse(LevelEditor.EditLevel_ID) == 8){
					SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen",
												"01_Trajectory_Boost_Inst_Level_8",
												"Boost Selected");
				}else if(int.Parse(LevelEditor.EditLevel_ID) == 14){
					SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen",
												"02_Magnet_Boost_Inst_Level_14",
												"Boost Selected");
				}else if(int.Parse(LevelEditor.EditLevel_ID) == 24){
					SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen",
												"04_TrippleBlast_Boost_Inst_Level_24",
												"Boost Selected");
				}else if(int.Parse(LevelEditor.EditLevel_ID) == 32){
					SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen",
												"05_Ghost_Boost_Inst_Level_32",
												"Boost Selected");
				}else if(int.Parse(LevelEditor.EditLevel_ID) == 40){
					SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen",
												"06_TapToRemove_Boost_Inst_Level_40",
												"Boost Selected");
				}
			}
			
			// On level 20, while power_6_unlocked is still 1, play grants skip_power 1.
			if(int.Parse(LevelEditor.EditLevel_ID) == 20 && PlayerPrefs.GetInt("power_6_unlocked", 0) == 1){
				scr_CannonMove.skip_power = 1;
			}
	
			//Close PowerBlackImage	
			if(powerBlackImage != null){
				// Undoes the tutorial layering: play and back go back to z -1, the free slot back
				// to z 0, and the overlay is parked at z -5.3 and hidden.
				GameObject playBtn = main_container.FindChild("btn_play").gameObject;
				playBtn.transform.localPosition = new Vector3(playBtn.transform.localPosition.x, playBtn.transform.localPosition.y, -1);
				
				if(GameObject.Find("0_energy_popup(Clone)0") != null){
					tk2dSprite arrow = GameObject.Find("0_energy_popup(Clone)0").transform.FindChild("sprite").FindChild("redArrow").GetComponent<tk2dSprite>();
					StartCoroutine(changeAlphaToOne(arrow));
					arrow = null;
				}
				
				iTween.Stop(main_container.FindChild("arrowOnPlay").gameObject);
				main_container.FindChild("arrowOnPlay").gameObject.SetActive(false);
				
				tk2dSprite playArrow = main_container.FindChild("arrowOnPlay").GetComponent<tk2dSprite>();
				StartCoroutine(changeAlphatoZero(playArrow));
				playArrow = null;
				
				GameObject BackButton = main_container.FindChild("btn_back_power").gameObject;
				BackButton.transform.localPosition = new Vector3(BackButton.transform.localPosition.x, BackButton.transform.localPosition.y, -1);
				BackButton  = null;
				
				if(powerContainer != 0){
					Vector3 tempVec = GameObject.Find("power_" + powerContainer).transform.localPosition;
					GameObject.Find("power_" + powerContainer).transform.localPosition = new Vector3(tempVec.x, tempVec.y, 0);
				}
				
				powerBlackImage.transform.localPosition = new Vector3(0,0,-5.3f);
				powerBlackImage.SetActive(false);
				powerBlackImage = null;
				powerContainer = 0;
			}
			
			//Maincontainer Close
			if(scr_MC_Play.game_mode == 0)
			{
				// From the menu: every menu child except this screen is hidden, main is created
				// from Resources if missing, and after a pause the HUD is shown and the camera is
				// sent SetupLevel, init_gameplay and setBackGrounds in that order.
				for(int i=0; i <= menu.transform.childCount-1;i++){
					if(menu.transform.GetChild(i).name != this.transform.name){
						menu.transform.GetChild(i).gameObject.SetActiveRecursively(false);
					}
				}
				
				if(GameObject.Find("main") == null){
					GameObject main = (GameObject)Instantiate(Resources.Load("main"));
					main.name = "main";
				}
				
				// Gives the freshly created main object half a second before its HUD child is
				// looked up.
				yield return new WaitForSeconds(0.5f);
				
				GameObject.Find("main").transform.FindChild("gameplay_top").gameObject.SetActiveRecursively(true);
				
				Camera.main.SendMessage("SetupLevel");
				Camera.main.SendMessage("init_gameplay");
				Camera.main.SendMessage("setBackGrounds");
				
				yield return new WaitForSeconds(0.2f);
				
				// Tutorial plays (a free power, or level 20 with power 6 at 1) close faster, in
				// 0.3 s instead of 0.5 s.
				if(introducePowerId > 0 || ((LevelEditor.EditLevel_ID == "20" && PlayerPrefs.GetInt("power_6_unlocked", 0) == 1))){
					s_touch_handler.closePopupTime = 0.3f;
				}else{
					s_touch_handler.closePopupTime = 0.5f;
				}
				
				Resources.UnloadUnusedAssets();
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				
				menu.gameObject.SetActive(true);
				// The music track depends on the special mode and country code, and only plays
				// when music is on.
				if(s_SettingScreen.music_status == 1){
					if(SocialHandler.specialMode == "halloween"){
						menu.audio.clip = (AudioClip)Resources.Load("halloweenBG");
					}else if(SocialHandler.CountryCode == "in"){
						menu.audio.clip = (AudioClip)Resources.Load("IndianBG1");
					}else{
						menu.audio.clip = (AudioClip)Resources.Load("GameplayBG-ZR");
					}
					menu.audio.enabled = true;
				}
				
				// Switches the shared state to gameplay, unpaused, so a later visit takes the
				// in-game paths.
				scr_MC_Play.game_mode = 1;
				scr_MC_Play.Pause_active = 0;
				s_menu_scroll.do_click = 2;
				
				// RequireReceiver makes Unity log an error if the camera has no scoreTimer
				// handler.
				Camera.main.SendMessage("scoreTimer",SendMessageOptions.RequireReceiver);
			}else if(scr_MC_Play.game_mode == 1){
				// Retry from inside a level: the level is set up again without init_gameplay, and
				// audio.Play is called because the clip is reassigned on an object that stays
				// enabled.
				s_menu_scroll.do_click = 3;
				scr_MC_Play.Pause_active = 0;
				
				Camera.main.SendMessage("SetupLevel");
				Camera.main.SendMessage("setBackGrounds");
				
				yield return new WaitForSeconds(0.2f);
				
				menu.gameObject.SetActive(true);
				if(s_SettingScreen.music_status == 1){
					if(SocialHandler.specialMode == "halloween"){
						menu.audio.clip = (AudioClip)Resources.Load("halloweenBG");
					}else if(SocialHandler.CountryCode == "in"){
						menu.audio.clip = (AudioClip)Resources.Load("IndianBG1");
					}else{
						menu.audio.clip = (AudioClip)Resources.Load("GameplayBG-ZR");
					}
					menu.audio.enabled = true;
					menu.audio.Play();
				}
				
				if(introducePowerId > 0 || ((int.Parse(LevelEditor.EditLevel_ID) == 20 && PlayerPrefs.GetInt("power_6_unlocked", 0) == 1))){
					s_touch_handler.closePopupTime = 0.3f;
				}else{
					s_touch_handler.closePopupTime = 0.5f;
				}
				
				Resources.UnloadUnusedAssets();
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				
				Camera.main.SendMessage("scoreTimer",SendMessageOptions.RequireReceiver);
			}
			
			// Every play counts as a retry for this level, except the free-power bonus branch
			// above.
			updateRetryCount();
		}
		
		yield return new WaitForSeconds(0.3f);
		
		// Runs 0.3 s after the screen has begun closing, returning the power buttons to this
		// object and clearing introducePowerId.
		resetAllValue();
		
	}
	
	/*
		Function: updates the number of retries for the current level.
	*/
	void updateRetryCount()
	{
		// Reads totalRetry for the current level's row and writes back that value plus one, for
		// example 4 becomes 5. The UPDATE runs on a second command while the reader is still open.
		// No row means no update.
		try{
		dbcmd = s_mainCamera.dbcon.CreateCommand();
			
			// querying for number or "totalRetry" and inferring it into a count.
			string sql = "SELECT totalRetry FROM levelInfo WHERE id = " + int.Parse(LevelEditor.EditLevel_ID) + "";
			
			dbcmd.CommandText = sql;
			reader = dbcmd.ExecuteReader();
			
			while(reader.Read()){
				IDbCommand dbcmd_update = s_mainCamera.dbcon.CreateCommand();
				string sql_update = "UPDATE levelInfo set totalRetry = " + (reader.GetInt32(0) + 1) + " WHERE id = " + int.Parse(LevelEditor.EditLevel_ID) + "";
				dbcmd_update.CommandText = sql_update;
				dbcmd_update.ExecuteReader();
				dbcmd_update.Dispose();
				dbcmd_update = null;
				sql_update = null;
			}
			
			// Both the command and the reader are released and the shared fields nulled, so
			// get_data starts clean next time.
			dbcmd.Dispose();
			dbcmd = null;
			sql = null;
			reader.Close();
			reader = null;
		}catch(UnityException e1){
			Debug.LogError("Error : " + e1.StackTrace);
		}
	}
	
	void OnEnable()
	{
		// Finds the transforms again here because OnEnable can run before Start has cached them.
		if(menu == null){
			menu = GameObject.Find("menu").transform;
		}
		
		if (main_container == null){
			main_container = transform.FindChild("mainContainer");
		}
		
		if(fb_slidescreen == null){
			fb_slidescreen = transform.FindChild("facebook_panel");
		}
		
		
		if(buttons == null)
		{
			buttons = transform.FindChild("buttons");
		}
		// subscribe upon handling graph request events from Facebook.
		fbModule.graphRequestEvent += graphRequestEvent;
		
		// Falls back to child index 3 of this object when mainContainer cannot be found.
		if(FB_Mail == null)
		{
			if(main_container != null){
				FB_Mail = main_container.FindChild("btn_fbmail_power").gameObject;
			}else{
				FB_Mail = transform.GetChild(3).transform.FindChild("btn_fbmail_power").gameObject;
			}
		}
		
		// The request badge starts hidden; UpdateFB_Msg shows it when there are pending app
		// requests.
		FB_Mail.transform.FindChild("txt_back").gameObject.SetActive(false);
		FB_Mail.transform.FindChild("text_social_media").gameObject.SetActive(false);
		
		
		allow_click = true;
		// The countdown only starts when energy is below full; Unity stops it when the object is
		// disabled.
		if(s_mainCamera.energy < s_mainCamera.FullEnergy){
			StartCoroutine(SetTimer()); // sets the internal clock for energy gaining in the game.
		}
	}
	
	// unsubscribe from events when not in use.
	void OnDisable()
	{
		// Removes the handler OnEnable added, so each enable and disable pair leaves no extra
		// subscriptions.
		fbModule.graphRequestEvent -= graphRequestEvent;
		allow_click = true;
	}
	
	/* 
		Function: sets visible stuffs.
	*/
	IEnumerator setVisible()
	{
		// After a shop visit that changeSpriteAfterPurchase marks, waits one second and then
		// re-adds the price of the power whose button is in go_hitObject. touch_handler took that
		// price back off when it sent the player to the shop. The button is then shown as
		// selected.
		yield return new WaitForSeconds(1f);
		
		if(changeSpriteAfterPurchase)
		{
			changeSpriteAfterPurchase = false;
			
			// Keeps only the digits of the slot name, for example "power_3" becomes 3, which means
			// mlist_power index 2.
			string temp_string = Regex.Replace(go_hitObject.transform.parent.transform.parent.name, "[^0-9]","");
			int int_temp = int.Parse(temp_string);
			
			
			if(mlist_power[int_temp-1].power_unit == 1){
				totalCoins += mlist_power[int_temp - 1].power_price;
			}else{
				totalGems += mlist_power[int_temp - 1].power_price;
			}
			
			tempSprite = go_hitObject.gameObject.GetComponent<tk2dSprite>();
			tempSpritePowerBg = go_hitObject.transform.parent.GetChild(1).GetComponent<tk2dSprite>();
			
			tempSprite.spriteId = tempSprite.GetSpriteIdByName("done-img");
			tempSpritePowerBg.spriteId = tempSpritePowerBg.GetSpriteIdByName("power-1");
		}
	}
	
	// for any touch-oriented events that happen in any of the three menus.
	IEnumerator touch_handler(GameObject Btn)
	{
		// Google Plus button: it only switches the sprite and its two children between the active
		// and disabled looks. It does not change the GoogleSignIn pref.
		if(Btn.name == "btn_goal_power" && !play_clicked && allow_click)
		{
			allow_click = false;
			
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			
			// Any open tutorial popup is removed first, with a short pause so its destruction
			// finishes.
			if(popup != null){
				Destroy(popup);
				yield return new WaitForSeconds(0.2f);
			}
			
			int Spriteid = Btn.GetComponent<tk2dSprite>().spriteId;
			
			if(Btn.GetComponent<tk2dSprite>().GetSpriteIdByName("google-plus-disable") == Spriteid){
				Btn.transform.GetChild(0).gameObject.SetActive(true);
				Btn.transform.GetChild(1).gameObject.SetActive(true);
				
				tk2dSprite btn_image = Btn.GetComponent<tk2dSprite>();
				btn_image.spriteId = btn_image.GetSpriteIdByName("google-plus-active");
			}else if(Btn.GetComponent<tk2dSprite>().GetSpriteIdByName("google-plus-active") == Spriteid){
				Btn.transform.GetChild(0).gameObject.SetActive(false);
				Btn.transform.GetChild(1).gameObject.SetActive(false);
				
				tk2dSprite btn_image = Btn.GetComponent<tk2dSprite>();
				btn_image.spriteId = btn_image.GetSpriteIdByName("google-plus-disable");
			}
			
			allow_click = true;
		}
		else if(Btn.name == "btn_achievements" && !play_clicked && allow_click) // in case achievement buttons are clicked.
		{
			allow_click = false;
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			
			if(popup != null){
				Destroy(popup);
				yield return new WaitForSeconds(0.2f);
			}
			
			
			// When online: signed-in Google users see their achievements, and those not signed in
			// start authentication with isGoogleAds set. Other stores do nothing but accept input
			// again. When offline, the screen slides off to x -20 and a connection error popup
			// opens.
			if(s_mainCamera.isInternetAvailable())
			{
				s_mainCamera.increase_count = 0;
				if(SocialHandler.AppStore == "google" && PlayerPrefs.GetInt("GoogleSignIn", 0) == 1) // if google plus is chosen as social id.
				{
					Prime31.PlayGameServices.showAchievements();
				}
				else if(SocialHandler.AppStore == "google" && PlayerPrefs.GetInt("GoogleSignIn", 0) == 0) // default
				{
					s_mainCamera.isGoogleAds = true;
					Prime31.PlayGameServices.authenticate();
				}

				allow_click = true;
			}
			else
			{
				ShopDetails_Weapon.last_Screen = "power_screen";
				iTween.MoveTo(this.transform.gameObject ,iTween.Hash("x", -20, "easeType", "easeInBack", "time", 0.3f));
				yield return new WaitForSeconds(0.3f);
				
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
				
			}
		}
		else if(Btn.name == "btn_leaderBoard" && !play_clicked && allow_click) // in case leaderboard buttons are clicked.
		{
			allow_click = false;
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			
			if(popup != null){
				Destroy(popup);
				yield return new WaitForSeconds(0.2f);
			}
			
			
			// Same online check and sign-in logic as achievements, showing leaderboards instead.
			if(s_mainCamera.isInternetAvailable())
			{
				s_mainCamera.increase_count = 0;
				if(SocialHandler.AppStore == "google" && PlayerPrefs.GetInt("GoogleSignIn", 0) == 1) // if google plus is chosen as social id.
				{
					Prime31.PlayGameServices.showLeaderboards();
				}
				else if(SocialHandler.AppStore == "google" && PlayerPrefs.GetInt("GoogleSignIn", 0) == 0) // default
				{
					s_mainCamera.isGoogleAds = true;
					Prime31.PlayGameServices.authenticate();
				}
				allow_click = true;
			}
			else
			{
				ShopDetails_Weapon.last_Screen = "power_screen";
				iTween.MoveTo(this.transform.gameObject ,iTween.Hash("x", -20, "easeType", "easeInBack", "time", 0.3f));
				yield return new WaitForSeconds(0.3f);
				
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
		else if(Btn.name.Contains("btn_plus") && !play_clicked && allow_click)
		{
			// Plus button of a power slot. It adjusts the pending cost, toggles the power if the
			// player can afford it, or sends the player to the coin or gem shop.
			tempSprite = Btn.transform.gameObject.GetComponent<tk2dSprite>();
			
			// The slot number comes from the grandparent's name, for example "power_2" gives 2 and
			// mlist_power[1].
			string temp_string = Regex.Replace(Btn.transform.parent.transform.parent.name, "[^0-9]","");
			int int_temp = int.Parse(temp_string);
			
			if(mlist_power[int_temp - 1].power_unit == 1){ // if power unit is coin
				// A balance of zero still passes; only a negative balance takes the else branch
				// below.
				if(s_mainCamera.Coins >= 0)
				{
					// The free power's price is never added to the pending total.
					if(mlist_power[int_temp - 1].power_id != introducePowerId){
					
						// With a pending total, the price is added when the button is unselected
						// and subtracted when it is selected; from zero the total becomes this
						// price. For example, magnet 300 gives 300, trajectory 200 makes 500, and
						// tapping magnet again leaves 200.
						if(totalCoins > 0)
						{
							if(tempSprite.spriteId != tempSprite.GetSpriteIdByName("done-img"))
							{
								totalCoins += mlist_power[int_temp - 1].power_price;
							}
							else
							{
								totalCoins -= mlist_power[int_temp - 1].power_price;
							}
						}
						else
						{
							totalCoins = mlist_power[int_temp - 1].power_price;
						}
					}
				
					// Toggles only when the balance covers the whole pending total, the new price
					// included.
					if(s_mainCamera.Coins >= totalCoins)
					{
						ChangeSpriteId(Btn.transform,int_temp - 1);
					
						if(s_SettingScreen.sound_status == 1 && allowSound)
						{
							allowSound = false;
							
							StartCoroutine(soundcheck());
							audio.PlayOneShot(power_Select);
						}
					}
					else
					{
						//shopVisit_Type -> natural/defind
						allow_click = false;
						// Shop path. For example, with 400 coins and 500 pending, RemainingCoins
						// is 100 and the pending total drops back by this price. The button is
						// stored so setVisible can select it after the purchase.
						go_hitObject = Btn.transform.gameObject;
						
						changeSpriteAfterPurchase = true;
						ShopDetails_Weapon.RemainingCoins = totalCoins - s_mainCamera.Coins;
						totalCoins -= mlist_power[int_temp - 1].power_price;
						
						if(popup != null){
							Destroy(popup);
							yield return new WaitForSeconds(0.2f);
						}
						
						PlayerPrefs.SetString("shopVisit_Type","defined");
						s_userCategory.mlist_userCategory[0].very_interested += 1;
					
						PlayerPrefs.SetString("coinIAPLocation", "Power Screen");
					
						ShopDetails_Weapon.last_Screen = "power_screen";
						// Slides the object named power_screen off to x -20 before the camera's
						// OutOfCoins handler opens the shop.
						iTween.MoveTo(GameObject.Find("power_screen") , iTween.Hash("name","power_itween", "x", -20, "easeType", "linear", "time", 0.3f));
					
						s_touch_handler.openPopupTime = 0.3f;
						Camera.main.SendMessage("OutOfCoins",SendMessageOptions.RequireReceiver);
					}
				}
				else
				{
					//shopVisit_Type -> natural/defind
					allow_click = false;
					go_hitObject = Btn.transform.gameObject;
					
					changeSpriteAfterPurchase = true;
					// Negative balance: the amount short is the full price, and the pending total
					// is left as it is.
					ShopDetails_Weapon.RemainingCoins = (int)mlist_power[int_temp - 1].power_price;
					
					PlayerPrefs.SetString("shopVisit_Type","defined");
					s_userCategory.mlist_userCategory[0].very_interested += 1;
				
					PlayerPrefs.SetString("coinIAPLocation", "Power Screen");
				
					ShopDetails_Weapon.last_Screen = "power_screen";
					iTween.MoveTo(GameObject.Find("power_screen") , iTween.Hash("name","power_itween", "x", -20, "easeType", "linear", "time", 0.3f));
				
					s_touch_handler.openPopupTime = 0.3f;
					Camera.main.SendMessage("OutOfCoins",SendMessageOptions.RequireReceiver);
				}
			}
			else if(mlist_power[int_temp - 1].power_unit == 2){
				// Gem-priced powers take the same steps as coins, but the pending check is "!= 0"
				// and allow_click is set to true again after the toggle.
				if(s_mainCamera.Gems >= 0)
				{	
					if(mlist_power[int_temp - 1].power_id != introducePowerId){
						
					
						if(totalGems != 0)
						{
							if(tempSprite.spriteId != tempSprite.GetSpriteIdByName("done-img"))
							{
								totalGems += mlist_power[int_temp - 1].power_price;
							}
							else
							{
								totalGems -= mlist_power[int_temp - 1].power_price;
							}
						}
						else
						{
							totalGems = mlist_power[int_temp - 1].power_price;
						}
						
						allow_click = true;
					}
					if(s_mainCamera.Gems >= totalGems)
					{
						ChangeSpriteId(Btn.transform, int_temp - 1);
						
						if(s_SettingScreen.sound_status == 1 && allowSound)
						{
							allowSound = false;
							
							StartCoroutine(soundcheck());
							audio.PlayOneShot(power_Select);
						}
						
						allow_click = true;
					}
					else
					{
						allow_click = false;
						go_hitObject = Btn.transform.gameObject;
						
						changeSpriteAfterPurchase = true;
						// Same shortfall calculation as for coins, for example 8 gems against 10
						// pending gives 2.
						ShopDetails_Weapon.RemainingGems = totalGems - s_mainCamera.Gems;
						totalGems -= mlist_power[int_temp - 1].power_price;
						
						if(popup != null){
							Destroy(popup);
							yield return new WaitForSeconds(0.2f);
						}
						
						PlayerPrefs.SetString("shopVisit_Type","defined");
						s_userCategory.mlist_userCategory[0].very_interested += 1;
						
						ShopDetails_Weapon.last_Screen = "power_screen";
						PlayerPrefs.SetString("gemsIAPLocation", "Power Screen");
						iTween.MoveTo(this.transform.gameObject ,iTween.Hash("x", -20, "easeType", "linear", "time", 0.3f));
						iTween.MoveTo(GameObject.Find("power_screen") ,iTween.Hash("name","power_itween","x", -20, "easeType", "linear", "time", 0.3f));
						
						s_touch_handler.openPopupTime = 0.3f;
						Camera.main.SendMessage("OutOfGems",SendMessageOptions.RequireReceiver);
					}
				}
				else
				{
					allow_click = false;
					go_hitObject = Btn.transform.gameObject;
					
					changeSpriteAfterPurchase = true;
					ShopDetails_Weapon.RemainingGems = (int)mlist_power[int_temp - 1].power_price;
					
					if(popup != null){
						Destroy(popup);
						yield return new WaitForSeconds(0.2f);
					}
					
					PlayerPrefs.SetString("shopVisit_Type","defined");
					s_userCategory.mlist_userCategory[0].very_interested += 1;
					
					ShopDetails_Weapon.last_Screen = "power_screen";
					PlayerPrefs.SetString("gemsIAPLocation", "Power Screen");
					iTween.MoveTo(this.transform.gameObject ,iTween.Hash("x", -20, "easeType", "linear", "time", 0.3f));
					iTween.MoveTo(GameObject.Find("power_screen") ,iTween.Hash("name","power_itween","x", -20, "easeType", "linear", "time", 0.3f));
					
					s_touch_handler.openPopupTime = 0.3f;
					Camera.main.SendMessage("OutOfGems",SendMessageOptions.RequireReceiver);
				}
			}
		}
		else if(Btn.name == "btn_back_power" && !play_clicked && allow_click)
		{
			// Back button: OnClose chooses where to go and plays its own punch scale.
			allow_click = false;
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));
			
			StartCoroutine(OnClose(Btn));
		}
		else if(Btn.name == "btn_home" && !play_clicked && allow_click)
		{
			// Home button. From the menu it returns to the main screen and turns off the
			// level-select scripts. From gameplay it leaves the level, works out the episode and
			// restores the menu buttons.
			allow_click = false;
			
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			
			if(popup != null){
				iTween.ScaleTo(popup, iTween.Hash("x", 0, "y", 0, "easeType", "easeInBack", "time", 0.3f));
				yield return new WaitForSeconds(0.3f);
				Destroy(popup);
			}
			
			// play_clicked is set first so no other tap can start while the half-second animation
			// runs.
			if(scr_MC_Play.game_mode == 0){
				
				play_clicked = true;
				s_menu_scroll.do_click = 2;
				
				iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));
				
				yield return new WaitForSeconds(0.5f);
				

				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
					
				GameObject levelScreen = menu.FindChild("level_screen").gameObject;
				levelScreen.SetActiveRecursively(false);
				
				s_menu_scroll.menu_flag = false;
				s_menu.episod_rays = true;
				
				levelPower_Active = false;
				
				GameObject mainScreen = menu.FindChild("main_screen").gameObject;
				mainScreen.SetActiveRecursively(true);
						
				levelScreen.transform.FindChild("level_select").GetComponent<s_level>().enabled = false;
				levelScreen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = false;
				
				
				mainScreen.GetComponent<s_menu>().enabled = true;
				mainScreen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;

				
				s_menu_scroll.menu_flag = true;
				s_menu_scroll.pop_up_Flag = false;
				
				mainScreen.SendMessage("UpdateFB_Msg_Power");
				
				levelScreen = null;
				mainScreen = null;
				
				yield return new WaitForSeconds(0.3f);
				s_menu_scroll.do_click = 0;
				resetAllValue();
			}
			if(scr_MC_Play.game_mode == 1){
				/* 
					Function: basically when it's a pause mode in-game, it will let us switch screens on user input.
				*/
				play_clicked = true;
				s_menu_scroll.do_click = 3;
				s_goal.goal_active = false;
				
				iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));
				
				yield return new WaitForSeconds(0.5f);
				
				// When a free power was granted, the current time is saved as DateTime.ToBinary
				// text under FreeRetryTime.
				if(PlayerPrefs.GetInt("gotFreePower") == 1){
					PlayerPrefs.SetString("FreeRetryTime",System.DateTime.Now.ToBinary().ToString());
				}
				
				levelPower_Active = false;
				
				// Episode from level id, 20 levels per episode, for example level 41 gives
				// ceil(2.05) = 3.
				s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
				
				s_menu_scroll.do_click = 0;
				s_menu_scroll.menu_flag = true;
				s_menu_scroll.pop_up_Flag = false;
				
				yield return new WaitForSeconds(0.5f);
				
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				
				scr_MC_Play.game_mode = 0;
				// Deactivates the whole HUD tree and then turns only its root back on.
				GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
				gameplay_top.SetActiveRecursively(false);
				gameplay_top.active = true;
				
				
				s_menu.episod_rays = true;
				

				menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
				menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
				
				GameObject main_Screen = menu.transform.FindChild("main_screen").gameObject;
				main_Screen.SetActiveRecursively(true);
				main_Screen.GetComponent<s_menu>().enabled = true;
				main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
				
				main_Screen.SendMessage("UpdateFB_Msg_Power");
				
				s_menu_scroll.do_click = 0;
				resetAllValue();
			}
		}
		else if(Btn.name == "btn_play" && !play_clicked && allow_click) // starts the level with the selected powers.
		{
			// play_clicked blocks every other branch from here on. DataUpdateTimeOut can be
			// stopped by name because setFBScreen started it with its name.
			play_clicked = true;
			
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			
			StopCoroutine("DataUpdateTimeOut"); // still power screen so data update time out should stop.
			
			yield return new WaitForSeconds(0.5f);
			
			// Not awaited; the play arrow is hidden straight away while startGamePlay runs.
			StartCoroutine(startGamePlay());
			iTween.Stop(main_container.FindChild("arrowOnPlay").gameObject);
			main_container.FindChild("arrowOnPlay").gameObject.SetActive(false);
		}
		else if(Btn.name == "btn_energy" && !play_clicked && allow_click) // if you want to buy energy, opens the energy popup.
		{
			// Works only below full energy. It opens WantMoreEnergy, slides this screen off, and
			// the lastScreen tag tells the energy popup where to return. At the end the screen is
			// parked at x 20.
			if(s_mainCamera.energy < s_mainCamera.FullEnergy)
			{
				allow_click = false;
				iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));
				if(s_SettingScreen.sound_status == 1){
					audio.Play();
				}
				
				GameObject wantMoreEnergy = (GameObject)Instantiate(Resources.Load("prefab/WantMoreEnergy"));
				yield return new WaitForSeconds(0.5f);
				
				iTween.MoveTo(this.transform.gameObject ,iTween.Hash("x", -20, "easeType", "easeInBack", "time", 0.3f));
				yield return new WaitForSeconds(0.3f);
				
				s_energy_pop_up.lastScreen = "power_screen_Energy";
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",wantMoreEnergy);
				wantMoreEnergy = null;
				
				yield return new WaitForSeconds(0.3f);
				transform.position = new Vector3(20f, transform.position.y, transform.position.z);
				
				if(popup != null){
					Destroy(popup);
				}
			}
		}
		else if(Btn.name == "btn_coins" && !play_clicked && allow_click) // opens the shop for buying coins.
		{
			// Shop visits from here are marked "natural". The inapp screen gets 1 for coins; the
			// gems branch below sends 2.
			allow_click = false;
			PlayerPrefs.SetString("shopVisit_Type","natural");
			
			//shopVisit_Type -> natural/defind
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			
			yield return new WaitForSeconds(0.3f);

			if(popup != null){
				Destroy(popup);
				yield return new WaitForSeconds(0.2f);
			}
			
			ShopDetails_Weapon.last_Screen = "power_screen";
			iTween.MoveTo(this.transform.gameObject ,iTween.Hash("x", -20, "easeType", "easeInBack", "time", 0.5f));
			yield return new WaitForSeconds(0.3f);

			PlayerPrefs.SetString("coinIAPLocation", "Power Screen");
			GameObject go_inApp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
			go_inApp.SetActiveRecursively(true);

			s_touch_handler.openPopupTime = 0.3f;
			go_inApp.SendMessage("LoadCoinData", 1, SendMessageOptions.RequireReceiver);
			go_inApp = null;
			yield return new WaitForSeconds(0.3f);

			transform.position = new Vector3(20f, transform.position.y, transform.position.z);
		}
		else if(Btn.name == "btn_gems" && !play_clicked && allow_click) // opens the shop for buying gems.
		{
			allow_click = false;
			PlayerPrefs.SetString("shopVisit_Type","natural");
			
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));
			if(s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			
			yield return new WaitForSeconds(0.3f);
		
			if(popup != null){
				Destroy(popup);
				yield return new WaitForSeconds(0.2f);
			}

			ShopDetails_Weapon.last_Screen = "power_screen";
			iTween.MoveTo(this.transform.gameObject ,iTween.Hash("x", -20, "easeType", "easeInBack", "time", 0.3f));
			yield return new WaitForSeconds(0.3f);

			PlayerPrefs.SetString("gemsIAPLocation", "Power Screen");
			GameObject go_inApp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
			go_inApp.SetActiveRecursively(true);
			
			s_touch_handler.openPopupTime = 0.3f;
			go_inApp.SendMessage("LoadCoinData", 2, SendMessageOptions.RequireReceiver);
			go_inApp = null;
			
			yield return new WaitForSeconds(0.3f);
			transform.position = new Vector3(20f, transform.position.y, transform.position.z);
		}
		else if(Btn.name == "btn_help" && !play_clicked && allow_click) // help button clicked
		{
			allow_click = false;
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			
			yield return new WaitForSeconds(0.3f);
			
			
			if(popup != null){
				Destroy(popup);
				yield return new WaitForSeconds(0.2f);
			}
			
			// Help opens only if some power pref is exactly 1 or a special mode is on, the same
			// test power_init uses for the help sprite; otherwise a "Help" notice appears.
			int temp = 0;
			for(int i=0; i<= 5; i++){
				if(PlayerPrefs.GetInt("power_"+i+"_unlocked",0) == 1){
					temp = 1;
					break;
				}
			}
			
			if(temp == 1 || SocialHandler.specialMode != string.Empty)
			{
				iTween.MoveTo(transform.gameObject ,iTween.Hash("x", -20, "easeType", "easeInBack", "time", 0.3f));
				yield return new WaitForSeconds(0.3f);
				
				s_touch_handler.openPopupTime = 0.3f;
				GameObject help = (GameObject)Instantiate(Resources.Load("prefab/powerBoost_Help"));
				Camera.main.SendMessage("OpenPopUps",help);
				help = null;
			}
			else
			{
				GameObject alert = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				alert.AddComponent<s_notEnoughNote>();
				alert.GetComponent<s_notEnoughNote>().unit = "Help";
				alert = null;
			}
		}
		else if(Btn.name == "fb_open" && !play_clicked && allow_click) // if "facebook is opened"
		{
			// Starts the panel slide and fades the open button out over about half a second.
			// FB_OpenCLose lets input back in after its 0.3 s move.
			allow_click = false;
			
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));
			yield return new WaitForSeconds(0.5f);
			
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			
			//rearranging scheme for facebook panel. pans it to view.
			tk2dSprite sprite = Btn.GetComponent<tk2dSprite>();
			StartCoroutine(FB_OpenCLose(0));
			
			for(float i=1; i>=0; i=i - 0.1f){
				sprite.color = new Color(1,1,1,i);
				yield return new WaitForSeconds(0.05f);
			}
			
			Btn.SetActive(false);
			
			sprite = null;
		}
		else if(Btn.name == "fb_close" && allow_click && !play_clicked) // pans facebook panel away from view.
		{
			// Starts the slide back; FB_OpenCLose shows the open button again and accepts input
			// when it ends.
			allow_click = false;
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));
			yield return new WaitForSeconds(0.5f);
			
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			
			StartCoroutine(FB_OpenCLose(1));
		}
		else if(Btn.name == "FB_FR_ViewAll" && !play_clicked && allow_click) // checks for "view all" button of friends lists on facebook.
		{
			// Friend list, invite and login all hand the action to menu through SendMessage when
			// online, and show the connection error popup when offline.
			allow_click = false;
			
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));

			if(s_SettingScreen.sound_status == 1)
			{
				audio.volume = 1f;
				audio.Play();
			}
			
			yield return new WaitForSeconds(0.5f);
			
			if(s_mainCamera.isInternetAvailable()){
				menu.gameObject.SendMessage("Facebook_Who_Friend_ViewAll");
			}
			else
			{
				ShopDetails_Weapon.last_Screen = "power_screen";
				iTween.MoveTo(this.transform.gameObject ,iTween.Hash("x", -20, "easeType", "easeInBack", "time", 0.3f));
				yield return new WaitForSeconds(0.3f);
				
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
		else if(Btn.name == "FB_FR_Power_Invite" && !play_clicked && allow_click) // invite friends.
		{
			allow_click = false;
			
			iTween.PunchScale(Btn, iTween.Hash("x", 0.4, "y", -0.4, "easeType", "linear", "time", 0.5));
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			
			yield return new WaitForSeconds(0.5f);
			
			if(s_mainCamera.isInternetAvailable()){
				menu.gameObject.SendMessage("Facebook_BtnInvite");
			}
			else
			{
				ShopDetails_Weapon.last_Screen = "power_screen";
				iTween.MoveTo(this.transform.gameObject ,iTween.Hash("x", -20, "easeType", "easeInBack", "time", 0.3f));
				yield return new WaitForSeconds(0.3f);
				
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
		else if(Btn.name == "FB_FR_Power_Login" && !play_clicked && allow_click) // login
		{
			allow_click = false;
			
			iTween.PunchScale(Btn, iTween.Hash("x", 0.4, "y", -0.4, "easeType", "linear", "time", 0.5));
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			
			yield return new WaitForSeconds(0.5f);
			
			if(s_mainCamera.isInternetAvailable()){
				menu.gameObject.SendMessage("FacebookLogin");
			}
			else
			{
				ShopDetails_Weapon.last_Screen = "power_screen";
				iTween.MoveTo(this.transform.gameObject ,iTween.Hash("x", -20, "easeType", "easeInBack", "time", 0.3f));
				yield return new WaitForSeconds(0.3f);
				
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
		else if(Btn.name == "btn_fbmail_power" && !play_clicked && allow_click) // if facebook mail button is pressed, prompts facebook login.
		{
			// Unlike the other Facebook buttons there is no wait before the check. A logged-in
			// user gets MainPage_Email, otherwise FacebookLogin.
			allow_click = false;
			
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));
			
			if(s_mainCamera.isInternetAvailable())
			{
				if(fbModule.userLoggedIn()){
					menu.gameObject.SendMessage("MainPage_Email");
				}else{
					menu.gameObject.SendMessage("FacebookLogin");
				}
			}
			else
			{
				ShopDetails_Weapon.last_Screen = "power_screen";
				iTween.MoveTo(this.transform.gameObject ,iTween.Hash("x", -20, "easeType", "easeInBack", "time", 0.3f));
				yield return new WaitForSeconds(0.3f);
				
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
	}
	
	//Close FB popup;			
	IEnumerator FB_OpenCLose(int i) // 0 opens the facebook panel, 1 closes it.
	{
		// 0 slides the Facebook panel in and 1 slides it out over 0.3 s. The x values match
		// checkForPowerUnlock's layouts, and fb_opend saves the choice for the next visit.
		if(i == 0)
		{
			fb_slidescreen.gameObject.SetActive(true);
			
			iTween.MoveTo(main_container.gameObject, iTween.Hash("x", -1.8f, "time", 0.3f, "easeType", "linear"));
			iTween.MoveTo(fb_slidescreen.gameObject, iTween.Hash("x", 0.22f, "time", 0.3f, "easeType", "linear"));
			
			PlayerPrefs.SetInt("fb_opend", 1);
			yield return new WaitForSeconds(0.3f);
			allow_click = true;
		}
		else if(i == 1)
		{
			iTween.MoveTo(main_container.gameObject, iTween.Hash("x", 0f, "time", 0.3f, "easeType", "linear"));
			iTween.MoveTo(fb_slidescreen.gameObject, iTween.Hash("x", -2f, "time", 0.3f, "easeType", "linear"));
			
			PlayerPrefs.SetInt("fb_opend", 0);
			yield return new WaitForSeconds(0.3f);
			// The panel is deactivated only after the slide, so it stays visible while it moves.
			fb_slidescreen.gameObject.SetActive(false);
			main_container.FindChild("fb_open").gameObject.SetActive(true);
			allow_click = true;
		}
	}
	
	/*
		Function : closes the power screen and goes back to the previous screen.
	*/
	
	IEnumerator OnClose(GameObject Btn)
	{
		// Leaves the screen by one of three paths: back to the goal screen when
		// Scroller.ScreenCalled is "powerScreen", to the level screen from the menu, or to the
		// level screen out of gameplay.
		if(popup != null){
			iTween.ScaleTo(popup, iTween.Hash("x", 0, "y", 0, "easeType", "easeInBack", "time", 0.3f));
		}
		
		// Sends the "Boost NOT Selected" event for tutorial levels that had a free power.
		if(introducePowerId != 0){
			if(int.Parse(LevelEditor.EditLevel_ID) == 8){
				SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen",
												"01_Trajectory_Boost_Inst_Level_8",
												"Boost NOT Selected");
			}else if(int.Parse(LevelEditor.EditLevel_ID) == 14){
				SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen",
												"02_Magnet_Boost_Inst_Level_14",
												"Boost NOT Selected");
			}else if(int.Parse(LevelEditor.EditLevel_ID) == 24){
				SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen",
												"04_TrippleBlast_Boost_Inst_Level_24",
												 "Boost NOT Selected");
			}else if(int.Parse(LevelEditor.EditLevel_ID) == 32){
				SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen",
												"05_Ghost_Boost_Inst_Level_32",
												 "Boost NOT Selected");
			}else if(int.Parse(LevelEditor.EditLevel_ID) == 40){
				SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen",
												"06_TapToRemove_Boost_Inst_Level_40",
												 "Boost NOT Selected");
			}
		}
				
		//Close PowerBlackImage	
		GameObject playBtn = main_container.FindChild("btn_play").gameObject;
		// Play is unlocked unconditionally so the next visit starts with it active.
		playBtn.GetComponent<tk2dSlicedSprite>().color = new Color(1,1,1,1);
		playBtn.GetComponent<BoxCollider>().enabled  = true;
		
		if(powerBlackImage != null){
			playBtn.transform.localPosition = new Vector3(playBtn.transform.localPosition.x, playBtn.transform.localPosition.y, -1);
			playBtn = null;
			
			GameObject BackButton = main_container.FindChild("btn_back_power").gameObject;
			BackButton.transform.localPosition = new Vector3(BackButton.transform.localPosition.x, BackButton.transform.localPosition.y, -1);
			BackButton  = null;
			
			if(powerContainer != 0){
				Vector3 tempVec = GameObject.Find("power_" + powerContainer).transform.localPosition;
				GameObject.Find("power_" + powerContainer).transform.localPosition = new Vector3(tempVec.x, tempVec.y, 0);
			}
					
			powerBlackImage.transform.localPosition = new Vector3(0,0,-5.3f);
			powerBlackImage.SetActive(false);
			powerBlackImage = null;
			powerContainer = 0;
		}
		
		// When main_screen is hidden, ScreenCalled is cleared so the goal-screen path below is not
		// taken.
		if(!menu.FindChild("main_screen").gameObject.activeSelf){
			Scroller.ScreenCalled = string.Empty;
		}
		
		if(Scroller.ScreenCalled == "powerScreen"){
			play_clicked = true;
			s_menu_scroll.do_click = 2;
			
			Scroller.ScreenCalled = string.Empty;
			
			if(Btn != null){
				iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));
			}
			
			yield return new WaitForSeconds(0.5f);

			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);

			yield return new WaitForSeconds(0.3f);
			
			s_touch_handler.openPopupTime = 0.3f;
			// Goal-screen path: this screen closes and a fresh goalScreen prefab opens 0.3 s
			// later.
			GameObject goalScreen = (GameObject)Instantiate(Resources.Load("prefab/goalScreen"));
			Camera.main.SendMessage("OpenPopUps",goalScreen);
			
			goalScreen = null;
		}else if(scr_MC_Play.game_mode == 0){
			play_clicked = true;
			s_menu_scroll.do_click = 2;
			
			if(Btn != null){
				iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));
			}
			
			yield return new WaitForSeconds(0.5f);
			
			// Switches the music back to MainScreenBG only if another clip is loaded, then plays
			// it.
			if(scr_MC_Play.game_mode == 0 && s_SettingScreen.music_status == 1){
				if(menu.audio.clip.name != "MainScreenBG"){
					menu.audio.clip = (AudioClip)Resources.Load("MainScreenBG") as AudioClip;
				}
				menu.audio.enabled = true;
				menu.audio.Play();
			}

			s_level_lock.level_flag = true;
			levelPower_Active = false;
			s_menu_scroll.pop_up_Flag = false;

			menu.FindChild("buttons").gameObject.SetActiveRecursively(true);
			menu.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
			
			GameObject levelScreen = menu.FindChild("level_screen").gameObject;
			
			s_touch_handler.closePopupTime = 0.5f;
			// The camera is asked to update its data before the screen closes.
			Camera.main.SendMessage("update_Data");
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			
			s_menu_scroll.do_click = 0;
						
			// Turns the level-select scripts back on, which the home button and unlockEpisod turn
			// off.
			levelScreen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
			levelScreen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
			
			resetAllValue();
		}else if(scr_MC_Play.game_mode == 1){
			play_clicked = true;
			s_menu_scroll.do_click = 3;
			s_goal.goal_active = false;
			
			if(Btn != null){
				iTween.PunchScale(Btn, iTween.Hash("x", 0.8, "y", -0.8, "easeType", "linear", "time", 1));
			}
			
			yield return new WaitForSeconds(0.5f);
			
			if(PlayerPrefs.GetInt("gotFreePower") == 1){
				PlayerPrefs.SetString("FreeRetryTime",System.DateTime.Now.ToBinary().ToString());
			}
			
			levelPower_Active = false;
			
			// Same episode calculation as the home button, for example level 20 gives 1 and level
			// 21 gives 2.
			s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
			
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			
			scr_MC_Play.game_mode = 0;
			GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
			gameplay_top.SetActiveRecursively(false);
			gameplay_top.active = true;
			
			s_level_lock.level_flag = true;

			menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
			menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
			
			GameObject level_Screen = menu.transform.FindChild("level_screen").gameObject;
			level_Screen.SetActiveRecursively(true);
			
			s_menu_scroll.pop_up_Flag = false;
			
			s_menu_scroll.do_click = 0;
			
			level_Screen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
			level_Screen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
			
			resetAllValue();
			
			level_Screen = null;
			gameplay_top = null;
		}
		
		// Any popup left after the chosen path is removed.
		if(popup != null){
			Destroy(popup);
		}
	}
	/*
		Filename : IEnumerator
		Function : refreshes time alongwith updation of energy.
	*/
	IEnumerator SetTimer() {
		// Shows the energy count. Below full it then loops every second, showing the time until
		// the next unit from s_mainCamera.StartTime as mm:ss (125 s gives "02:05") and clearing
		// that text once energy is full. The loop ends only when the object is disabled.
		tk2dTextMesh energy_value = buttons.FindChild("btn_energy").FindChild("text_energy").GetComponent<tk2dTextMesh>();
		energy_value.text = s_mainCamera.energy.ToString();
		energy_value.Commit();
		
		tk2dTextMesh energy_time = buttons.FindChild("btn_energy").FindChild("text_energy_time").GetComponent<tk2dTextMesh>();
		
		if(s_mainCamera.energy < s_mainCamera.FullEnergy){
			while(true){
				yield return new WaitForSeconds(1f);
				
				string txtDisplayTime = string.Format("{0:00}:{1:00}", (int)s_mainCamera.StartTime / 60, (int)s_mainCamera.StartTime % 60);
				if(s_mainCamera.energy == s_mainCamera.FullEnergy){
					energy_time.text = string.Empty;
					energy_time.Commit();
				}else{
					energy_time.text = "+1 in " + txtDisplayTime;
					energy_time.Commit();
				}
				
				energy_value.text = s_mainCamera.energy.ToString();
				energy_value.Commit();
			}
		}else if(s_mainCamera.energy >= s_mainCamera.FullEnergy){
			// At or above full, energy is clamped to FullEnergy and saved.
			s_mainCamera.energy = s_mainCamera.FullEnergy;
			PlayerPrefs.SetInt("TotalEnergy", 	s_mainCamera.energy);
			
			energy_time.text = string.Empty;
			energy_time.Commit();
		}
	}
	
	
	/*
		Function : Obvious. sets values extracted from s_mainCamera into string phrases for the UI in power screen.
	*/
	void showData() {
		
		// The local named buttons holds the energy button and hides the field, so the field is
		// reached through this.buttons.
		allow_click = true;
		
		GameObject buttons = this.buttons.FindChild("btn_energy").gameObject;
		
		tk2dTextMesh coins_text = this.buttons.FindChild("btn_coins").FindChild("text_coins").GetComponent<tk2dTextMesh>();
		tk2dTextMesh gems_text = this.buttons.FindChild("btn_gems").FindChild("text_gems").GetComponent<tk2dTextMesh>();
		tk2dTextMesh energy_value = buttons.transform.FindChild("text_energy").GetComponent<tk2dTextMesh>();
		

		// Balance minus pending, the same formula ChangeSpriteId uses.
		coins_text.text = (s_mainCamera.Coins - totalCoins).ToString("#,###0");
		coins_text.Commit();
		coins_text = null;

		gems_text.text = (s_mainCamera.Gems - totalGems).ToString("#,###0");
		gems_text.Commit();
		gems_text = null;
		
		energy_value.text = s_mainCamera.energy.ToString("#,###0");
		energy_value.Commit();
		energy_value = null;

		tk2dSprite btn_energy = buttons.GetComponent<tk2dSprite>();
		tk2dSprite btn_plus = buttons.transform.FindChild("plus_energy").GetComponent<tk2dSprite>();
		tk2dTextMesh energy_time = buttons.transform.FindChild("text_energy_time").GetComponent<tk2dTextMesh>();
		
		// At 2 energy or less the button is tinted red and the add icon is active. Up to
		// FullEnergy - 1 only the icon changes; at full the normal icon returns and the countdown
		// text is cleared.
		if(s_mainCamera.energy <= 2){
			btn_energy.color = new Color(1.0f,0.4f,0.4f,1f);
			btn_plus.spriteId = btn_plus.GetSpriteIdByName("add-btn-1");
		}else{
			if(s_mainCamera.energy <= s_mainCamera.FullEnergy - 1){
				btn_plus.spriteId = btn_plus.GetSpriteIdByName("add-btn-1");
			}
			if(s_mainCamera.energy == s_mainCamera.FullEnergy){
				btn_plus.spriteId = btn_plus.GetSpriteIdByName("add-btn");
				energy_time.text = string.Empty;
				energy_time.Commit();
			}
			btn_energy.color = new Color(1f,1f,1f,1f);
		}
		
		buttons = null;
		btn_energy = null;
		btn_plus = null;
		energy_time = null;
		
		// Sets the shared scroll state for the current mode: on the menu, clicks are reset and a
		// popup is flagged; in gameplay do_click becomes 2.
		if(scr_MC_Play.game_mode == 0)
		{
			s_menu_scroll.do_click = 0;
			s_menu_scroll.pop_up_Flag = true;
		}else if(scr_MC_Play.game_mode == 1){
			s_menu_scroll.do_click = 2;
		}
	}
	
	IEnumerator showPopUp() {
		// Level 9 while reduce_energy is still 0 shows the energy tutorial. The overlay goes to z
		// -7.5 and the energy button to z -2.3 so it shows above it, and energyPopUp lets Update
		// close it.
		if(PlayerPrefs.GetInt("reduce_energy",0) == 0 && int.Parse(LevelEditor.EditLevel_ID) == 9){
			yield return new WaitForSeconds(0.3f);
			
			energyPopUp = true;
			popup = PoolManager.Spawn("0_energy_popup");
			popup.AddComponent<s_powerInstructions>();
			
			iTween.ScaleFrom(popup, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easeType", "easeOutBack"));
			
			powerBlackImage = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
			powerBlackImage.SetActive(true);
			powerBlackImage.transform.localPosition = new Vector3(0f, 0f, -7.5f);
			powerBlackImage.renderer.material.color = new Color(1f, 1f, 1f, 0.8f);
			
			GameObject energyButton = buttons.FindChild("btn_energy").transform.gameObject;
			energyButton.transform.localPosition = new Vector3(energyButton.transform.localPosition.x, energyButton.transform.localPosition.y, -2.3f);
			energyButton = null;
		}else if(int.Parse(LevelEditor.EditLevel_ID) == 8){
			// The id and unlock pref are set before the yield, so power_init sees them when it
			// lays out the slots. The flag is also selected in advance.
			introducePowerId = 1;
			PlayerPrefs.SetInt("power_1_unlocked", 1);
			
			yield return new WaitForSeconds(0.3f);
			
			trajectoryPower = true;
			popup = PoolManager.Spawn("0_energy_popup");
			popup.AddComponent<s_powerInstructions>();
			
			iTween.ScaleFrom(popup, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easeType", "easeOutBack"));
			
			// The popup sits further left when the Facebook panel is open, because the content is
			// shifted to -1.8 then.
			if(PlayerPrefs.GetInt("fb_opend",1)==0){
				popup.transform.position = new Vector3(-2.91f, 1.13f, -5);
			}else{
				popup.transform.position = new Vector3(-4.7f, 1.13f, -5);
			}
		}else if(int.Parse(LevelEditor.EditLevel_ID) == 14){
			introducePowerId = 2;
			PlayerPrefs.SetInt("power_2_unlocked", 1);
			
			yield return new WaitForSeconds(0.3f);
			
			popup = PoolManager.Spawn("0_energy_popup");
			popup.AddComponent<s_powerInstructions>();
			
			iTween.ScaleFrom(popup, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easeType", "easeOutBack"));
			
			if(PlayerPrefs.GetInt("fb_opend",1)==0){
				popup.transform.position = new Vector3(-2.91f, 1.13f, -5);
			}else{
				popup.transform.position = new Vector3(-4.7f, 1.13f, -5);
			}
			
			magnetPower = true;
		}else if(int.Parse(LevelEditor.EditLevel_ID) == 32){
			introducePowerId = 4;
			PlayerPrefs.SetInt("power_4_unlocked", 1);
			
			yield return new WaitForSeconds(0.3f);
			
			popup = PoolManager.Spawn("0_energy_popup");
			popup.AddComponent<s_powerInstructions>();
			
			iTween.ScaleFrom(popup, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easeType", "easeOutBack"));
			
			if(PlayerPrefs.GetInt("fb_opend",1)==0){
				popup.transform.position = new Vector3(-2.91f, 1.13f, -5);
			}else{
				popup.transform.position = new Vector3(-4.7f, 1.13f, -5);
			}
			
			ghostPower = true;
		}else if(int.Parse(LevelEditor.EditLevel_ID) == 40){
			introducePowerId = 5;
			PlayerPrefs.SetInt("power_5_unlocked", 1);
			yield return new WaitForSeconds(0.3f);
			
			int temp= PlayerPrefs.GetInt("power_5_unlocked", 1);
			
			popup = PoolManager.Spawn("0_energy_popup");
			popup.AddComponent<s_powerInstructions>();
			
			iTween.ScaleFrom(popup, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easeType", "easeOutBack"));
			
			if(PlayerPrefs.GetInt("fb_opend",1)==0){
				popup.transform.position = new Vector3(-2.91f, 1.13f, -5);
			}else{
				popup.transform.position = new Vector3(-4.7f, 1.13f, -5);
			}
			
			ttrPower = true;
		}
		
		// Runs after the 0.3 s wait, when power_init has already set powerBlackImage, and applies
		// the same 80% opacity again.
		if(powerBlackImage != null && introducePowerId != 0){
			powerBlackImage.renderer.material.color = new Color(1f, 1f, 1f, 0.8f);
		}
	}
	
	#region facebook functions
	
	/* 
		Function: refreshes the facebook mail counter when app requests have been received.
	*/
	void graphRequestEvent(bool isStatus, string msg){
		// Refreshes the badge only when the menu's power_screen is active, the request succeeded,
		// the message is "appRequest" and there is at least one request.
		if(menu.FindChild("power_screen").gameObject.activeSelf && isStatus && msg.Equals("appRequest") && fbModule.appRequestsData.Count >0){
			UpdateFB_Msg();
		}
	}
	
	void setFBScreen()
	{
		// Clears h_FBLoadData's message and last screen, updates the badge, and builds the ranking
		// panel only when none exists.
		h_FBLoadData.FB_DisplayMsg = string.Empty;
		h_FBLoadData.FB_lastScreen = string.Empty;
		UpdateFB_Msg();
		
		if(FBLoading == null && fb_slidescreen.FindChild("FBLoading") != null){
			Destroy(fb_slidescreen.FindChild("FBLoading").gameObject);
		}
		
		if(FB_FR_Ranking == null)
		{	
			int last_level_no = PlayerPrefs.GetInt("last_unlocked_level", 1);
			tk2dTextMesh level_no_text;
			
			if(s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn()){
				// Started by name so btn_play can stop it with StopCoroutine.
				StartCoroutine("DataUpdateTimeOut");

				int currentMeIndex = fbModule.data.FindIndex(f => f.id == fbModule.me);
				
				// The player's level is the larger of the friend data and last_unlocked_level,
				// capped at lastLevel. For example 12 against 15 gives 15, and 90 with lastLevel
				// 80 gives 80. The capped value is written back into the data.
				if(currentMeIndex > -1){
					MeLevelNumber = fbModule.data[currentMeIndex].level;
					MeLevelNumber = (MeLevelNumber > last_level_no) ? MeLevelNumber : last_level_no; 
					fbModule.data[currentMeIndex].level = MeLevelNumber;
					
					if(MeLevelNumber>= s_mainCamera.lastLevel)
					{
						fbModule.data[currentMeIndex].level = s_mainCamera.lastLevel;
						MeLevelNumber = s_mainCamera.lastLevel;
					}
				}
				
				// Caps every friend at lastLevel so the ranking below never shows a level past the
				// end.
				var temp_data_1 = from p in fbModule.data where p.level >= s_mainCamera.lastLevel
														orderby p.level descending
														select p ;
				if(temp_data_1.Count() > 0){
					foreach(fbModule.FacebookFriendsData objFB in temp_data_1){
						objFB.level = s_mainCamera.lastLevel;
					}
				}
				
				var data = from p in fbModule.data where p.level > 0 
										select p.level ;
		        
				int list_count = data.Count();
				
				// With fewer than two entries above level 0 there is nothing to rank, so an invite
				// card with the player's own level is shown instead.
				if(list_count < 2){
					var data_me = from p in fbModule.data where p.id.Equals(fbModule.me)
											select p ;
					
					FB_FR_Ranking = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_FR_Ranking"));
					FB_FR_Ranking.name = "FB_FR_Ranking";
					FB_FR_Ranking.transform.parent = fb_slidescreen;
					FB_FR_Ranking.transform.localPosition = new Vector3(5.1f, -1.1f, 0f - 0.1f);
					
					level_no_text = FB_FR_Ranking.transform.FindChild("fb_imageContainer").FindChild("fb_level_no").GetComponent<tk2dTextMesh>();
					
					foreach(var objFB in data_me){
						if(objFB.id == fbModule.me)
						{
							if(MeLevelNumber >= s_mainCamera.lastLevel)
							{
								MeLevelNumber = s_mainCamera.lastLevel;
							}
							
							level_no_text.text = MeLevelNumber.ToString();
							level_no_text.Commit();
						
							if(objFB.isImageLoaded)
							{
								FB_FR_Ranking.transform.FindChild("fb_imageContainer").FindChild("Cube").gameObject.SetActive(true);
								FB_FR_Ranking.transform.FindChild("fb_imageContainer").FindChild("Cube").renderer.material.mainTexture = objFB.photoTexture;
							}
							else
							{
								Destroy(FB_FR_Ranking.transform.FindChild("fb_imageContainer").FindChild("Cube").gameObject);
							}
						}
						else
						{
							if(MeLevelNumber >= s_mainCamera.lastLevel)
							{
								MeLevelNumber = s_mainCamera.lastLevel;
							}
							
							level_no_text.text = MeLevelNumber.ToString();
							level_no_text.Commit();
						}	
					}

					// Shows the player's level even when the player is missing from the friend
					// data.
					if(data_me.Count() < 1){
						if(MeLevelNumber >= s_mainCamera.lastLevel)
						{
							MeLevelNumber = s_mainCamera.lastLevel;
						}
						
						level_no_text.text = MeLevelNumber.ToString();
						level_no_text.Commit();
					}
					
					level_no_text = FB_FR_Ranking.transform.FindChild("fb_message_text").GetComponent<tk2dTextMesh>();
					level_no_text.text = "Invite And Challenge Your Facebook Friends To See Who Can Kill More Zombies";
					level_no_text.Commit();
					
					GameObject btn_game_object = FB_FR_Ranking.transform.FindChild("fb_btn").gameObject;
					// Renaming the button lets touch_handler send it to the invite branch; the
					// login card below is renamed the same way.
					btn_game_object.name = "FB_FR_Power_Invite";
					
					level_no_text = btn_game_object.transform.FindChild("button_text").GetComponent<tk2dTextMesh>();
					level_no_text.text = "Invite Friends";
					level_no_text.Commit();
					
					btn_game_object = null;
					level_no_text = null;
				}else{
					// Two or more ranked entries get an empty container holding the View All
					// button and up to three cards from Display_FBFriendData.
					FB_FR_Ranking = new GameObject("FB_FR_Ranking");
					
					FB_FR_Ranking.transform.parent = fb_slidescreen;
					FB_FR_Ranking.transform.localPosition = new Vector3(5.1f, 0.8f, 0f - 0.1f);
					
					GameObject go_viewAll = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_FR_ViewAll"));
					go_viewAll.name = "FB_FR_ViewAll";
					go_viewAll.transform.parent = FB_FR_Ranking.transform;
					go_viewAll.transform.localPosition = new Vector3(-0.2f, -4.6f, 0f - 0.1f);
					
					Display_FBFriendData();
					go_viewAll = null;
				}
			}else{
				// Offline or not logged in: a login card shows the larger of last_unlocked_level
				// and current_level, capped at lastLevel.
				FB_FR_Ranking = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_FR_Ranking"));
				FB_FR_Ranking.name = "FB_FR_Ranking";
				FB_FR_Ranking.transform.parent = fb_slidescreen;
				FB_FR_Ranking.transform.localPosition = new Vector3(5.1f, -1.1f, 0f - 0.1f);
				
				Destroy(FB_FR_Ranking.transform.FindChild("fb_imageContainer").FindChild("Cube").gameObject);
				
				level_no_text = FB_FR_Ranking.transform.FindChild("fb_imageContainer").FindChild("fb_level_no").GetComponent<tk2dTextMesh>();
				last_level_no = PlayerPrefs.GetInt("last_unlocked_level", 1);
				if(current_level > last_level_no){
					last_level_no = current_level;
				}
				if(last_level_no >= s_mainCamera.lastLevel)
				{
					last_level_no = s_mainCamera.lastLevel;
				}
				level_no_text.text = last_level_no.ToString();
				level_no_text.Commit();
				
				level_no_text = FB_FR_Ranking.transform.FindChild("fb_message_text").GetComponent<tk2dTextMesh>();
				level_no_text.text = "Login To Facebook And Compete With Friends To See Who Can Kill More Zombies.";
				level_no_text.Commit();
				
				GameObject btn_game_object = FB_FR_Ranking.transform.FindChild("fb_btn").gameObject;
				btn_game_object.name = "FB_FR_Power_Login";
				
				level_no_text = btn_game_object.transform.FindChild("button_text").GetComponent<tk2dTextMesh>();
				level_no_text.text = "Connect";
				level_no_text.Commit();
				
				btn_game_object = null;
				level_no_text = null;
				
				allow_click = true;
			}
		}
	}
	void Display_FBFriendData()
	{	
		// Builds up to three cards, highest level first. The crown moves down a rank only when the
		// level differs from the previous card, so levels 30, 30 and 25 give gold, gold and
		// silver.
		var data_centerImgs = from p in fbModule.data where p.level > 0 
												orderby p.level descending
												select p ;
		
		GameObject go_temp;
		tk2dTextMesh level_no_text;
		string spriteName = string.Empty;
		
		Vector3 tempPosition = new Vector3(0 , 0.1f, 0f - 0.01f);
		
		int imgContainerChildNumber = 0;
		int level_no = 0;
		int crownLevel_no = 0;

		foreach(fbModule.FacebookFriendsData temp_fb_data in data_centerImgs){
			if(imgContainerChildNumber < 3){
				go_temp = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_FR_ImgCont"));
				go_temp.transform.parent = FB_FR_Ranking.transform;
				go_temp.transform.localPosition = tempPosition;
				go_temp.name = "fb_imagesContainer_" + imgContainerChildNumber;

				level_no_text = go_temp.transform.FindChild("fb_level_no").GetComponent<tk2dTextMesh>();
				// Capping at lastLevel happens before the crown comparison, so two friends past
				// the end share a crown.
				if(temp_fb_data.level >= s_mainCamera.lastLevel){
					temp_fb_data.level = s_mainCamera.lastLevel;
				}
				level_no_text.text = temp_fb_data.level.ToString();
				level_no_text.Commit();

				if(level_no != temp_fb_data.level){
					level_no = temp_fb_data.level;
					crownLevel_no++;

					if(crownLevel_no == 1){
						spriteName = "gold-crown";
					}else if(crownLevel_no == 2){
						spriteName = "silver-crown";
					}else if(crownLevel_no == 3){
						spriteName = "bronze-crown";
					}
				}

				GameObject go_crown = go_temp.transform.FindChild("reward").gameObject;
				go_crown.GetComponent<tk2dSprite>().spriteId = go_crown.GetComponent<tk2dSprite>().GetSpriteIdByName(spriteName);
				go_crown = null;

				level_no_text = go_temp.transform.FindChild("fb_user_text").GetComponent<tk2dTextMesh>();
				if(temp_fb_data.id != fbModule.me){
					// Other friends show only their first word, cut to 8 characters plus ".." when
					// longer; the player is shown as "You".
					string name_temp = temp_fb_data.name.Split(new char[]{' '})[0];
					if(name_temp.Length > 8){
						name_temp = name_temp.Substring(0, 8) + "..";
					}
					level_no_text.text = name_temp;
                                        name_temp = null;
				}else{
					level_no_text.text = "You"; 
				}
				level_no_text.Commit();

				if(temp_fb_data.isImageLoaded){
					go_temp.transform.FindChild("Cube").gameObject.SetActive(true);
					go_temp.transform.FindChild("Cube").renderer.material.mainTexture = temp_fb_data.photoTexture;
				}

				// Each card sits 1.65 units below the previous one, and the third hides its
				// separator.
				tempPosition.y -= 1.65f;
				if(imgContainerChildNumber == 2){
					go_temp.transform.FindChild("sapretor").gameObject.SetActive(false);
				}
				imgContainerChildNumber++;
			}else{
				break;
			}
		}
		
		spriteName = null;
		level_no_text = null;
		
		go_temp = null;
	}
	//update for the facebook 
	void FB_UpdateDetails()
	{
		StartCoroutine("FB_UpdateDetail");
	}
	IEnumerator FB_UpdateDetail()
	{
		// Started by name so other methods can stop it. It replaces the ranking with a cut-down
		// spinner for five seconds and then builds the panel again with setFBScreen.
		Destroy(FB_FR_Ranking);
		FB_FR_Ranking = null;

		FBLoading = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Loading"));
		FBLoading.name = "FBLoading";
		FBLoading.transform.parent = fb_slidescreen.transform;
		FBLoading.transform.localPosition = new Vector3(5f, -1f, 0f - 0.01f);
		
		Destroy(FBLoading.transform.FindChild("FB_Load1").gameObject);
		Destroy(FBLoading.transform.FindChild("txt_Loading").gameObject);
		
		FB_SetBool();
		
		yield return new WaitForSeconds(5.0f);
		
		setFBScreen();
		
		Destroy(FBLoading);
		FBLoading = null;
		
		if(FBLoading == null && fb_slidescreen.FindChild("FBLoading") != null){
			Destroy(fb_slidescreen.FindChild("FBLoading").gameObject);
		}
	}
	void FB_SetBool()
	{
		allow_click = true;
	}
	
	void UpdateFB_Msg()
	{
		// Counting and displaying the number of app requests.
		// if FB_Mail has not been initialized yet, find it first before doing anything.
		if(FB_Mail == null){
			// FB_Mail may not be found yet when a request event arrives, so it is looked up here.
			FB_Mail = transform.FindChild("mainContainer").transform.FindChild("btn_fbmail_power").gameObject;
		}
		
		FB_Mail.transform.FindChild("txt_back").gameObject.SetActive(false);
		FB_Mail.transform.FindChild("text_social_media").gameObject.SetActive(false);
		if(s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn() && fbModule.appRequestsData.Count >0){ // show the count of pending app requests.
			FB_Mail.transform.FindChild("txt_back").gameObject.SetActive(true);
			FB_Mail.transform.FindChild("text_social_media").gameObject.SetActive(true);
			
			FB_Mail.transform.FindChild("text_social_media").GetComponent<tk2dTextMesh>().text = fbModule.appRequestsData.Count.ToString();
			FB_Mail.transform.FindChild("text_social_media").GetComponent<tk2dTextMesh>().Commit();

			// appRequestsDataOff takes the current request list only when that list is longer.
			if(fbModule.appRequestsData.Count > s_touch_handler.appRequestsDataOff.Count){
				s_touch_handler.appRequestsDataOff = fbModule.appRequestsData;
			}
		}
	}
	void FB_Msg_Close()
	{
		// Syncs the stored list to the current one and asks fbModule to check for requests again
		// before the badge is refreshed.
		if(FB_Mail != null){
			s_touch_handler.appRequestsDataOff = fbModule.appRequestsData;
			Camera.main.GetComponent<fbModule>().checkRequestReceived();
		}
		UpdateFB_Msg();
	}
	
	void unlockEpisod(){ // unlocks the episodes, called from the new zombie unlock pop-up.
		// From the menu it returns to the main screen the same way as the home button, with a 0.3
		// s close. From gameplay it leaves the level and restores the menu. In both cases the
		// camera then receives unlockNewEpisod.
		if(scr_MC_Play.game_mode == 0){
			play_clicked = true;
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			
			GameObject levelScreen = menu.FindChild("level_screen").gameObject;
			levelScreen.SetActiveRecursively(false);
			
			s_menu_scroll.menu_flag = false;
			s_menu.episod_rays = true;
			
			levelPower_Active = false;
			
			GameObject mainScreen = menu.FindChild("main_screen").gameObject;

			mainScreen.SetActiveRecursively(true);
					
			levelScreen.transform.FindChild("level_select").GetComponent<s_level>().enabled = false;
			levelScreen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = false;

			levelScreen = null;
			mainScreen = null;
			
			s_menu_scroll.do_click = 0;
			resetAllValue();
		}
		
		if(scr_MC_Play.game_mode == 1){ // if in gameplay mode
			play_clicked = true;
			s_goal.goal_active = false;
			
			if(PlayerPrefs.GetInt("gotFreePower") == 1){
				PlayerPrefs.SetString("FreeRetryTime",System.DateTime.Now.ToBinary().ToString());
			}
			
			levelPower_Active = false;
			
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			
			scr_MC_Play.game_mode = 0;
			GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
			gameplay_top.SetActiveRecursively(false);
			gameplay_top.active = true;

			menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
			menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
			
			GameObject main_Screen = menu.transform.FindChild("main_screen").gameObject;
			main_Screen.SetActiveRecursively(true);
			main_Screen = null;
		}
		Camera.main.SendMessage("unlockNewEpisod");
	}
	
	/* 
		Function: after 2 seconds, refreshes the facebook app requests if the screen is still idle and
				  the user is logged in.
	*/
	IEnumerator DataUpdateTimeOut(){
		// Two seconds after setFBScreen, if the screen is still idle, online and logged in, it
		// syncs appRequestsDataOff and asks fbModule to check for new requests.
		yield return new WaitForSeconds(2);
		if(allow_click && !play_clicked && s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn()){
			s_touch_handler.appRequestsDataOff = fbModule.appRequestsData;
			Camera.main.GetComponent<fbModule>().checkRequestReceived();
		}
	}
	#endregion	
}
