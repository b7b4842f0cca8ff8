using UnityEngine;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using Prime31;
using System.Linq;

public class s_level_completed : MonoBehaviour {
	
	/* music*/
	public AudioClip star_1;
	public AudioClip star_2;
	public AudioClip star_3;
	public AudioClip tap_sound;
	public AudioClip high_score_sound;
	public AudioClip levelcomplete;
	public AudioClip score_count_sound;
	
	string completedLevel = string.Empty;
	
	int high_score,coins,gems; 
	int star_val;
	int totalRetry_Count;
	int total_star;
	int star_sum_val;
	int nextStatus = 0;
	
	string table_name = string.Empty;
	float current_Time,BestTime,levelTime;
	float episod1Score;

	GameObject high_Score_image;
	
	bool episod_unlocked;
	bool hiScoreFlag;
	bool allow_click;
	bool condition_checked = false;
	int lessGorePopupShowed = 0;
	
	IDbCommand dbcmd;
	IDataReader reader;
	
	string btnClickName;
	bool isFBPostComp = false;
	
	tk2dTextMesh high_score_text;
	tk2dTextMesh score_text;
	int levelsInARaw = 0,beatHighScore = 0;
	int freePowerLevel = 0;
	int ZPTemp = 0;
	int ZPConditionChecked = 0;
	int continuousStar = 0;
	
	//Flurry vars.	
	int FBPostStar = 0,FBPost_levelFailed = 0;
	
	void OnEnable()
	{
		PlayerPrefs.SetInt("EpisodeInAppDone",1);
		if(GameObject.Find("banner1")!= null)
			GameObject.Find("banner1").SetActive(false);
		
		if(GameObject.Find("p_TTRInst(Clone)"))
			Destroy(GameObject.Find("p_TTRInst(Clone)"));
	}
	
	IEnumerator init_levelComplete()
	{	
		hiScoreFlag = false;
		condition_checked = false;
		if(SocialHandler.specialMode == "halloween"){
			table_name = "special_edition";
		}else{
			table_name = "levelInfo";
		}
		//Set Current Completed Level No.
	
		int FinalLevel = 1;
		if(s_mainCamera.isInternetAvailable() == true && fbModule.userLoggedIn() && SocialHandler.specialMode == string.Empty) {
			 	FinalLevel = 1;
				int index = fbModule.data.FindIndex(f => f.id == fbModule.me);
				if(index > -1)
				{
					FinalLevel = fbModule.data[index].level;
				}
				
	     	int levelUnlockLevel = int.Parse(LevelEditor.EditLevel_ID);
			
			if(levelUnlockLevel >= FinalLevel){
				isFBPostComp = false;
				int LevelNo = FinalLevel + 1;
				if(s_mainCamera.lastLevel + 1 >= LevelNo){
					fbModule.postLevel(LevelNo);
					yield return new WaitForSeconds(0.5f);
				}else{
					isFBPostComp = true;
				}
			}
		}   
		
		//To re-enable the icon for ZP unlock..
		if(PlayerPrefs.GetInt("ZPReload",0) > 0)
		{
			if(transform.FindChild("btn_shop").FindChild("lockImage") != null)
			Destroy(transform.FindChild("btn_shop").FindChild("lockImage").gameObject);
		}
		
		//To Send animation for IN version shop.
		if(SocialHandler.CountryCode == "in")
		{
			tk2dAnimatedSprite shopAnim = transform.FindChild("btn_shop").FindChild("zombieanim_shop").GetComponent<tk2dAnimatedSprite>();
			shopAnim.clipId = shopAnim.GetClipIdByName("ShopAnim_in");
			shopAnim.Play();
		}
		
		if(int.Parse(LevelEditor.EditLevel_ID) == s_mainCamera.lastLevel)
		{
			
			Instantiate(Resources.Load("prefab/allLevelComplete"));
			gameObject.SetActive(false);
			transform.localPosition = new Vector3(20.0f, 0.0f, -3.5f);
		}
		else
		{
			if(SocialHandler.specialMode != string.Empty && PlayerPrefs.GetInt("last_played_level",1) < int.Parse(LevelEditor.EditLevel_ID) + 1)
				PlayerPrefs.SetInt("last_played_level",int.Parse(LevelEditor.EditLevel_ID) + 1);
			
		//Initialize Variable
		episod_unlocked = false;
		
			changeHighScoreImage(0);
		
		//Destroy Arrow
		if(int.Parse(LevelEditor.EditLevel_ID) > 1)
			if(transform.FindChild("arrow") != null)
				Destroy(transform.FindChild("arrow").gameObject);
		
		if(int.Parse(LevelEditor.EditLevel_ID) < 9 && SocialHandler.specialMode == string.Empty)
			transform.FindChild("reward_image").FindChild("energy_image").gameObject.SetActive(false);
		
		//Initial Previous stats
		scr_MC_Play.Pause_active = 1;
		scr_CannonMove.allowTouch = 0;
		scr_MC_Play.zombiTarget = 0;
		
	//Initial Poistion
		transform.position = new Vector3(20.0f, 0.15f, -5f);

	//Initial Stars
	for(int i  = 1; i <= 3 ; i++)
	{
		if(SocialHandler.isLocalized == true && SocialHandler.CountryCode == "in")
		{
			transform.FindChild("star_" + i).transform.FindChild("star_active").localScale = new Vector3(1, 1, 1);
		}
		else
		{
			transform.FindChild("star_" + i).transform.FindChild("star_active").localScale = new Vector3(0.0f, 0.0f, 1.0f);
		}
		transform.FindChild("star_" + i).transform.FindChild("jyot").localScale = new Vector3(0.0f, 0.0f, 1.0f);
		transform.FindChild("star_" + i).transform.FindChild("jyot").gameObject.SetActive(false);
    }
	
	//Highscore Image
	high_Score_image = transform.FindChild("FB_Share_Score").gameObject;
	high_Score_image.collider.enabled = false;
	high_Score_image.renderer.enabled = false;
	high_Score_image.transform.FindChild("innerarrow").renderer.enabled = false;
	
	//Set base variables
	
	current_Time = Time.time - scr_CannonMove.levelStartTime;

		//Facebook Content.
		if(PlayerPrefs.GetInt("lastFailedlevel",0) != 0){	
			PlayerPrefs.SetInt("lastFailedlevel",0);
		}
    
		if(SocialHandler.specialMode == string.Empty)
		{
			if(s_mainCamera.isInternetAvailable() == true && fbModule.userLoggedIn() == true && PlayerPrefs.GetInt("NumberOfRetry",0) >= 3 && FBPost_levelFailed == 0 && SocialHandler.specialMode == string.Empty) {		
				//Update Flurry
				SocialHandler.FLURRYHALPER( "Open Graph FB", "OpenFB_Con_1_Level_Failed_3_or_More", "Count"); //Count
				SocialHandler.FLURRYHALPER( "Open Graph FB", "OpenFB_Con_1_Level_Failed_3_or_More", LevelEditor.EditLevel_ID ); //Level Name
					
					FBPost_levelFailed = 1;
					postLevelCompleteGraphStory(false);
					
					double oldTimeStamp = double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0"));
					if(fbModule.getLocalTimeStamp() >= oldTimeStamp)
					{
						//Update Flurry
						SocialHandler.FLURRYHALPER( "Open Graph FB", "OpenFB_Con_1_Level_Failed_3_or_More", "Post" );
					}
				}
			
			if(s_mainCamera.isInternetAvailable() == true && fbModule.userLoggedIn() == true && PlayerPrefs.GetInt("PowerUnlockGraphPost",0) == 0 && int.Parse(LevelEditor.EditLevel_ID) == 50) {		
				//Update Flurry
				SocialHandler.FLURRYHALPER( "Open Graph FB", "Open_FB_Con_5_Level_No_50_Unlock_all_Powers", "Count"); //Count
					
				double oldTimeStamp = double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0"));
				if(fbModule.getLocalTimeStamp() >= oldTimeStamp)
				{
					//Update Flurry
					SocialHandler.FLURRYHALPER( "Open Graph FB", "Open_FB_Con_5_Level_No_50_Unlock_all_Powers", "Post" );
				}
					string powerUnlockedImg = "http://images.example/zr/trajactory-power.jpg";
					fbModule.postingUnlockPowerGraphStory("Trajectory Power",powerUnlockedImg ,"Helps To Aim By Displaying Angle & Force",false);
					powerUnlockedImg = "http://images.example/zr/magnet-power.jpg";
					fbModule.postingUnlockPowerGraphStory("Magnet Power",powerUnlockedImg ,"Attracts Zombie Towards Weapon.",true);
					powerUnlockedImg = "http://images.example/zr/skip-power.jpg";
					fbModule.postingUnlockPowerGraphStory("Skip Power",powerUnlockedImg ,"Helps To Beat The Level Easily.",true);
					powerUnlockedImg = "http://images.example/zr/ghost-zombie-power.jpg";
					fbModule.postingUnlockPowerGraphStory("Ghost Power",powerUnlockedImg ,"Zombie Passes Through All Obstacles, Aim At Weapon.",true);
					powerUnlockedImg = "http://images.example/zr/remove-on-tap-power.jpg";
					fbModule.postingUnlockPowerGraphStory("Remove On Tap",powerUnlockedImg ,"Tap On Any Hard To Shoot Weapon To Remove It.",true);
					fbModule.settingTimeStamp();
			}
		
			//checking for Facebook Challenge
			if(s_mainCamera.isInternetAvailable() == true && fbModule.userLoggedIn() == true && PlayerPrefs.GetString("FBPost_StuckOnLevel",string.Empty) != string.Empty && SocialHandler.specialMode == string.Empty) 
			{		
				string prefsString = PlayerPrefs.GetString("FBPost_StuckOnLevel",string.Empty);
				string levelNo = prefsString.Split('_')[0];
				string timeStamp = prefsString.Split('_')[1];
				
				double timeStampVal = double.Parse(timeStamp.ToString()) + 172800;
				if(double.Parse(s_userCategory.getUnixTimeStamp()) > timeStampVal)
				{
					//Update Flurry
					SocialHandler.FLURRYHALPER( "Open Graph FB", "OpenFB_Con_2_Stucked_For_More_Than_2_Days", "Count"); //Count
					SocialHandler.FLURRYHALPER( "Open Graph FB", "OpenFB_Con_2_Stucked_For_More_Than_2_Days", LevelEditor.EditLevel_ID ); //Level Name
					
					postLevelCompleteGraphStory(false);
					
					double oldTimeStamp = double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0"));
					if(fbModule.getLocalTimeStamp() >= oldTimeStamp)
					{
						//Update Flurry
						SocialHandler.FLURRYHALPER( "Open Graph FB", "OpenFB_Con_2_Stucked_For_More_Than_2_Days", "Post" );
					}
				}
				PlayerPrefs.SetString("FBPost_StuckOnLevel",string.Empty);
			}
		}
		//End FB Content
		
		PlayerPrefs.SetInt("NumberOfRetry",0);
		
		if(PlayerPrefs.GetInt("gotFreePower") == 1)
		{
			PlayerPrefs.SetInt("gotFreePower",0);
			PlayerPrefs.SetString("FreeRetryTime",System.DateTime.Now.ToBinary().ToString());
		}
		
		if(PlayerPrefs.GetInt("ZPIntroducesLevel",0) > 0)
		PlayerPrefs.SetInt("ZPIntroducesLevel",0);
		
	//Initial Scores
	score_text = transform.FindChild("score_image").FindChild("score").GetComponent<tk2dTextMesh>();
	high_score_text = transform.FindChild("high_score_image").FindChild("high_score").GetComponent<tk2dTextMesh>();
	score_text.text = "00";
	score_text.Commit();
	high_score_text.text = "00";
	high_score_text.Commit();
	
	int zombieCount = 0;
	if(SocialHandler.specialMode == string.Empty) {
		zombieCount = s_mainCamera.mlist_zombie[int.Parse(LevelEditor.EditLevel_ID) - 1].zombieCount;
	}
	else {
		zombieCount = s_mainCamera.mlist_zombieSpecialEdition[int.Parse(LevelEditor.EditLevel_ID) - (SocialHandler.specialModeLevel + 1)].zombieCount;
	}
	float starPercent = 0;
	if(scr_MC_Play.ALLOWED_ZOMBIE - scr_CannonMove.TotalZombies == zombieCount)
		starPercent = 200.0f;
	else
		starPercent = ((float)scr_MC_Play.newScore / (float)scr_MC_Play.maxScore) * 100;
	
	if(starPercent >= 90)
		star_val = 3;
	else if(starPercent >= 60 && starPercent < 90)
		star_val = 2;
	else
		star_val = 1;

	//Free Energy refill.
	if(s_mainCamera.energy < s_mainCamera.FullEnergy)
	{
		if(int.Parse(LevelEditor.EditLevel_ID) >= 9){
			s_mainCamera.energy += 1;
		}
		PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy); //Refresh Locally Saved Energy
		if(s_mainCamera.energy == s_mainCamera.FullEnergy)
		{
			s_mainCamera.ReadSavedTime(); //Start Refesh Counter
		}
	}
	PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy); //Refresh Locally Saved Energy
	
