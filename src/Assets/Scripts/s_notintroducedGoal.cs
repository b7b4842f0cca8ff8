/*
 * Completes a goal from the goalInfo table or shows a Facebook message. updateGoalData reads the
 * goal by id and, if its status is still 0, marks it completed with today's date and pushes the
 * change to CloudDataController. It also unlocks the Play Games achievement, pays the reward and
 * logs an analytics event. showFBPost instead displays and clears h_FBLoadData.FB_DisplayMsg and
 * runs startAnimation, which animates only when calling_from is not goalCompleted. Every path ends
 * by destroying this component and deactivating its GameObject.
 */
using System;
using System.Data;
using System.Collections;
using UnityEngine;
using tk2dRuntime.TileMap;

public class s_notintroducedGoal : MonoBehaviour
{
	public static int goal_completed;
	private string gname;
	private string shortName;
	private string AchievementId;
	private int rewardUnit;
	private int rewardQty;
	private int status;
	private string reward_image;
	/// <summary>
	/// Set by each entry point and read by startAnimation to decide whether to animate.
	/// </summary>
	private string calling_from;

	private void updateGoalData (int goalId)
	{
		calling_from = "goalCompleted";
		IDbCommand dbcmd;
		IDataReader reader;

		// The id is passed as a parameter. If several rows match, the last one's values are kept;
		// if none match, the fields keep whatever they held.
		string sql = "SELECT name,rewardUnit,rewardQty,status,shortName,goalAchId FROM goalInfo WHERE id = @id";
		dbcmd = s_mainCamera.dbcon.CreateCommand ();
		dbcmd.CommandText = sql;
		IDbDataParameter idParam = dbcmd.CreateParameter ();
		idParam.ParameterName = "@id";
		idParam.Value = goalId;
		dbcmd.Parameters.Add (idParam);
		reader = dbcmd.ExecuteReader ();

		while (reader.Read()) {
			gname = reader.GetString (0);
			rewardUnit = reader.GetInt32 (1);
			rewardQty = reader.GetInt32 (2);
			status = reader.GetInt32 (3);
			shortName = reader.GetString (4);
			AchievementId = reader.GetString (5);

		}

		dbcmd.Dispose ();
		dbcmd = null;
		reader.Close ();
		reader = null;
		sql = null;

		// A status other than 0 means the goal was already completed, so nothing is paid and the
		// object is hidden.
		if (status != 0) {
			Destroy (transform.gameObject.GetComponent<s_notintroducedGoal> ());
			transform.gameObject.SetActive (false);
		}

		if (status == 0) {

			// The earned-coin and earned-gem totals are read before the reward so they can be
			// saved as the old total plus rewardQty.
			int totalCoins = PlayerPrefs.GetInt ("coinsEarned", 0);
			int totalGems = PlayerPrefs.GetInt ("gamesEarned", 0);

			s_menu.newGoal = 1;

			dbcmd = s_mainCamera.dbcon.CreateCommand ();

			DateTime today = System.DateTime.Today;
			// dateCompleted is stored as the integer of today's digits in ddMMyyyy order, so a day
			// below 10 loses its leading zero. The cloud update receives the same digits as a
			// string.
			string sql_q = "UPDATE goalInfo SET status = 1, dateCompleted = @date WHERE id = @id";
			dbcmd.CommandText = sql_q;
			IDbDataParameter dateParam = dbcmd.CreateParameter ();
			dateParam.ParameterName = "@date";
			dateParam.Value = int.Parse (today.ToString ("ddMMyyyy"));
			dbcmd.Parameters.Add (dateParam);
			IDbDataParameter updateIdParam = dbcmd.CreateParameter ();
			updateIdParam.ParameterName = "@id";
			updateIdParam.Value = goalId;
			dbcmd.Parameters.Add (updateIdParam);
			dbcmd.ExecuteReader ();

			dbcmd.Dispose ();
			dbcmd = null;

			StartCoroutine (Camera.main.GetComponent<CloudDataController> ().UpdateGoalData (goalId, shortName, today.ToString ("ddMMyyyy"), 1));

			// The achievement is unlocked only when the store is google and Play Games reports a
			// signed-in player.
			if (SocialHandler.AppStore == "google" && Prime31.PlayGameServices.isSignedIn ()) {
				Prime31.PlayGameServices.unlockAchievement (AchievementId, true);
			}
			// rewardUnit 1 pays coins and sends collectCoins to the camera, 2 pays gems and 3 pays
			// energy; any other value pays nothing. Energy is capped: 95 + 10 with FullEnergy 100
			// gives 105, which is clamped to 100 and saved again.
			if (rewardUnit == 1) {
				s_mainCamera.Coins = s_mainCamera.Coins + rewardQty;
				PlayerPrefs.SetFloat ("TotalCoins", s_mainCamera.Coins);
				PlayerPrefs.SetInt ("coinsEarned", totalCoins + rewardQty);
				Camera.main.SendMessage ("collectCoins", rewardQty);
			} else if (rewardUnit == 2) {
				s_mainCamera.Gems = s_mainCamera.Gems + rewardQty;
				PlayerPrefs.SetFloat ("TotalGems", s_mainCamera.Gems);
				PlayerPrefs.SetInt ("gamesEarned", totalGems + rewardQty);
			} else if (rewardUnit == 3) {
				s_mainCamera.energy = s_mainCamera.energy + rewardQty;
				PlayerPrefs.SetInt ("TotalEnergy", s_mainCamera.energy);
				if (s_mainCamera.energy > s_mainCamera.FullEnergy) {
					s_mainCamera.energy = s_mainCamera.FullEnergy;
					PlayerPrefs.SetInt ("TotalEnergy", s_mainCamera.energy);
				}
			}

			// Levels below 10 get a leading zero, so level 7 gives the label name-07 while level
			// 12 stays name-12. A missing key counts as level 1, giving 01.
			string lvl = string.Empty + PlayerPrefs.GetInt ("last_played_level", 1);
			if(PlayerPrefs.GetInt ("last_played_level", 1) < 10){
				lvl = "0" + PlayerPrefs.GetInt ("last_played_level", 1);
			}

			SocialHandler.FLURRYHALPER ("Achievements", "Achievement Unlocked Level", string.Empty + gname + "-" + lvl);

			lvl = null;

			Destroy (transform.gameObject.GetComponent<s_notintroducedGoal> ());
			transform.gameObject.SetActive (false);
		}

	}

