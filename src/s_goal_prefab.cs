/*
 * Claims a goal chosen by index from the main camera's list of unfinished goals. It marks that row
 * done in the local goalInfo table with today's date, unlocks the matching Play Games achievement
 * on the google build, and queues a cloud update. It then pays the reward into the shared camera
 * totals and PlayerPrefs and logs an analytics event. The static goal_completed index must be set
 * before updateData runs, because every lookup goes through it. playAudio plays the attached clip
 * after one second, and only while sound is on.
 */
using UnityEngine;
using System.Collections;
using System.Data;

public class s_goal_prefab : MonoBehaviour 
{
	private IDbCommand dbcmd;
	private IDataReader reader;
	
	/// <summary>
	/// Index into s_mainCamera.mlist_notCompletedGoals of the goal being claimed; it is static, so
	/// every instance shares it.
	/// </summary>
	public static int goal_completed;
	private string reward_image;
	// Use this for initialization
	
	void Start()
	{
	}
	
	//called if goal button is clicked, ment to claim the rewards also.
	void updateData()
	{
		//get current amounts
		int totalCoinsAmmount = PlayerPrefs.GetInt("coinsEarned", 0);
		int totalGamesAmmount = PlayerPrefs.GetInt("gamesEarned", 0);
		
		s_menu.newGoal=1;
		
		IDbCommand dbcmd = s_mainCamera.dbcon.CreateCommand();
		
		System.DateTime date = System.DateTime.Today;
		
		string sqlQuery = "UPDATE goalInfo SET status = 1, dateCompleted = @dateCompleted WHERE id = @id";
		
		dbcmd.CommandText = sqlQuery;
		
		IDbDataParameter dateParam = dbcmd.CreateParameter();
		dateParam.ParameterName = "@dateCompleted";
		// The date is stored as a number built from day, month and year digits, so a day below 10
		// loses its leading zero here, while the cloud call below gets the string form with the
		// zero kept.
		dateParam.Value = long.Parse(date.ToString("ddMMyyyy"));
		dbcmd.Parameters.Add(dateParam);
		
		IDbDataParameter idParam = dbcmd.CreateParameter();
		idParam.ParameterName = "@id";
		idParam.Value = s_mainCamera.mlist_notCompletedGoals[ goal_completed ].id;
		dbcmd.Parameters.Add(idParam);
		
		dbcmd.ExecuteReader();   
		
		
		
		dbcmd.Dispose();
		dbcmd = null;

		
		if(SocialHandler.AppStore == "google" && Prime31.PlayGameServices.isSignedIn())
		{
			string achievementID = s_mainCamera.mlist_notCompletedGoals[ goal_completed ].goal_achId.ToString();
			Prime31.PlayGameServices.unlockAchievement(achievementID,true);
		}
		
		StartCoroutine( Camera.main.GetComponent<CloudDataController>().UpdateGoalData
		( 
			s_mainCamera.mlist_notCompletedGoals[ goal_completed ].id, 
			s_mainCamera.mlist_notCompletedGoals[ goal_completed ].shortName, 
			date.ToString("ddMMyyyy"), 
			1
		));
		
		
		//give reward
		int prizeType = 0;
		string goalName = s_mainCamera.mlist_notCompletedGoals[ goal_completed ].name;
		int rewardUnit = s_mainCamera.mlist_notCompletedGoals[ goal_completed ].rewardUnit;
		// Reward kinds are 1 coins, 2 gems and 3 energy; any other value pays nothing, though the
		// goal row is already marked complete above.
		if(rewardUnit == 1) //coins
		{
			s_mainCamera.Coins += s_mainCamera.mlist_notCompletedGoals[ goal_completed ].rewardQty;
			PlayerPrefs.SetFloat("TotalCoins",s_mainCamera.Coins);
			PlayerPrefs.SetInt("coinsEarned", totalCoinsAmmount + s_mainCamera.mlist_notCompletedGoals[ goal_completed ].rewardQty );
			Camera.main.SendMessage("collectCoins", s_mainCamera.mlist_notCompletedGoals[ goal_completed ].rewardQty);
		}
		
		if(rewardUnit == 2) //gems
		{
			s_mainCamera.Gems += s_mainCamera.mlist_notCompletedGoals[ goal_completed ].rewardQty;
			PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
			PlayerPrefs.SetInt("gamesEarned", totalGamesAmmount + s_mainCamera.mlist_notCompletedGoals[ goal_completed ].rewardQty );
		}
		
		if(rewardUnit == 3) //lives
		{
			s_mainCamera.energy += s_mainCamera.mlist_notCompletedGoals[ goal_completed ].rewardQty; 
			PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
			
			// Energy is saved first and then capped: with FullEnergy 5, energy 4 and a reward of
			// 3, it becomes 7, then 5 is saved over it.
			if(s_mainCamera.energy > s_mainCamera.FullEnergy)
			{
				s_mainCamera.energy = s_mainCamera.FullEnergy;
				PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
			}
		}
		string levelName = "Level-" + PlayerPrefs.GetInt("last_played_level", 1).ToString();
		SocialHandler.FLURRYHALPER("Achievements", "Achievement Unlocked Level", goalName+"-"+levelName);
	}
	
	IEnumerator playAudio()
	{
		yield return new WaitForSeconds(1.0f);
		if(s_SettingScreen.sound_status == 1)
		{
			audio.Play();	
		}
	}
	
	private void postCompletedGoals(string shortName)
	{
	}
	
}