	//Functions
	select_Data();
	
	if(SocialHandler.specialMode == string.Empty) {
	checkScoreSum();
	CheckEpisodunlock();
	}
	
	
	int coinCount = PlayerPrefs.GetInt("coinsEarned",0);
	int gemsCount = PlayerPrefs.GetInt("gamesEarned",0);
	
	if(total_star == 0)
	{
		if(star_val == 1)
		{
			coins = Random.Range(5,11); //5-10
			gems = 0;
		}
		else if(star_val == 2)
		{
			coins = Random.Range(15,26); //15-25
			gems = 0;
		}
		else if(star_val == 3)
		{
			if(PlayerPrefs.GetInt("3starCount_episod_" + s_menu.episod_no,0) < 6)
			{
				int count = PlayerPrefs.GetInt("3starCount_episod_" + s_menu.episod_no,0);
				count++;
				PlayerPrefs.SetInt("3starCount_episod_" + s_menu.episod_no,count);
				coins = 0;
				gems = 1;
			}
			else
			{
				coins = Random.Range(40,51); //40-50
				gems = 0;
			}
		}
		Camera.main.SendMessage("collectCoins",coins);
		PlayerPrefs.SetInt("gamesEarned",gemsCount + gems);
		PlayerPrefs.SetInt("coinsEarned", coinCount + coins);
	}
	else
	{
		if(total_star == 1 && star_val > 1)
		{
			if(star_val == 2)
			{
				coins = Random.Range(10,26); //10-25
			}
			else if(star_val == 3)
			{
				coins = Random.Range(10,51); //10-50
			}
		}
		else if(total_star == 2 && star_val > 2)
		{
			if(star_val == 3)
			{
				coins = Random.Range(25,51); //25-50
			}
		}
		else
		{
			coins = 0;
		}
		gems = 0;
		Camera.main.SendMessage("collectCoins",coins);
		PlayerPrefs.SetInt("gamesEarned",gemsCount + gems);
		PlayerPrefs.SetInt("coinsEarned", coinCount + coins);
	}
	//totalcoins and totalgems.
	s_mainCamera.Coins += coins;
	s_mainCamera.Gems += gems;
	PlayerPrefs.SetFloat("TotalCoins", s_mainCamera.Coins);
	PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
	
	checkConditions();
	text_assign();
	
	if(SocialHandler.specialMode == string.Empty) {
	setFlurry();
	}
	else {

		int levelId = int.Parse(LevelEditor.EditLevel_ID);
		levelId -= SocialHandler.specialModeLevel;
		if(PlayerPrefs.GetInt("halloweenFlurrySet",0) < levelId && levelId != 0)
		{
			if(levelId == 1)
			{
				SocialHandler.FLURRYHALPER( "Halloween_UserPlaying", "UserCurrentLevel", "Level-" + levelId  +  (" ") ); //Level Name
				PlayerPrefs.SetInt("halloweenFlurrySet",1);
			}
			else if(levelId % 5 == 0)
			{
				SocialHandler.FLURRYHALPER( "Halloween_UserPlaying", "UserCurrentLevel", "Level-" + levelId  +  (" ") ); //Level Name
				PlayerPrefs.SetInt("halloweenFlurrySet",levelId);
			}
		}
	}
	
	//Show Objects	
	yield return new WaitForSeconds(0.7f);
	s_touch_handler.openPopupTime = 0.7f;
	Camera.main.SendMessage("OpenPopUps",gameObject);
	yield return new WaitForSeconds(0.5f);
	