	/// <summary>
	/// Moves the popup to z -8.7, hides its boxes and moves goal_text up to y 3.3. It then shows
	/// the pending Facebook message and clears it so it appears only once.
	/// </summary>
	private void showFBPost ()
	{
		calling_from = "Facebook";
		transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y, -8.7f);
		transform.FindChild ("black_box").gameObject.SetActive(false);
		transform.FindChild ("text_box").gameObject.SetActive(false);
		transform.FindChild ("goal_text").transform.localPosition = new Vector3(0,3.3f,transform.FindChild ("text_box").transform.localPosition.z);

		transform.FindChild ("goal_text").GetComponent<tk2dTextMesh> ().text = h_FBLoadData.FB_DisplayMsg.ToString();
		transform.FindChild ("goal_text").GetComponent<tk2dTextMesh> ().Commit ();
		h_FBLoadData.FB_DisplayMsg = string.Empty;

		// Started by method name so that 1.3 can be passed as the y the popup drops to.
		StartCoroutine ("startAnimation", 1.3f);
	}

	/// <summary>
	/// When calling_from is goalCompleted, the animation is skipped and the component is removed at
	/// once. Otherwise the star runs the same timed sequence as the notification popup, except that
	/// it rises to y 4.0.
	/// </summary>
	private IEnumerator startAnimation (float i)
	{
		if (calling_from != "goalCompleted") {
			GameObject star = transform.FindChild ("star").gameObject;
			star.GetComponent<tk2dSprite> ().color = new Color (1, 1, 1, 1);
			star.transform.localPosition = new Vector3
			(4.4f, 4.9f, star.transform.localPosition.z);
			star.transform.localScale = new Vector3 (1, 1, 1);
			yield return new WaitForSeconds (1.5f);
			iTween.MoveTo (transform.gameObject, iTween.Hash ("y", i, "easeType", "easeOutBounce", "time", 1f));
			yield return new WaitForSeconds (1);

			if (calling_from == "goalCompleted") {
				transform.FindChild ("text_box").FindChild ("reward_image").animation.Play ();
			}

			iTween.RotateBy (star, iTween.Hash ("z", -2f, "time", 1f, "loopType", "loop", "easeType", "linear"));

			if (calling_from == "goalCompleted") {
				iTween.MoveTo (star, iTween.Hash ("y", 3.1f, "easeType", "linear", "time", 0.5f));
			} else {
				iTween.MoveTo (star, iTween.Hash ("y", 4.0f, "easeType", "linear", "time", 0.5f));
			}
			iTween.MoveTo (star, iTween.Hash ("x", -4.25f, "easeType", "linear", "time", 0.7f, "delay", 0.5f));
			iTween.ScaleTo (star, iTween.Hash ("x", 3f, "y", 3f, "easeType", "linear", "time", 0.3f, "delay", 1.2f));
			yield return new WaitForSeconds (1.8f);
			iTween.Stop (star);
			iTween.RotateBy (star, iTween.Hash ("z", 2f, "time", 1f, "loopType", "loop", "easeType", "linear"));
			star.GetComponent<tk2dSprite> ().color = new Color (0, 0, 0, 0);
			yield return new WaitForSeconds (0.5f);
			iTween.MoveTo (transform.gameObject, iTween.Hash ("y", 3.5f, "time", 0.5f));
			yield return new WaitForSeconds (0.3f);
			iTween.Stop (transform.gameObject);
		}

		Destroy (transform.gameObject.GetComponent<s_notintroducedGoal> ());
		transform.gameObject.SetActive (false);
	}

}
