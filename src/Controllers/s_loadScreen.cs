/*
 * At startup this script sets a country code and a localization flag, resets two preferences and
 * starts SocialHandler. It then runs loadMainLevel. That coroutine makes sure newData.db exists in
 * persistent storage, shows a random tip and animates the battery loader. It loads "LevelPlayMode"
 * additively, using the loader texture offset as the progress bar. Finally it slides the screen
 * parts away, reparents "BG" under the menu and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public class s_loadScreen : MonoBehaviour
{


	/// <summary>
	/// If the country lookup throws a UnityException, it is only logged and
	/// SocialHandler.CountryCode keeps its prior value, which the check below then judges.
	/// </summary>
	IEnumerator Start()
	{
        try
        {
            CountryCode code = new CountryCode();
            SocialHandler.CountryCode = code.getCountryCode();
        }
        catch (UnityException ue)
        {
            Debug.LogError("Error : " + ue.StackTrace);
        }
        PlayerPrefs.SetInt("EpisodeInAppDone", 1);

		PlayerPrefs.SetInt ("active_episod", 0);
		// Only the exact code "in" turns localization on and sets the "IND_" prefix. Any other
		// value, such as "us" or a failed lookup, clears the prefix, the flag and the code itself.
		if (SocialHandler.CountryCode == "in") {			
			SocialHandler.isLocalized = true;
			ReadFullLevel.CC = "IND_";
		}
		else
        {			
			ReadFullLevel.CC = string.Empty;
			SocialHandler.isLocalized = false;
            SocialHandler.CountryCode = string.Empty;
		}

		// GameObject.Find returns null if no object named "SocialHandler" is active, and then
		// SendMessage throws here.
		GameObject.Find ("SocialHandler").SendMessage ("startInit");
        timeStampInit();
		// Start does not finish until the whole loading sequence below has run.
		yield return StartCoroutine(loadMainLevel());
	}

    public void timeStampInit()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            string selectStr = @"SELECT now() FROM link_stat WHERE url = '1.2'";
        }
    }

    private void timeStampInitHandler(string error, object result)
    {
        if (error == null)
        {
        }
    }												

	IEnumerator loadMainLevel()
	{
		try
		{ 
		
			// This only runs when the database is missing. Every file in the first fixed directory
			// that holds newData.db is copied, and any file name already present is skipped rather
			// than overwritten.
			if(!File.Exists(Application.persistentDataPath + "/newData.db")){ 
				
				if(File.Exists("/data/user/0/com.lannolin.zombieragdoll/files/newData.db")){
				
					string[] files = Directory.GetFiles("/data/user/0/com.lannolin.zombieragdoll/files"); 
				
					foreach (string s in files) 
					{ 
						string fileName = Path.GetFileName(s); 
						string destFile = Path.Combine(Application.persistentDataPath, fileName); 
						if (!File.Exists(destFile))
							File.Copy(s, destFile); 
					} 
				
				}else if(File.Exists("/storage/emulated/0/Android/data/com.lannolin.zombieragdoll/files/newData.db")){
				
					string[] files = Directory.GetFiles("/storage/emulated/0/Android/data/com.lannolin.zombieragdoll/files"); 
				
					foreach (string s in files) 
					{ 
							Debug.Log ("Application.persistentDataPath :: "+Path.GetFileName(s));
						string fileName = Path.GetFileName(s); 
						string destFile = Path.Combine(Application.persistentDataPath, fileName); 
						if (!File.Exists(destFile))
							File.Copy(s, destFile); 
					} 
				}
			}  

			// If neither copy source supplied the database, the bytes of the bundled "newData"
			// TextAsset are written as a new file. OpenOrCreate does not truncate, which is
			// harmless here because the file does not exist yet.
			if(File.Exists(Application.persistentDataPath + "/newData.db")){
				
			}else{
				TextAsset txt = Resources.Load("newData") as TextAsset; 
				FileStream fStream = new FileStream(Application.persistentDataPath + "/newData.db", FileMode.OpenOrCreate); 
				fStream.Write(txt.bytes, 0, txt.bytes.Length); 
				fStream.Flush(); 
				fStream.Close(); 
				fStream.Dispose(); 
			} 
				
		}
		catch (UnityException ue)
        {
            Debug.LogError("Error : " + ue.StackTrace);
        } 

		// The tip text is set after this one-second pause.
		yield return new WaitForSeconds(1);	
		
		setText();

		// The loader bar is drawn by shifting the x offset of this material's main texture.
		Material m_Load = transform.FindChild("battery").FindChild("Loader").renderer.material;
		float ProgressValue = 0.0f;

		GameObject battery = transform.FindChild("battery").gameObject;
		GameObject tip_box = transform.FindChild("tips_box").gameObject;
		GameObject active_battery = battery.transform.FindChild("progress").gameObject;

		iTween.RotateTo(battery.transform.FindChild("key").gameObject,iTween.Hash("x",180,"easeType","linear","time",0.5f,"loopType","loop"));
		iTween.MoveTo (battery, iTween.Hash ("y", -0.423, "isLocal", true, "time", 0.7f, "easeType", "linear")); 
		iTween.MoveTo (tip_box, iTween.Hash ("y", -3.25, "isLocal", true, "time", 0.7f, "easeType", "linear")); 
		scr_MC_Play.Pause_active=1;		
		yield return new WaitForSeconds(0.7f);

		// Each frame, the x offset is set to the load progress, which runs from 0 to 1. For
		// example, progress 0.45 gives offset (0.45, 0).
		AsyncOperation loadOp = Application.LoadLevelAdditiveAsync("LevelPlayMode");
	
		while (!loadOp.isDone)
		{
			ProgressValue = loadOp.progress;
		   
			m_Load.SetTextureOffset("_MainTex", new Vector2(ProgressValue, 0));
			yield return 0;
		}
		// The loop exits as soon as isDone is true, without drawing that frame, so the bar is
		// forced to full here.
		m_Load.SetTextureOffset("_MainTex", new Vector2(1, 0));		

		Resources.UnloadUnusedAssets();

		// The bulb switches to its active sprite once loading is complete.
		tk2dSprite bulb = battery.transform.FindChild("bulb").GetComponent<tk2dSprite>();
		bulb.spriteId = bulb.GetSpriteIdByName("bulb-active");

		yield return new WaitForSeconds(1f);


		iTween.MoveTo (battery, iTween.Hash ("y", 8f, "time", 0.35f, "easeType", "linear")); 
		iTween.MoveTo (tip_box.gameObject, iTween.Hash ("y", -8f, "time", 0.35f, "easeType", "linear")); 
		iTween.MoveTo (transform.FindChild ("icon").gameObject, iTween.Hash ("x", -20f, "time", 0.35f, "easeType", "linear")); 
		iTween.MoveTo (transform.FindChild ("rv_logo").gameObject, iTween.Hash ("y", -8f, "time", 0.35f, "easeType", "linear")); 
		
		yield return new WaitForSeconds(0.3f);
		
		// Objects named "BG" and "menu" must exist at this point with the
		// main_screen/main_design/bg_box child chain. Otherwise a lookup returns null and the
		// coroutine throws.
		GameObject BG = GameObject.Find ("BG");
		
		BG.transform.parent = GameObject.Find ("menu").transform.FindChild ("main_screen").FindChild ("main_design").FindChild ("bg_box").transform;
		BG.transform.localPosition = new Vector3 (0f,0.15f,0f) ;
		
		
		
		yield return new WaitForSeconds(0.7f);
		
		
		Resources.UnloadUnusedAssets();
		// Destroying this object ends the loading screen. The remaining lines only drop local
		// references.
		Destroy(transform.gameObject);

		battery = null;
		tip_box = null;
		active_battery = null;
		BG = null;

		loadOp = null;

	
	}

	void setText(){

		GameObject tipsBox = transform.FindChild ("tips_box").gameObject;	
		// The int overload of Random.Range excludes the maximum, so i is 1 to 15 and each value
		// has a case. For example, i = 7 picks the unused-zombies tip.
		int i = UnityEngine.Random.Range (1, 16);
		string str = string.Empty;

		switch (i) {
			case 1:
					str = "Use Minimum Zombies,\nTo Get 3 Stars.";
				break;
			case 2:
					str = "When Stuck,\nUse Power Boosts To Beat The Level.";
				break;
			case 3:
					str = "Complete All The Goals\nTo Earn Coins & Gems.";
				break;
			case 4:
					str = "Review The Game & We'll\nKeep The Updates Coming!.";
				break;
			case 5:
					str = "Like RV SyneZa\nOn Facebook.";
				break;
			case 6:
					str = "Knock Off The Head Of\nZombies For More Points.";
				break;
			case 7:
					str = "Earn Extra Points & Stars\nFor Unused Zombies.";
				break;
			case 8:
					str = "Keep Replaying Level\nTo Get 3 Stars.";
				break;	
			case 9:
					str = "Find The Trick To Complete\nEvery Level With 3 Stars.";
				break;	
			case 10:
					str = "We Love Reviews,\nPlease Rate Us!";
				break;	
			case 11:
					str = "Be Sure To Checkout\nOther Games From RV SyneZa.";
				break;	
			case 12:
					str = "Keep Playing The Game\nTo Unlock Power Boosts.";
				break;	
			case 13:
					str = "Adjust Direction & Power\nAccurately To Beat Levels.";
				break;	
			case 14:
					str = "Use Strategy To Kill\nAll Zombies In Each Level.";
				break;	
			case 15:
					str = "Use Game Objects Like Fan,Glass, Boxes,\nSpring Wisely To Beat The Level.";
				break;	
			}	

			tk2dTextMesh tip_text = tipsBox.transform.FindChild("tip_text").GetComponent<tk2dTextMesh>();
			tip_text.text = str;
			// A tk2dTextMesh change is not shown until Commit rebuilds the mesh.
			tip_text.Commit ();		
			tipsBox = null;
			str = null;
			tip_text = null;

	}
}