	//Share Message	
	if(s_mainCamera.isInternetAvailable() == true && !isFBPostComp && SocialHandler.specialMode == string.Empty ) {
		//Share Level Completed
		if(fbModule.userLoggedIn() && PlayerPrefs.GetInt("bragEnabledFB",1) == 1 && int.Parse(LevelEditor.EditLevel_ID) > FinalLevel - 1 && int.Parse(LevelEditor.EditLevel_ID) >= 13 )
		{
			var data = fbModule.data.Where(p=> p.id != fbModule.me);
				if(data.Count() > 0){
					var data1 = fbModule.data.Where(p=> p.level > FinalLevel  && p.id != fbModule.me );
					int Count = data1.Count();
					if(Count > 0) {
						PlayerPrefs.SetInt("NumberOfBrag",0);
						int levelno = int.Parse(LevelEditor.EditLevel_ID );
						var data2 = fbModule.data.Where(p=> p.id != fbModule.me && p.level == levelno );
						if(data2.Count() > 0)
						 {
						 	GameObject.Find("menu").SendMessage("Facebook_Brag_Friend");
						 }
						 else
						 {
							 StartCoroutine(continue_animation());
						 }
					}else{
						
						if(PlayerPrefs.GetInt("NumberOfBrag",0) == 0){
							GameObject.Find("menu").SendMessage("Facebook_AllBrag_Friend"); //All_Friends_Complete
						}else{
							StartCoroutine(continue_animation());	
						}
						PlayerPrefs.SetInt("NumberOfBrag",1);
					}
				} else {
					PlayerPrefs.SetInt("NumberOfBrag",1);
					StartCoroutine(continue_animation());
				}
			} else {
				StartCoroutine(continue_animation());
			}
	
		}
		else
		{
			StartCoroutine(continue_animation());
		}
		}//end of else to check level is last
	} 
	
	void postLevelCompleteGraphStory(bool tenLevel)
	{
		FBPost_levelFailed = 1;
		int a = int.Parse(LevelEditor.EditLevel_ID);
		int b = scr_MC_Play.newScore;
		if(tenLevel)
		{
			fbModule.postingGraphStory("Level " + a
				,"http://images.example/zr/completes-10-levels-with-3-stars.jpg"
				,fbModule.meName + " completed 10 back to back levels with 3 stars",2);
		}
		else
		{
			if(a >= s_mainCamera.lastLevel) {
				a = s_mainCamera.lastLevel;
			}
			fbModule.postingGraphStory("Level " + a
				,"http://images.example/fb/zr-fb-images/" + a + ".jpg"
				,"Scored " + b.ToString("##,#", System.Globalization.CultureInfo.InvariantCulture) + " points and beat level " + a,2);
		}
	}
	
	void addParameter(IDbCommand command, string name, object value)
	{
		IDbDataParameter parameter = command.CreateParameter();
		parameter.ParameterName = name;
		parameter.Value = value;
		command.Parameters.Add(parameter);
	}
	
	void checkScoreSum(){
		
		//get total score of episode
		int episode_end = 20 * Mathf.CeilToInt( float.Parse(LevelEditor.EditLevel_ID) / 20);
		int episode_start = episode_end - 19;
		int levelScore = 0;
		
		dbcmd = s_mainCamera.dbcon.CreateCommand();
		string query = "SELECT SUM(levelScore) FROM levelInfo where id <= @episodeEnd AND id >= @episodeStart";
		dbcmd.CommandText = query;
		addParameter(dbcmd, "@episodeEnd", episode_end);
		addParameter(dbcmd, "@episodeStart", episode_start);
		reader = dbcmd.ExecuteReader();
		while(reader.Read()){
			levelScore = reader.GetInt32(0);	
		}
		dbcmd.Dispose();
		dbcmd = null;
		reader.Close();
		reader = null;
		query = string.Empty;
		int episode_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20);
		if(episode_no == 1){
			if(SocialHandler.AppStore == "google" && PlayGameServices.isSignedIn()) {
				#if UNITY_ANDROID
				PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_1", levelScore); //Ep 1
				#endif
			}
		}else if(episode_no == 2){
			if(SocialHandler.AppStore == "google" && PlayGameServices.isSignedIn()) {
				#if UNITY_ANDROID
				PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_2", levelScore); //Ep 2	
				#endif				
			}
		}else if(episode_no == 3){
			if(SocialHandler.AppStore == "google" && PlayGameServices.isSignedIn()) {
				#if UNITY_ANDROID
				PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_3", levelScore); //Ep 3
				#endif
			}
		}
		else if(episode_no == 4){
			if(SocialHandler.AppStore == "google" && PlayGameServices.isSignedIn()) {
				#if UNITY_ANDROID
				PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_4", levelScore); //Ep 4
				#endif
			}
		}else if(episode_no == 5){
			if(SocialHandler.AppStore == "google" && PlayGameServices.isSignedIn()) {
				#if UNITY_ANDROID
				PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_5", levelScore); //Ep 5
				#endif		
			}
		}else if(episode_no == 6){
			if(SocialHandler.AppStore == "google" && PlayGameServices.isSignedIn()) {
				#if UNITY_ANDROID
				PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_6", levelScore); //Ep 6
				#endif		
			}
		}else if(episode_no == 7){
			if(SocialHandler.AppStore == "google" && PlayGameServices.isSignedIn()) {
				#if UNITY_ANDROID
				PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_7", levelScore); //Ep 7
				#endif		
			}
		}else if(episode_no == 8){
			if(SocialHandler.AppStore == "google" && PlayGameServices.isSignedIn()) {
				#if UNITY_ANDROID
				PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_8", levelScore);	//Ep 8
				#endif
			}
		}
		
		if(SocialHandler.AppStore == "google" && PlayGameServices.isSignedIn()) {
			#if UNITY_ANDROID
			PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_LEVEL_REACHED", long.Parse(LevelEditor.EditLevel_ID));	
			#endif
		}
	}
	
	void CheckEpisodunlock(){
		
		int episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20);
		
		// Check for episod unlock and open acquire lab pass popup
		int code =  int.Parse(LevelEditor.EditLevel_ID);
		
		if(code == 40 && PlayerPrefs.GetInt("episod_3_status",0) == 0 )
		{
			if(PlayerPrefs.GetString("daysStuckon40",string.Empty) == string.Empty || PlayerPrefs.GetString("daysStuckon40",string.Empty) == string.Empty)
			{
				PlayerPrefs.SetString("daysStuckon40", s_userCategory.getUnixTimeStamp());
			}
		}
		
		if(int.Parse(LevelEditor.EditLevel_ID) == 20 && PlayerPrefs.GetInt("last_level_reached",1) == 20 && PlayerPrefs.GetInt("episod_2_status",0) == 0)
		{
			episod_unlocked = true;
			PlayerPrefs.SetInt("active_episod",2);
			PlayerPrefs.SetInt("last_played_level",20);
			PlayerPrefs.SetInt("episodToUnlock",2);
			s_menu.episod_unlocked = true;
		}
		if(s_mainCamera.Gems > 750 && PlayerPrefs.GetInt("user_defined",0) == 0)
		{
			dbcmd = s_mainCamera.dbcon.CreateCommand();
			string query = "UPDATE user_Category set user_Cheated = 1 ";
			dbcmd.CommandText = query;
			dbcmd.ExecuteReader();
			dbcmd.Dispose();
			dbcmd = null;
			query = null;
			PlayerPrefs.SetInt("user_defined",1);
		}
		
		//episod info flurry
		if(episod_unlocked && PlayerPrefs.GetInt("logged_episod",1) < episod_no)
		{
			PlayerPrefs.SetInt("logged_episod",episod_no);
			
			Dictionary<string,string> dict = new Dictionary<string, string>();
			string userType = Camera.main.GetComponent<s_userCategory>().GetCategory(s_userCategory.mlist_userCategory[0].category_id); 
			dict.Add("Lab_Id",episod_no.ToString());
			dict.Add( "User_Category_Id",string.Empty + s_userCategory.mlist_userCategory[0].category_id + "-" + userType + string.Empty); 
			
			if(s_userCategory.mlist_userCategory[0].userType >= 2)
			{
				dict.Add( "User_Category_Type","" + s_userCategory.mlist_userCategory[0].shopVisit + "-Visited"); 
			}
			
			if(s_mainCamera.Coins > 35000)
			{
				dict.Add("Total_Coins", s_mainCamera.Coins.ToString());
			}
			
			if(s_mainCamera.Gems > 750)
			{
				dict.Add("Total_Gems", s_mainCamera.Gems.ToString());
			}
		}
	}
	
	void setFlurry() {
		completedLevel = LevelEditor.EditLevel_ID;
		//Flurry For No OF ZOMBIES
		
		int zombies_used = scr_MC_Play.ALLOWED_ZOMBIE - scr_CannonMove.TotalZombies;
		
		if(scr_CannonMove.ZPUSED >= 0) {
			zombies_used += PlayerPrefs.GetInt("ZombiePack",0) - scr_CannonMove.ZPUSED;
			PlayerPrefs.SetInt("ZombiePack",scr_CannonMove.ZPUSED);
			SocialHandler.FLURRYHALPER( "Level Finished No. Zombies", "10_Zombie_Pack", "Level-" + LevelEditor.EditLevel_ID ); //Level Name
			SocialHandler.FLURRYHALPER( "Zombie Pack", "04_Zombie_Pack_Used_Level_Completed", "Level-" + LevelEditor.EditLevel_ID ); //Level Name
		}
		
		//Log Event for Completed Level
		SocialHandler.FLURRYHALPER( "Levels - Episode " + Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20), "3_Level_Complete", "Level-" + completedLevel ); //Level Name
		SocialHandler.FLURRYHALPER( "Levels - Episode " + Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20), "1_Level_Played_Total_Times", "Level-" + completedLevel ); //Level Name
		
		if(int.Parse(LevelEditor.EditLevel_ID) <= 10){
			SocialHandler.FLURRYHALPER( "Zombies Used Per Level - 1 To 10",  "0" + LevelEditor.EditLevel_ID + "_Level_" + completedLevel , zombies_used + " Zombies" );
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) > 10 && int.Parse(LevelEditor.EditLevel_ID) <= 20){
			SocialHandler.FLURRYHALPER( "Zombies Used Per Level - 11 To 20", "0" + ((int.Parse(LevelEditor.EditLevel_ID)) - 10) + "_Level_" + completedLevel, zombies_used + " Zombies" );
		}
		
		if(nextStatus == 0)
		{
			switch(int.Parse(LevelEditor.EditLevel_ID)){
			case 1:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 1 To 10", "01_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 2:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 1 To 10", "02_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 3:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 1 To 10", "03_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 4:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 1 To 10", "04_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 5:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 1 To 10", "05_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 6:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 1 To 10", "06_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 7:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 1 To 10", "07_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 9:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 1 To 10", "08_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 13:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 1 To 10", "09_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 17:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 1 To 10", "10_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 21:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 11 To 20", "01_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 23:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 11 To 20", "02_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 33:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 11 To 20", "03_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 37:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 11 To 20", "04_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 54:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 11 To 20", "05_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 60:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 11 To 20", "06_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 61:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - Instruction Levels 11 To 20", "07_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			default:
				break;
			}
		}
		
		if(nextStatus == 0) {
			switch(int.Parse(LevelEditor.EditLevel_ID)){
			case 15:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 1 To 10", "01_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 25:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 1 To 10", "02_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 30:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 1 To 10", "03_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 42:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 1 To 10", "04_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 48:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 1 To 10", "05_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 57:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 1 To 10", "06_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 65:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 1 To 10", "07_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 74:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 1 To 10", "08_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 85:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 1 To 10", "09_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 95:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 1 To 10", "10_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 100:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 11 To 20", "01_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 104:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 11 To 20", "02_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 110:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 11 To 20", "03_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 118:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 11 To 20", "04_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 126:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 11 To 20", "05_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			case 130:
				SocialHandler.FLURRYHALPER( "Zombies Used Per Level - CheckPoint Levels 11 To 20", "06_Level_" + completedLevel, zombies_used + " Zombies" );
				break;
			default:
				break;
			}
		}
		
		if(scr_CannonMove.TotalZombies > 0){
			int actual_zombies_used = zombies_used;
			if(actual_zombies_used > 9 && actual_zombies_used < 13)
				actual_zombies_used = 9;
			switch(actual_zombies_used){
			case 1:
				SocialHandler.FLURRYHALPER( "Level Finished No. Zombies", "01_One_Zombie", "Level-" + completedLevel ); //Level Name
				break;
			case 2:
				SocialHandler.FLURRYHALPER( "Level Finished No. Zombies", "02_Two_Zombies", "Level-" + completedLevel ); //Level Name
				break;
			
			case 3:
				SocialHandler.FLURRYHALPER( "Level Finished No. Zombies", "03_Three_Zombies", "Level-" + completedLevel ); //Level Name
				break;
			
			case 4:
				SocialHandler.FLURRYHALPER( "Level Finished No. Zombies", "04_Four_Zombies", "Level-" + completedLevel ); //Level Name
				break;
			
			case 5:
				SocialHandler.FLURRYHALPER( "Level Finished No. Zombies", "05_Five_Zombies", "Level-" + completedLevel ); //Level Name
				break;
			
			case 6:
				SocialHandler.FLURRYHALPER( "Level Finished No. Zombies", "06_Six_Zombies", "Level-" + completedLevel ); //Level Name
				break;
			
			case 7:
				SocialHandler.FLURRYHALPER( "Level Finished No. Zombies", "07_Seven_Zombies", "Level-" + completedLevel ); //Level Name
				break;
			
			case 8:
				SocialHandler.FLURRYHALPER( "Level Finished No. Zombies", "08_Eight_Zombies", "Level-" + completedLevel ); //Level Name
				break;
			case 9:
				SocialHandler.FLURRYHALPER( "Level Finished No. Zombies", "09_Nine_To_Twelve_Zombies", "Level-" + completedLevel ); //Level Name
				break;
			default:
				break;
			}
		}
		
		if(scr_CannonMove.magnet_power == -2)
		{
			SocialHandler.FLURRYHALPER( "Power Boost Selected And Used", "03_Magnet_Boost_Level_Completed", "Level-" + completedLevel ); //Level Name
		}
		if(scr_CannonMove.trj_power == -2)
		{
			SocialHandler.FLURRYHALPER( "Power Boost Selected And Used", "01_Trajectory_Boost_Level_Completed", "Level-" + completedLevel ); //Level Name
		}
		
		if(scr_CannonMove.flurry_Ghost == -2)
		{
			scr_CannonMove.flurry_Ghost = 0;
			SocialHandler.FLURRYHALPER( "Power Boost Selected And Used", "07_Ghost_Boost_Level_Completed", "Level-" + completedLevel ); //Level Name
		}
		
		if(scr_CannonMove.flurry_TTR == -2)
		{
			scr_CannonMove.flurry_TTR = 0;
			SocialHandler.FLURRYHALPER( "Power Boost Selected And Used", "09_TapToRemove_Boost_Level_Completed", "Level-" + completedLevel ); //Level Name
		}
		
		
		
		if(scr_CannonMove.magnet_power == -3)
		{
			SocialHandler.FLURRYHALPER( "Free Power Boost Level Action Play", "03_Magnet_Boost_Level_Complete", "Level-" + completedLevel ); //Level Name
		}
		if(scr_CannonMove.trj_power == -3)
		{
			SocialHandler.FLURRYHALPER( "Free Power Boost Level Action Play", "01_Trajectory_Boost_Level_Complete", "Level-" + completedLevel ); //Level Name
		}
		
		if(scr_CannonMove.flurry_Ghost == -3)
		{
			scr_CannonMove.flurry_Ghost = 0;
			SocialHandler.FLURRYHALPER( "Free Power Boost Level Action PlayFree Power Boost Level Action Play", "07_Ghost_Boost_Level_Complete", "Level-" + completedLevel ); //Level Name
		}
		
		if(scr_CannonMove.flurry_TTR == -3)
		{
			scr_CannonMove.flurry_TTR = 0;
			SocialHandler.FLURRYHALPER( "Free Power Boost Level Action Play", "09_TapToRemove_Boost_Level_Complete", "Level-" + completedLevel ); //Level Name
		}
		
		if(int.Parse(LevelEditor.EditLevel_ID) >= 70 && PlayerPrefs.GetInt("UserLoyalposted",0) == 0 && s_userCategory.mlist_userCategory[0].loyal == 0){
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 1){
				s_userCategory.mlist_userCategory[0].loyal = 2;
			}else if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 0 && PlayerPrefs.GetInt("DoneInapp",0) == 1){
				s_userCategory.mlist_userCategory[0].loyal = 1;
			}else if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 0 && PlayerPrefs.GetInt("DoneInapp",0) == 0){
				s_userCategory.mlist_userCategory[0].loyal = 1;
			}
			Camera.main.GetComponent <s_userCategory>().setUserCategory();
			PlayerPrefs.SetInt("UserLoyalposted",1);
		}else if(int.Parse(LevelEditor.EditLevel_ID) > 35 && PlayerPrefs.GetInt("category1Logged",0) == 0){
			
			if(s_userCategory.mlist_userCategory[0].category_id == 0){
				Camera.main.GetComponent <s_userCategory>().setUserCategory();
			}
			PlayerPrefs.SetInt("category1Logged",1);
		}
	
    }
	
	IEnumerator continue_animation() {
		SendMessage("showAD");
		checkGoal();
		if(SocialHandler.isLocalized == true && SocialHandler.CountryCode == "in")
		{
			for(int i  = 1; i <= 3 ; i++)
			{
				GameObject star = transform.FindChild("star_" + i).transform.FindChild("star_active").gameObject;
				star.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			}
		}
		yield return new WaitForSeconds(0.2f);
		allow_click = true;
	
		if(s_SettingScreen.sound_status == 1){
			transform.FindChild("audio_object").audio.Play();	
		}
		
		yield return new WaitForSeconds(0.3f);
		//starAnimation
		StartCoroutine(starAnimation());
		
		if(transform.FindChild("arrow") != null)
		{
				transform.FindChild("arrow").gameObject.SetActive(true);
				transform.FindChild("btn_next").animation.Stop();
				iTween.MoveBy(transform.FindChild("arrow").gameObject,iTween.Hash("y",(-0.3f), "time",(0.8f),"looptype","pingpong","easeType","linear"));
       	}
	}
	
	void GC_Collect()
	{   
        
        GamePlayObject[] Gpobj = FindObjectsOfType(typeof(GamePlayObject)) as GamePlayObject[];
        foreach(GamePlayObject Go in Gpobj )
        {
            Destroy(Go.gameObject);
        }
	}

	IEnumerator destroyStars(GameObject star)
	{
		yield return new WaitForSeconds(1f);
		Destroy(star);
	}

	IEnumerator SetOpacity(tk2dSprite t)
	{
		float  o = 0.0f;
		while(o <= 1.0)
		{
			t.color = new Color(1.0f, 1.0f, 1.0f, o);
			yield return new WaitForSeconds(0.01f);
			o += 0.03f;
		}
	}

	IEnumerator starAnimation() {

        StartCoroutine(score_counter());
        for(int i  = 1; i <= 3 ; i++)
			{
				if(star_val >= i && allow_click == true)
				{
					GameObject star = transform.FindChild("star_" + i).transform.FindChild("star_active").gameObject;
				
					star.active = true;
					if(SocialHandler.isLocalized == true && SocialHandler.CountryCode == "in")
					{
						StartCoroutine(SetOpacity(star.GetComponent<tk2dSprite>()));
					}
					else
					{
						iTween.ScaleTo(star,iTween.Hash("x",(1),"y",(1),"easeType","easeOutBounce","time",(0.6f)));
					}
					//Partical Effect
					GameObject star_particle = PoolManager.Spawn("CFXM_Firework_"+i);
					StartCoroutine(destroyStars(star_particle));
					star_particle.transform.position = new Vector3(star.transform.position.x, star.transform.position.y, -5.5f);
				
					star_particle = null;
					star = null;
					
					//Music
					if(s_SettingScreen.sound_status == 1){
						if(i == 1)
							audio.PlayOneShot(star_1);
						else if(i == 2)
							audio.PlayOneShot(star_2);
						else if(i == 3)
							audio.PlayOneShot(star_3);
					}
					if(SocialHandler.CountryCode == "in")
					{
						//Scale Jyot
						yield return new WaitForSeconds(0.2f);
						GameObject jyot = transform.FindChild("star_"+i).FindChild("jyot").gameObject;
						jyot.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
						jyot.SetActive(true);
						iTween.ScaleTo(jyot,iTween.Hash("x",1,"y",1,"time",0.3f,"easeType","linear"));
						iTween.RotateBy(jyot.transform.GetChild(0).gameObject,iTween.Hash("x",0, "y",0,"z", (-2.0f), "time", (6f), "loopType", "loop","easeType","linear"));
						jyot = null;
						yield return new WaitForSeconds(0.3f);
					}
					else
					{
						yield return new WaitForSeconds(0.5f);
					}
				}
				else
				{
					if( allow_click == false)
						break;
					
					transform.FindChild("star_"+i).transform.FindChild("star_inactive").gameObject.active = true;
					transform.FindChild("star_"+i).transform.FindChild("star_active").gameObject.active = false;
				}
			}

			//higghest Score Animation
			if(high_score < scr_MC_Play.newScore && hiScoreFlag)
			{
				yield return new WaitForSeconds(0.5f);
				//new best songcell
				if(allow_click == true){
					if(s_SettingScreen.sound_status == 1){
							audio.clip = high_score_sound;
          					audio.Play();
        				}
					
					yield return new WaitForSeconds(0.2f);
					high_Score_image.renderer.enabled = true;
					high_Score_image.transform.FindChild("innerarrow").renderer.enabled = true;
					iTween.ScaleFrom(high_Score_image,iTween.Hash("x",(5),"y",(5),"easeType","linear","time",(0.9f)));
					yield return new WaitForSeconds(0.8f);
					high_Score_image.collider.enabled = true;
					
					//Call shake screen	and particle effect
					if(allow_click == true)
					{
						GameObject highScore_particle = PoolManager.Spawn("LevelComplete-new Best");
						highScore_particle.transform.position = new Vector3(high_Score_image.transform.position.x, high_Score_image.transform.position.y , -5.5f);
						
				          iTween.ShakeRotation(gameObject, iTween.Hash("x",8,"y",8,"z",8,"time",(0.5f)));

                       highScore_particle = null;
               	}
					yield return new WaitForSeconds(0.8f);
				}
				if(audio.isPlaying)
				{
					audio.Stop();
				}
			}
	}

	void text_assign()
	{
		Transform reward_image = transform.FindChild("reward_image");
		//Coin Text
		tk2dTextMesh coinText = reward_image.FindChild("coin_image").FindChild("coin_text").GetComponent<tk2dTextMesh>();
		coinText.text = coins.ToString("#,###0");
		coinText.Commit();
		coinText = null;
		
		//Gem Text
		tk2dTextMesh gemsText = reward_image.FindChild("gems_image").FindChild("gems_text").GetComponent<tk2dTextMesh>();
		gemsText.text = gems.ToString("#,###0");
		gemsText.Commit();
		gemsText = null;
		
		//Energy Text
		if(reward_image.FindChild("energy_image").gameObject.activeSelf)
		{
			tk2dTextMesh energyText = reward_image.FindChild("energy_image").FindChild("energy_text").GetComponent<tk2dTextMesh>();
			energyText.text = "+1";
			energyText.Commit();
			energyText = null;
		}
		//Star Achievement Hint
		if(star_val < 3)
		{
			tk2dTextMesh message_text2 = transform.FindChild("message2").GetComponent<tk2dTextMesh>();
			
			int zombieCount = 0;
			if(SocialHandler.specialMode == string.Empty) {
				zombieCount = s_mainCamera.mlist_zombie[int.Parse(LevelEditor.EditLevel_ID) - 1].zombieCount;
			}
			else {
				zombieCount = s_mainCamera.mlist_zombieSpecialEdition[int.Parse(LevelEditor.EditLevel_ID) - (SocialHandler.specialModeLevel + 1)].zombieCount;
			}
			
			message_text2.text = "Complete Level With " + (scr_MC_Play.ALLOWED_ZOMBIE - zombieCount) + " Zombies Left To Get 3 Stars.";
			message_text2.Commit();
			message_text2 = null;
		}
		else
		{
			tk2dTextMesh message_text2 = transform.FindChild("message2").GetComponent<tk2dTextMesh>();
			message_text2.gameObject.SetActive(false);
		}
		//Skip Attempt hint
		if(scr_CannonMove.skip_power <= -2)
		{
			tk2dTextMesh message_text2 = transform.FindChild("message2").GetComponent<tk2dTextMesh>();
			message_text2.text = "";
			message_text2.Commit();
			message_text2 = null;
		}
		
		//Level Complete
		tk2dTextMesh complete_text = transform.FindChild("complete_text").GetComponent<tk2dTextMesh>();
		if(SocialHandler.specialMode == string.Empty) {
			complete_text.text = "Level " + LevelEditor.EditLevel_ID.ToString() + " Completed";
		}
		else {
			complete_text.text = "Level " + ( int.Parse(LevelEditor.EditLevel_ID) - SocialHandler.specialModeLevel) + " Completed";
		}
		complete_text.Commit();
		complete_text = null;
		reward_image = null;
	}

	IEnumerator score_counter()
	{
		
		if(high_score > 0)
		hiScoreFlag = true;
		
		if(s_SettingScreen.sound_status == 1)
        {
         	audio.clip = score_count_sound;
          	audio.Play();
        }
		if(high_score < scr_MC_Play.newScore)
		{
			float score = scr_MC_Play.newScore;
			score = score / 10;
			
			for(float i = 0; i <= scr_MC_Play.newScore ; i+= score)
			{
				score_text.text = i.ToString("#,###0");
				score_text.Commit();
				
				high_score_text.text = i.ToString("#,###0");
				high_score_text.Commit();
				
				if(allow_click == false)
				{
					yield return new WaitForSeconds(0.3f);
					if(audio.isPlaying)
					{
						audio.Stop();
					}
					break;
				}
				else
				{
				yield return new WaitForSeconds(0.14f);
				}
			}
		
			score_text.text = scr_MC_Play.newScore.ToString("#,###0");;
			score_text.Commit();
			
			high_score_text.text = scr_MC_Play.newScore.ToString("#,###0");;
			high_score_text.Commit();

		}
		else
		{
			float score = high_score;
			score = score / 10;
			
			for(float i = 0; i <= high_score ; i+= score)
			{
				// HIGH SCORE TEXT MIGHT STILL EXCEED SCORE TEXT
				if(i <= scr_MC_Play.newScore)
				{
					score_text.text = i.ToString("#,###0");
					score_text.Commit();
				}
				
				high_score_text.text = i.ToString("#,###0");
				high_score_text.Commit();
				if(allow_click == false)
				{
					yield return new WaitForSeconds(0.3f);
					if(audio.isPlaying)
					{
						audio.Stop();
					}
					break;
				}
				else
				{
				yield return new WaitForSeconds(0.14f);
				}
			}
			
			//score updation
			score_text.text = scr_MC_Play.newScore.ToString("#,###0");;
			score_text.Commit();
			
			high_score_text.text = high_score.ToString("#,###0");;
			high_score_text.Commit();
		}

		high_score_text = null;
		score_text = null;
				
	}

	void select_Data()
	{
		dbcmd = s_mainCamera.dbcon.CreateCommand();
		string sqlQuery = "SELECT totalRetry,levelScore,levelTime,levelBestTime,totalStar FROM "+table_name+" WHERE id = @id";
        dbcmd.CommandText = sqlQuery;
		addParameter(dbcmd, "@id", int.Parse(LevelEditor.EditLevel_ID));
        reader = dbcmd.ExecuteReader();
        while (reader.Read())
        {	
			totalRetry_Count = reader.GetInt32(0);
			high_score = reader.GetInt32(1);
			levelTime = reader.GetFloat(2);
			BestTime = reader.GetFloat(3);
			total_star = reader.GetInt16(4);
        }
		dbcmd.Dispose();
        dbcmd = null;
        reader.Close();
        reader = null;
		sqlQuery = null;
		
		if(BestTime == 0.0f || BestTime > current_Time)
		{
			BestTime = current_Time;
		}
		if(levelTime > current_Time)
		{
			current_Time = levelTime;
		}
		//If Played First time
		if(high_score == 0)
		{
			SocialHandler.FLURRYHALPER( "Levels - Episode " + Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20),"5_Level_Complete_First_Time","Level-" + LevelEditor.EditLevel_ID);
		}
		insert_Data();
	}

	void insert_Data()
	{
		dbcmd = s_mainCamera.dbcon.CreateCommand();
		
		string sqlQuery;
		int star_count = 0;
		if(total_star > star_val)
			star_count = total_star;
		else
			star_count = star_val;

		if(high_score > scr_MC_Play.newScore)
		{
			sqlQuery = "UPDATE " + table_name + " SET levelScore = @levelScore,levelTime = @levelTime,levelBestTime = @levelBestTime,totalStar = @totalStar WHERE id = @id";
			addParameter(dbcmd, "@levelScore", high_score);
			if(SocialHandler.specialMode == string.Empty) {
				//HighScore updation for cloud
				StartCoroutine(Camera.main.GetComponent<CloudDataController>().UpdateLevelData(
				int.Parse(LevelEditor.EditLevel_ID),
				1,
				star_count,
				high_score,
				BestTime
				));
			}
		}
		else
		{
			sqlQuery = "UPDATE " + table_name + " SET levelScore = @levelScore,levelTime = @levelTime,levelBestTime = @levelBestTime,totalStar = @totalStar WHERE id = @id";
			addParameter(dbcmd, "@levelScore", scr_MC_Play.newScore);
			if(SocialHandler.specialMode == string.Empty) {
				//HighScore updation for cloud
				StartCoroutine(Camera.main.GetComponent<CloudDataController>().UpdateLevelData(
				int.Parse(LevelEditor.EditLevel_ID),
				1,
				star_count,
				scr_MC_Play.newScore,
				BestTime
				));
			}
		}

		dbcmd.CommandText = sqlQuery;
		addParameter(dbcmd, "@levelTime", current_Time);
		addParameter(dbcmd, "@levelBestTime", BestTime);
		addParameter(dbcmd, "@totalStar", star_count);
		addParameter(dbcmd, "@id", int.Parse(LevelEditor.EditLevel_ID));
        dbcmd.ExecuteReader();
		dbcmd.Dispose();
        dbcmd = null;
        sqlQuery = null;							
		update_Data();
	}

	void update_Data()
	{
		int status = 0;
		//Check For next Level Status
		dbcmd = s_mainCamera.dbcon.CreateCommand();
		string sqlQuery = "SELECT status FROM "+table_name+" WHERE id = @id";
        dbcmd.CommandText = sqlQuery;
		addParameter(dbcmd, "@id", int.Parse(LevelEditor.EditLevel_ID) + 1);
        reader = dbcmd.ExecuteReader();
        while (reader.Read())
        {	
			//check for Level Status
			if(reader.GetInt32(0) == 0)
			{
				status = 0;
			}
			else
			{
				status = 1;	
			}
        }
		dbcmd.Dispose();
        dbcmd = null;
        sqlQuery = null;
        reader.Close();
        reader = null;
		
		if(status == 0)
		{
			
			//check for episod unlock and settings

			if(int.Parse(LevelEditor.EditLevel_ID) == ( Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20) * 20) && int.Parse(LevelEditor.EditLevel_ID) != s_mainCamera.lastLevel && PlayerPrefs.GetInt("episod_" + ( Mathf.CeilToInt( float.Parse(LevelEditor.EditLevel_ID)/ 20) + 1) + "_status", 0) == 0)
			{
				if(SocialHandler.specialMode == string.Empty) {
					PlayerPrefs.SetInt("last_level_reached",int.Parse(LevelEditor.EditLevel_ID));
					PlayerPrefs.SetInt("last_unlocked_level",int.Parse(LevelEditor.EditLevel_ID));
				}
			}
			else
			{
				dbcmd = s_mainCamera.dbcon.CreateCommand();
			    string query = "UPDATE "+table_name +" set status = 1 WHERE id = @id";
				dbcmd.CommandText = query;
				addParameter(dbcmd, "@id", int.Parse(LevelEditor.EditLevel_ID) + 1);
				dbcmd.ExecuteReader();
				dbcmd.Dispose();
				dbcmd = null;
				query = null;
				
				if(SocialHandler.specialMode == string.Empty) {
					if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 1 || int.Parse(LevelEditor.EditLevel_ID) % 20 != 0) {
						PlayerPrefs.SetInt("last_unlocked_level",int.Parse(LevelEditor.EditLevel_ID) + 1);
					}else{
						PlayerPrefs.SetInt("last_unlocked_level",int.Parse(LevelEditor.EditLevel_ID));
					}
				}
			}
			nextStatus = 0;
		}
		else
		{
			if(SocialHandler.specialMode == string.Empty) {
				//check for episod unlock and settings
				if(int.Parse(LevelEditor.EditLevel_ID) == ( Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20) * 20) && int.Parse(LevelEditor.EditLevel_ID) != s_mainCamera.lastLevel && PlayerPrefs.GetInt("episod_" + ( Mathf.CeilToInt( float.Parse(LevelEditor.EditLevel_ID)/ 20) + 1) + "_status", 0) == 0)
				{
					PlayerPrefs.SetInt("last_level_reached",int.Parse(LevelEditor.EditLevel_ID));
					PlayerPrefs.SetInt(" ",int.Parse(LevelEditor.EditLevel_ID));
				}
				else
				{
					nextStatus = 1;
				}
			}
		}
		
		if(int.Parse(LevelEditor.EditLevel_ID) % 20 == 0 && PlayerPrefs.GetInt("episod_" + (Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20) + 1) + "_status", 0) == 0 && SocialHandler.specialMode == string.Empty)
			{
				PlayerPrefs.SetInt("last_level_reached", int.Parse(LevelEditor.EditLevel_ID));				
				PlayerPrefs.SetInt("last_unlocked_level", int.Parse(LevelEditor.EditLevel_ID));
			}
		getTotalStar();
	}
	
	void getTotalStar() {
		
		int episode_no = 0;                                      
		int episode_end = 0;
		if(SocialHandler.specialMode == string.Empty) {
			episode_no = s_menu.episod_no;
			episode_end = 20 * s_menu.episod_no;
		}
		else {
			episode_no = 0;
			episode_end = SocialHandler.specialModeLevel + 20;
		}
		
		int episode_start = episode_end - 19;
		dbcmd = s_mainCamera.dbcon.CreateCommand();
		string query;
		if(episode_no == 1){
			query = "SELECT SUM(totalStar),SUM(levelScore) FROM " + table_name + " where id <= @episodeEnd AND id >= @episodeStart";
		}
		else {
			query = "SELECT SUM(totalStar) FROM " + table_name + " where id <= @episodeEnd AND id >= @episodeStart";
		}
		dbcmd.CommandText = query;
		addParameter(dbcmd, "@episodeEnd", episode_end);
		addParameter(dbcmd, "@episodeStart", episode_start);
		reader = dbcmd.ExecuteReader();
		while(reader.Read()){
			star_sum_val = reader.GetInt32(0);
			
			s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20);
			PlayerPrefs.SetInt("episod_" + episode_no + "_star",reader.GetInt32(0));
			if(episode_no == 1){
				episod1Score = reader.GetInt32(1);
			}
		}
		dbcmd.Dispose();
		dbcmd = null;
		reader.Close();
		reader = null;
	}
	
	void Update () {
		if(Input.touchCount > 0)
        	{
          		Touch touch = Input.GetTouch(0);
          		if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
          		{
            		Ray ray = Camera.main.ScreenPointToRay(touch.position);
            		RaycastHit hit;
            		if (Physics.Raycast(ray, out hit))
            		{
              			if (hit.transform.tag == "GUI_Button")
              			{
						StartCoroutine(touch_handler(hit.transform.gameObject));
            			}
					}
				}
			}
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			 	allow_click = false;
			 	scr_MC_Play.level_complete_called = 0;
			 	if(GameObject.Find("LevelComplete-new Best(Clone)0") != null)
		        {
		            Destroy(GameObject.Find("LevelComplete-new Best(Clone)0"));
				}
			 	StartCoroutine(onCloseCall());
		}
	}
    void OnGUI()
    {
    }

    IEnumerator callEpisodeUnlock(bool doNeedConfirmation){

		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps",gameObject);
		yield return new WaitForSeconds(0.3f);
		
		scr_MC_Play.game_mode = 0;
		
		//Gameplay_Top Reset
		GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
		gameplay_top.SetActiveRecursively(false);
		gameplay_top.active = true;
		
		s_touch_handler.openPopupTime = 0.3f;
		if(!doNeedConfirmation || PlayerPrefs.GetInt("EpisodeInAppDone",0) == 1) {
			s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20) + 1;
			GameObject newEpisodUnlocked = (GameObject)Instantiate(Resources.Load("prefab/episodUnlocked"));
			Camera.main.SendMessage("OpenPopUps",newEpisodUnlocked);
			newEpisodUnlocked = null;
		}
		else {
			PlayerPrefs.SetInt("last_played_level",int.Parse(LevelEditor.EditLevel_ID));
			GameObject labPassPopUp = (GameObject) Instantiate(Resources.Load("prefab/labPass_pop_up_New"));
			Camera.main.SendMessage("OpenPopUps",labPassPopUp);
			labPassPopUp = null;
		}

        //Bottom Menu Active
		GameObject.Find("menu").transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
		GameObject.Find("menu").transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
		GameObject.Find("menu").transform.FindChild("main_screen").gameObject.SetActiveRecursively(true);
		episod_unlocked = false;
	
	}
	
	void reassignData() {
		 	allow_click = true;
		 	for(int i  = 1; i <= 3 ; i++)
			{
				if(star_val >= i)
				{
					Transform child = transform.FindChild("star_"+ i);
					
					child.FindChild("star_active").gameObject.active = true;
					child.FindChild("star_active").localScale = new Vector3(1, 1, 1);

					child.FindChild("star_inactive").gameObject.active = false;
					if(SocialHandler.isLocalized == true && SocialHandler.CountryCode == "in")
					{
						StartCoroutine(SetOpacity(child.FindChild("star_active").GetComponent<tk2dSprite>()));
						transform.FindChild("star_"+ i).transform.FindChild("jyot").gameObject.SetActive(true);
						transform
							.FindChild("star_"+ i)
							.transform
							.FindChild("jyot")
							.localScale = Vector3.one;
					}
			    }
				else
				{
					transform.FindChild("star_"+ i).transform.FindChild("star_active").gameObject.active = false;
					transform.FindChild("star_"+ i).FindChild("star_inactive").gameObject.active = true;
                }
			}
			if(high_score < scr_MC_Play.newScore && hiScoreFlag)
			{
				high_Score_image.renderer.enabled = true;
				high_Score_image.collider.enabled = true;
				high_Score_image.transform.FindChild("innerarrow").renderer.enabled = true;
			} 
	}
	
	IEnumerator touch_handler(GameObject Btn) {
		
		scr_MC_Play.level_complete_called = 0;
		
		if(GameObject.Find("LevelComplete-new Best(Clone)0") != null)
		{
			Destroy(GameObject.Find("LevelComplete-new Best(Clone)0"));
		}
		
		if( Btn.name == "btn_next" && allow_click == true )
		{	
			allow_click = false;
			Btn.animation.Stop();
			iTween.PunchScale(Btn,iTween.Hash("x",(0.8f),"y",(-0.8f),"easeType","linear","time",(1.0f)));
			if(s_SettingScreen.sound_status == 1){
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);
			GC_Collect();
			yield return new WaitForSeconds(0.2f);
			
			StartCoroutine(onNextCall());
		}
		else if( Btn.name == "btn_retry" && allow_click == true )
		{
			SocialHandler.FLURRYHALPER( "Levels - Episode " + Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20),"4_Level_Retry","Level-" + completedLevel);
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",(0.8f),"y",(-0.8f),"easeType","linear","time",(1.0f)));
			if(s_SettingScreen.sound_status == 1)
	        {
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);
			if(audio.isPlaying){
				audio.Stop();
			}
			GC_Collect();
			yield return new WaitForSeconds(0.2f);
			
			StartCoroutine(onRetryCall());
		}
		else if( Btn.name == "btn_close" && allow_click == true )
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",(0.8f),"y",(-0.8f),"easeType","linear","time",(1.0f)));
			if(s_SettingScreen.sound_status == 1)
	        {
				audio.PlayOneShot(tap_sound);
				Camera.main.audio.volume = 1.0f;
			}
			yield return new WaitForSeconds(0.5f);
			if(audio.isPlaying){
				audio.Stop();
			}
			StartCoroutine(onCloseCall());
		}
		if( Btn.name == "banner1" && allow_click == true )
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",(0.8f),"y",(-0.8f),"easeType","linear","time",(1.0f)));
			if(s_SettingScreen.sound_status == 1)
	        {
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);
			Application.OpenURL(s_mainCamera.Banner_URL);
			allow_click = true;
		}
		else if( Btn.name == "btn_shop" && allow_click == true )
		{
			if(s_SettingScreen.sound_status == 1){
				audio.PlayOneShot(tap_sound);
			}
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",(0.8f),"y",(-0.8f),"easeType","linear","time",(1.0f)));
			if(PlayerPrefs.GetInt("ZPReload",0) > 0)
			{
				yield return new WaitForSeconds(0.5f);
				if(audio.isPlaying)	{
					audio.Stop();
				}
				PlayerPrefs.SetString("shopVisit_Type", "natural");
				iTween.MoveTo(gameObject, iTween.Hash("x",-20f, "time",(0.3f),"easeType","easeInBack"));
				ShopDetails_Weapon.last_Screen = "zombie_Completed";
				yield return new WaitForSeconds(0.3f);
				GameObject zombie_shop = (GameObject)Instantiate(Resources.Load("prefab/zombie_shop"));
				zombie_shop.SendMessage("offerCheck");
				Camera.main.SendMessage("OpenPopUps",zombie_shop);
				
				zombie_shop = null;
				
			}
			else
			{
				
				yield return new WaitForSeconds(0.5f);
				iTween.MoveTo(gameObject,iTween.Hash("x",(-20),"easeType","linear","ignoretimescale",true,"time",(0.2f)));
				
				yield return new WaitForSeconds(0.3f);
				if(audio.isPlaying)
				{
					audio.Stop();
				}
				
				//close zombie Completed popup and open alert popup
				ShopDetails_Weapon.purchaseFailed = false;
				GameObject alert = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				alert.AddComponent<s_closeZombieShop>();
				s_touch_handler.openPopupTime = 0.3f;
				ShopDetails_Weapon.last_Screen = "zombie_Completed";
				Camera.main.SendMessage("OpenPopUps",alert);
			}
		}
		else if( Btn.name == "btn_home" && allow_click == true )
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",(0.8f),"y",(-0.8f),"easeType","linear","time",(1.0f)));
			if(s_SettingScreen.sound_status == 1){
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);
			
			if(PlayerPrefs.GetInt("gotFreePower") == 1) {
				PlayerPrefs.SetInt("gotFreePower",0);
				PlayerPrefs.SetString("FreeRetryTime",System.DateTime.Now.ToBinary().ToString());
			}
			
			GC_Collect();
			StartCoroutine(onHomeCall());
		}
		else if( Btn.name == "btn_FB_Friend" && allow_click == true )
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",(0.8f),"y",(-0.8f),"easeType","linear","time",(1.0f)));
			if(s_SettingScreen.sound_status == 1){
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);
			if(s_mainCamera.isInternetAvailable() == true){
				h_FBLoadData.FB_lastScreen = "levelComplete";
				GameObject.Find("menu").SendMessage("FBLevelComplete");
			} else {
				iTween.MoveTo(gameObject,iTween.Hash("x",(-20),"easeType","linear","ignoretimescale",true,"time",(0.2f)));
				yield return new WaitForSeconds(0.3f);
				
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.AddComponent<s_closeZombieShop>();
				s_touch_handler.openPopupTime = 0.3f;
				ShopDetails_Weapon.last_Screen = "FB_zombie_Completed";
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
		else if(Btn.name == "FB_Share_Score" && allow_click == true)
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",(0.8f),"y",(-0.8f),"easeType","linear","time",(1.0f)));
			if(s_SettingScreen.sound_status == 1){
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);
			if(s_mainCamera.isInternetAvailable() == true){
				h_FBLoadData.FB_lastScreen = "levelComplete";
				GameObject.Find("menu").SendMessage("Facebook_LevelCom_highScore",star_val ,SendMessageOptions.RequireReceiver);
				Btn.collider.enabled = false;
			} else {
				iTween.MoveTo(gameObject,iTween.Hash("x",(-20),"easeType","linear","ignoretimescale",true,"time",(0.2f)));
				yield return new WaitForSeconds(0.3f);
				
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.AddComponent<s_closeZombieShop>();
				s_touch_handler.openPopupTime = 0.3f;
				ShopDetails_Weapon.last_Screen = "FB_zombie_Completed";
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
	}
	
	void setBool(){
		allow_click = true;
		if(btnClickName != null && btnClickName.Length > 0){
			StartCoroutine(btnClickName);
			btnClickName = string.Empty;
			h_FBLoadData.FB_lastScreen = string.Empty;
		}
	}
	//Handling condition for review Boxes
	//Star in RAW
	void checkConditions()
	{
		GameObject menu_btn = GameObject.Find("menu").transform.FindChild("main_screen").gameObject;
		if(s_level_failed.resetConditions == 1)
		{
			if(levelsInARaw < 50)
			{
				levelsInARaw =  0;
			}
			menu_btn.GetComponent<s_menu>().starsInaRaw = 0;
			FBPostStar = 0;
		}
		//Star in RAW
		if(short.Parse(LevelEditor.EditLevel_ID) > 15)
		{
			if(star_val == 3 && continuousStar == 0)
			{
				menu_btn.GetComponent<s_menu>().starsInaRaw += 1;
				if(menu_btn.GetComponent<s_menu>().starsInaRaw >= 5 && continuousStar == 0)
				{
					condition_checked = true;
					menu_btn.GetComponent<s_menu>().starsInaRaw = 0;
					continuousStar = 1;
				}
			}
			else
				menu_btn.GetComponent<s_menu>().starsInaRaw = 0;
		}
		//FB_Post Star Count.
		if(s_mainCamera.isInternetAvailable() == true && fbModule.userLoggedIn() == true && star_val == 3 && FBPostStar < 10 && SocialHandler.specialMode == string.Empty) 
		{
			FBPostStar++;
			if(FBPostStar >= 10)
			{
				//Update Flurry
				SocialHandler.FLURRYHALPER( "Open Graph FB", "Open_FB_Con_3_Complete_10_Levels_with_3_Stars", "Count"); //Count
				SocialHandler.FLURRYHALPER( "Open Graph FB", "Open_FB_Con_3_Complete_10_Levels_with_3_Stars", LevelEditor.EditLevel_ID); //Level Name

				
				postLevelCompleteGraphStory(true);
				
				double oldTimeStamp = double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0"));
				if(fbModule.getLocalTimeStamp() >= oldTimeStamp)
				{
					//Update Flurry
					SocialHandler.FLURRYHALPER( "Open Graph FB", "Open_FB_Con_3_Complete_10_Levels_with_3_Stars", "Post");
				}
			}
		}
		else if(star_val < 3) {
			FBPostStar = 0;
		}
		//hidden_star_trph_mgmnt
		if(levelsInARaw < 70 && int.Parse(LevelEditor.EditLevel_ID) >= 20)
		{
			levelsInARaw ++;
			if(levelsInARaw >= 15 && int.Parse(LevelEditor.EditLevel_ID) >= 34)
			{
				condition_checked = true;
				levelsInARaw = 100;
			}
		}
	}
	
	void popupsFlow()
	{
		if(s_mainCamera.isInternetAvailable()) {
		//If review not be given
			if(PlayerPrefs.GetInt("DoneReview") == 0)
			{
				StartCoroutine("callRateUs");
			}
			else if(!fbModule.userLoggedIn())
			{
				StartCoroutine("callFB");
			}
			else{
				StartCoroutine("defaultCase");
			}
		}else{
			StartCoroutine("defaultCase");
		}
	}
	
	IEnumerator defaultCase()
	{
		Camera.main.SendMessage("ClosePopUps",gameObject);
		yield return new WaitForSeconds(0.3f);
		GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
		power_screen.SetActiveRecursively(true);
		power_screen.SendMessage("checkForPowerUnlock");
		Camera.main.SendMessage("OpenPopUps",power_screen);
		power_screen = null;
	}
	
	IEnumerator callRateUs()
	{
		Camera.main.SendMessage("ClosePopUps",gameObject);
		yield return new WaitForSeconds(0.3f);
		s_CBlevelCompleted.socialPopup = string.Empty;
		GameObject review = (GameObject)Instantiate(Resources.Load("prefab/review_Game"));
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps",review);
		review = null;
	}
	
	IEnumerator callhalloweCompleted()
	{
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps",gameObject);
		yield return new WaitForSeconds(0.3f);
		s_CBlevelCompleted.socialPopup = string.Empty;
		s_touch_handler.openPopupTime = 0.3f;
		GameObject episod_locked = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
		episod_locked.AddComponent<s_halloweenCompleted>();
		episod_locked = null;
	}
	
	IEnumerator callhalloweenPopUp()
	{
		Camera.main.SendMessage("ClosePopUps",gameObject);
		yield return new WaitForSeconds(0.3f);
		s_CBlevelCompleted.socialPopup = string.Empty;
		s_touch_handler.openPopupTime = 0.3f;
		GameObject episod_locked = (GameObject)Instantiate(Resources.Load("prefab/authorizePopUp"));
		episod_locked.AddComponent<LabUnlock>();
		episod_locked.GetComponent<LabUnlock>().halloweenPopUp = "onLevelComplete";
		Camera.main.SendMessage("OpenPopUps",episod_locked);
		episod_locked = null;
	}
	IEnumerator CallGPlus()
	{
		StartCoroutine(defaultCase());
		yield return new WaitForSeconds(0.0f);
	}

	IEnumerator callGPGS()
	{
		Camera.main.SendMessage("ClosePopUps",gameObject);
		yield return new WaitForSeconds(0.3f);
		s_CBlevelCompleted.socialPopup = string.Empty;
		GameObject SignIn = (GameObject)Instantiate(Resources.Load("prefab/SocialPopups/SocialConnect"));
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps",SignIn);
		SignIn = null;
	} 
	
	IEnumerator callFB()
	{
		Camera.main.SendMessage("ClosePopUps",gameObject);
		yield return new WaitForSeconds(0.3f);
		
		h_FBLoadData.FB_lastScreen = "levelCompleteNext";
		GameObject.Find("menu").SendMessage("Facebook_LoginPage");
	}
	
	IEnumerator callLessGorePopUp()
	{
		lessGorePopupShowed = 1;
		Camera.main.SendMessage("ClosePopUps",gameObject);
		yield return new WaitForSeconds(0.3f);
		s_CBlevelCompleted.socialPopup = string.Empty;
		GameObject lessGore = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
		lessGore.AddComponent<s_lessgorePopup>();
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps",lessGore);
		lessGore = null;
	}
	
	IEnumerator onNextCall() {
		
		allow_click = false;
		
		//If last played level is a last level
		if(int.Parse(LevelEditor.EditLevel_ID) == s_mainCamera.lastLevel && PlayerPrefs.GetInt("last_level_reached",1) == s_mainCamera.lastLevel)
		{
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",gameObject);
			yield return new WaitForSeconds(0.3f);
			GameObject allLevelComplete = (GameObject)Instantiate(Resources.Load("prefab/allLevelComplete"));
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps",allLevelComplete);
			allLevelComplete = null;
		}
		else
		{
			//Score And Time Initialize
			scr_MC_Play.zombiTarget = 0;
			scr_MC_Play.newScore = 0;
			scr_MC_Play.maxScore = 0;
			ZPTemp = PlayerPrefs.GetInt("ZombiePack",0);

		if(int.Parse(LevelEditor.EditLevel_ID) == SocialHandler.specialModeLevel + 20 && SocialHandler.specialMode != string.Empty)
		{
				StartCoroutine(callhalloweCompleted());
		}
		else if(!LabUnlock.doNeedLabConfirmation() || SocialHandler.specialMode != string.Empty) {
			//New Level Set
			LevelEditor.EditLevel_ID = (int.Parse(LevelEditor.EditLevel_ID) + 1).ToString();

			s_touch_handler.openPopupTime = 0.3f;
			s_touch_handler.closePopupTime = 0.3f;

            if (s_mainCamera.energy > 0)
            {
                if (s_CBlevelCompleted.socialPopup == "review")
                {
                    StartCoroutine("callRateUs");
                }
                else if (s_CBlevelCompleted.socialPopup == "halloweenPopUp")
                {
                    StartCoroutine(callhalloweenPopUp());
                }
                else if (condition_checked)
                {
                    popupsFlow();
                    condition_checked = false;
                }
                else if (int.Parse(LevelEditor.EditLevel_ID.ToString()) - 1 == 12 && lessGorePopupShowed == 0 && PlayerPrefs.GetInt("BloodStatus", 0) == 1)
                {
                    StartCoroutine(callLessGorePopUp());
                }
                else
                {
                   StartCoroutine("defaultCase");
				}
			}
			else if(PlayerPrefs.GetString("ReloadEnergy") == null || PlayerPrefs.GetString("ReloadEnergy") == string.Empty)
			{
				Camera.main.SendMessage("ClosePopUps",gameObject);
				yield return new WaitForSeconds(0.4f);
				k_ReloadFreeEnergyScript.lastScreen = "level_completed";
				GameObject reload = (GameObject)Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
				Camera.main.SendMessage("OpenPopUps",reload);
				
				PlayerPrefs.SetString("ReloadEnergy","true");
				reload = null;
			}
			else
			{
				Camera.main.SendMessage("ClosePopUps",gameObject);
				yield return new WaitForSeconds(0.4f);
				s_energy_pop_up.lastScreen = "level_completed";
				PlayerPrefs.SetString("energyIAPLocation","Level Completed");
				
				GameObject energy_pop_up = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
				Camera.main.SendMessage("OpenPopUps",energy_pop_up);
				energy_pop_up = null;
				
			}
			GetComponent<s_level_completed> ().enabled = false;
		}
		else
		{
			if(int.Parse(LevelEditor.EditLevel_ID) == 20 && PlayerPrefs.GetInt("last_level_reached",1) == 20 && PlayerPrefs.GetInt("episod_2_status",0) == 0)
			{
				episod_unlocked = true;
				PlayerPrefs.SetInt("active_episod",2);
				PlayerPrefs.SetInt("last_played_level",20);
				PlayerPrefs.SetInt("episodToUnlock",2);
				s_menu.episod_unlocked = true;
				StartCoroutine(callEpisodeUnlock(false));
			}
			else
			{
				StartCoroutine(callEpisodeUnlock(true));
			}
		}// end of else to check last level
	}
	}
	
	IEnumerator onRetryCall() {
		
		//Score And Time Initialize
		scr_MC_Play.zombiTarget = 0;
		scr_MC_Play.newScore = 0;
		scr_MC_Play.maxScore = 0;
		s_touch_handler.openPopupTime = 0.3f;
		s_touch_handler.closePopupTime = 0.3f;
		allow_click = false;
		
		
		if(s_mainCamera.energy > 0)
		{
			StartCoroutine("defaultCase");

            foreach (goals G in s_mainCamera.mlist_notCompletedGoals)
			{
				if(G.shortName == "3stars" &&  G.currentValue < G.limit && G.status == 0)
				{
					G.currentValue = 0;
				}
			}
		}
		else if(PlayerPrefs.GetString("ReloadEnergy") == null || PlayerPrefs.GetString("ReloadEnergy") == string.Empty)
		{
			Camera.main.SendMessage("ClosePopUps",gameObject);
			yield return new WaitForSeconds(0.4f);
			GameObject reload = (GameObject)Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
			Camera.main.SendMessage("OpenPopUps",reload);
			
			k_ReloadFreeEnergyScript.lastScreen = "level_completed";
			reload = null;
			
			PlayerPrefs.SetString("ReloadEnergy","true");
			
			
			foreach (goals G in s_mainCamera.mlist_notCompletedGoals)
			{
				if(G.shortName == "3stars" &&  G.currentValue < G.limit && G.status == 0)
				{
					G.currentValue = 0;
				}
			}
		}
		else
		{
			Camera.main.SendMessage("ClosePopUps",gameObject);
			yield return new WaitForSeconds(0.4f);
			s_energy_pop_up.lastScreen = "level_completed";
			PlayerPrefs.SetString("energyIAPLocation","Level Completed");
			
			GameObject energy_pop_up = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
			Camera.main.SendMessage("OpenPopUps",energy_pop_up);
			energy_pop_up = null;
		}
		
	GetComponent<s_level_completed> ().enabled = false;
	}
	
	IEnumerator onCloseCall() {

		if(s_mainCamera.isInternetAvailable() == true && fbModule.userLoggedIn() == true)
		{
			Camera.main.SendMessage("getFriendsData");
		}
		
		if(PlayerPrefs.GetInt("gotFreePower") == 1) {
				PlayerPrefs.SetInt("gotFreePower",0);
				PlayerPrefs.SetString("FreeRetryTime",System.DateTime.Now.ToBinary().ToString());
		}
		
		if(PlayerPrefs.GetInt("ZPIntroducesLevel",0) > 0)
		PlayerPrefs.SetInt("ZPIntroducesLevel",0);
		
		allow_click = false;
		
		s_levelPower.levelPower_Active = false;
		GC_Collect();
		
		s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
		
		yield return new WaitForSeconds(0.2f);
		
		
		scr_MC_Play.zombiTarget = 0;
		scr_MC_Play.newScore = 0;
		scr_MC_Play.maxScore = 0;
	
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage("ClosePopUps",gameObject);
		
		//Gameplay_Top Reset
		scr_MC_Play.game_mode = 0;
		GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
		gameplay_top.SetActiveRecursively(false);
		gameplay_top.active = true;
		
		s_menu_scroll.pop_up_Flag = false;
		s_level_lock.level_flag = true;
		s_menu_scroll.do_click = 0;
		
		GameObject menu = GameObject.Find("menu").gameObject;
		menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
		menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
		GameObject level_Screen = menu.transform.FindChild("level_screen").gameObject;
		level_Screen.SetActiveRecursively(true);
				
		level_Screen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
		level_Screen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
		GetComponent<s_level_completed> ().enabled = false;
		level_Screen = null;
		menu = null;
		gameplay_top = null;
	}
	
	IEnumerator onHomeCall() {
		
		s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
		
		s_menu_scroll.menu_flag = true;
		
		allow_click = false;
		yield return new WaitForSeconds(0.5f);
	
		scr_MC_Play.zombiTarget = 0;
		scr_MC_Play.newScore = 0;
		scr_MC_Play.maxScore = 0;
	
		//Gameplay_Top Reset
		scr_MC_Play.game_mode = 0;
		GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
		gameplay_top.SetActiveRecursively(false);
		gameplay_top.active = true;
		
		s_menu.episod_rays = true;
		
		GameObject menu = GameObject.Find("menu").gameObject;
		menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
		menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
		GameObject main_Screen = menu.transform.FindChild("main_screen").gameObject;
		main_Screen.SetActiveRecursively(true);
		
		if(s_menu.episod_unlocked == true){
			
			s_menu_scroll.pop_up_Flag = false;
			s_menu_scroll.do_click = 0;
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",gameObject);
			GameObject episodUnlock = (GameObject)Instantiate(Resources.Load("prefab/episodUnlocked"));
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps",episodUnlock);
			episodUnlock = null;
		}
		else
		{
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps",gameObject);
			main_Screen.GetComponent<s_menu>().enabled = true;
			main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
			yield return new WaitForSeconds(0.3f);
			s_menu_scroll.pop_up_Flag = false;
			s_menu_scroll.do_click = 0;
		}
	}

	void checkGoal()
	{
		if(s_mainCamera.mlist_notCompletedGoals != null)
		{
			foreach(goals G in s_mainCamera.mlist_notCompletedGoals)
			{
			if(G.shortName == "3stars" &&  G.currentValue < G.limit && G.status == 0 && total_star == 0)
			{
				if(star_val == 3)
							{
								G.currentValue++;
								if(G.currentValue >= G.limit)
								{
									Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
									break;
								}
							}
							else
							{
								G.currentValue = 0;
							}
						}
			else if(G.shortName == "breakHiScore" && G.currentValue  < G.limit && G.status == 0)
			{
				if(hiScoreFlag && G.currentValue < G.limit)
				{
				G.currentValue++;
				if(G.currentValue >= G.limit)
				{
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
					break;
				}
				}
			}
			else if(G.shortName == "hiScore55" && G.status == 0)
			{
				if(int.Parse(LevelEditor.EditLevel_ID)  == 55 && scr_MC_Play.newScore >= 5555)
				{
					G.currentValue = G.limit;
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
					break;
				}
			}
			else if(G.shortName == "hiScore99" && G.status == 0)
			{
				if(int.Parse(LevelEditor.EditLevel_ID)  == 99 && scr_MC_Play.newScore >= 9999)
				{
					G.currentValue = G.limit;
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
					break;
				}
			}
			else if(G.shortName == "episodStar1" &&  G.currentValue < G.limit && G.status == 0)
			{
				G.currentValue = PlayerPrefs.GetInt("episod_1_star",0);
				if(G.currentValue >= G.limit)
				{
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
						break;
					}
			}
			else if(G.shortName == "episodScore1" &&  G.currentValue < G.limit && G.status == 0)
			{
				G.currentValue = int.Parse(episod1Score.ToString()); 
				if(G.currentValue >= G.limit)
				{
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
						break;
					}
			}
			else if(G.shortName == "GP_LC_Exact_Power_2")
			{
				if(G.currentValue == 2)
				{
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
				}
				else
				{
					G.currentValue = 0;
				}
			}
			else if(G.shortName.Contains("GP_SaveZ"))
			{
				G.currentValue = G.currentValue + scr_CannonMove.TotalZombies;
				if(G.currentValue >= G.limit)
				{
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
					break;
				}
			}
			else if(G.shortName == "GP_LC_DifZ")
			{
				int count = 0;
						for(int u = 0;u < scr_MC_Play.zombieTypes.Count;u++) {
							for(int j = 0;j < scr_MC_Play.zombieTypes.Count;j++) {
								if(u!=j && scr_MC_Play.zombieTypes[u] == scr_MC_Play.zombieTypes[j]){
									count++;
								}
							}
						}
						if(count == 0)
						{
							Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
							scr_MC_Play.zombieTypes.Clear();
							scr_MC_Play.zombieTypes = null;
						}	
			}
			else if(G.shortName == "GP_LC12Z_10")
			{
				if(scr_CannonMove.TotalZombies == 0)
				{
					string str = PlayerPrefs.GetString("LC12Zombies_10","0");
					
					List<int> listNumbers = str.Split(',').Select(str_ => int.Parse(str_)).ToList();
					if(!listNumbers.Contains(int.Parse(LevelEditor.EditLevel_ID)))
					{
						listNumbers.Add(int.Parse(LevelEditor.EditLevel_ID));
						str = null;
						str = string.Join(",", listNumbers.Select(x => x.ToString()).ToArray());
						PlayerPrefs.SetString("LC12Zombies_10",str);
						G.currentValue = listNumbers.Count -1 ;
						if(G.currentValue == G.limit)
						{
							Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
						}
					}
					str = null;
					listNumbers.Clear();
					listNumbers = null;
				}
			}
			else if(G.shortName == "GP_LC_Z=W_3" && scr_MC_Play.ALLOWED_ZOMBIE - scr_CannonMove.TotalZombies == scr_MC_Play.TOTALTARGETS )
			{
				string str = PlayerPrefs.GetString("LC_Z=W_3","0");
				
				List<int> listNumbers = str.Split(',').Select(str_ => int.Parse(str_)).ToList();
				
				if(!listNumbers.Contains(int.Parse(LevelEditor.EditLevel_ID)))
				{
					listNumbers.Add(int.Parse(LevelEditor.EditLevel_ID));
					str = null;
					str = string.Join(",", listNumbers.Select(x => x.ToString()).ToArray());
					PlayerPrefs.SetString("LC_Z=W_3",str);
					G.currentValue = listNumbers.Count -1 ;
					if(G.currentValue == G.limit)
					{
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
					}
				}
				
				str = null;
				listNumbers.Clear();
				listNumbers = null;
			}
			}
		}
	}
	
	void changeHighScoreImage(int check) {
		tk2dSprite innerArrow = transform.FindChild("FB_Share_Score").FindChild("innerarrow").GetComponent<tk2dSprite>();
		transform.FindChild("FB_Share_Score").collider.enabled = true;
		if(check == 0){
			innerArrow.spriteId = innerArrow.GetSpriteIdByName("new-best-arrow");
		}else if(check == 1){
			innerArrow.spriteId = innerArrow.GetSpriteIdByName("new-best-accept");
		}
	}
	
	void OnDestroy(){
		star_1 = null;
		star_2 = null;
		star_3 = null;
		tap_sound = null;
		high_score_sound = null;
	}
}
