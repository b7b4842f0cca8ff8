/*
 * Plays a level-skip banner for three seconds and then ends the level. It removes itself and every
 * GamePlayObject, then saves the current level's score and unlocks the next level in the levelInfo
 * table. After that it resets the play counters, advances the edited level ID and opens the power
 * screen popup. Meanwhile, Update scrolls two background strips left and wraps them back a limited
 * number of times.
 */
using UnityEngine;
using System.Collections;
using System.Data;
using System;
using System.Collections.Generic;

public class scr_Power_LevelSkip : MonoBehaviour {
	GameObject goBack1, goBack2;
	/// <summary>
	/// Starting x positions of the two background strips, 23 units apart; Update moves both at the
	/// same speed, so the gap stays fixed.
	/// </summary>
	float backX1 = 23.0f, backX2 = 46.0f;
	/// <summary>
	/// Shared wrap counter for both strips: strip 1 wraps only while it is below 3 and strip 2
	/// while it is below 4, so wrapping stops after a few passes.
	/// </summary>
	int checkCount = 0;
	private IDbCommand dbcmd;
	private IDataReader reader;
	
	IEnumerator Start () {
		goBack1 = transform.FindChild("skipback1").gameObject;
		goBack2 = transform.FindChild("skipback2").gameObject;
		
		iTween.ScaleTo(transform.FindChild("levelSkip").gameObject,iTween.Hash("x",1,"y",1,"easeType","linear","time",.3f,"loopType","pingpong","delay",1));
		yield return new WaitForSeconds(3.0f);
		// Destroy is deferred to the end of the frame, so the rest of this coroutine step still
		// runs.
		Destroy(gameObject);
		foreach (GamePlayObject GPO in FindObjectsOfType(typeof(GamePlayObject)) as GamePlayObject[])
		{		
			Destroy(GPO.gameObject);
		}
		// Must run before the score reset and the ID increment: it writes newScore into the
		// current level's row and unlocks the level after it.
		insert_Data();
		scr_MC_Play.zombiTarget = 0;
		scr_MC_Play.newScore = 0;
		scr_MC_Play.maxScore = 0;
		// Advanced only after the database writes, so those writes target the level that was just
		// skipped.
		LevelEditor.EditLevel_ID = (Int32.Parse(LevelEditor.EditLevel_ID)+1).ToString();
		GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
		power_screen.SetActiveRecursively(true);
		power_screen.SendMessage("checkForPowerUnlock");
		s_touch_handler.openPopupTime = 0.7f;
		Camera.main.SendMessage("OpenPopUps",power_screen);
		power_screen = null;
	}//start
	
	private void update_Data()
	{
		dbcmd = s_mainCamera.dbcon.CreateCommand();		
		// The row unlocked is the one after the current ID; for example, ID "5" sets status 1 on
		// id 6.
		string sqlQuery ="UPDATE levelInfo set status = 1 WHERE id = "+(Int32.Parse(LevelEditor.EditLevel_ID)+1);
		
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteReader();
		dbcmd.Dispose();
		dbcmd = null;
	}
	
	private void insert_Data()
	{
		dbcmd = s_mainCamera.dbcon.CreateCommand();		
		string sqlQuery;
		Single _totalStar = 1;
		// The skipped level is recorded with one star and zero times, keeping whatever score was
		// reached before the skip.
		sqlQuery ="UPDATE levelInfo SET levelScore = "+scr_MC_Play.newScore+",levelTime = "+0+",levelBestTime = "+0+",totalStar = "+_totalStar+" WHERE id = "+Int32.Parse(LevelEditor.EditLevel_ID)+"";
					
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteReader();
		dbcmd.Dispose();
		dbcmd = null;
		// Chained here so the unlock always follows the score write.
		update_Data();
	}
	
	void Update()
	{
		goBack1.transform.localPosition = new Vector3(backX1,0,0);
		goBack2.transform.localPosition = new Vector3(backX2,0,0);
		
		backX1 -= 50.0f * Time.deltaTime;
		backX2 -= 50.0f * Time.deltaTime;
		
		// Moves strip 1 forward one strip width of 46 units once it passes -46; for example, -46.5
		// becomes -0.5.
		if(backX1 < -46 && checkCount < 3)
		{
			backX1 = 46 + backX1;
			checkCount++;
		}
		if(backX2 < -46 && checkCount < 4)
		{
			backX2 = 46 + backX2;
			checkCount++;
		}
	}//update

	void OnDestroy()
	{
		goBack1 = goBack2 = null;
	}
}
