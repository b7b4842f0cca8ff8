using UnityEngine;
using System.Collections;
using System.Data;

// keeps each level's and goal's data on the cloud server, and puts it back into a fresh install's database
public class CloudDataController : MonoBehaviour {

	// record "level_<levelNo>": levelNo|status|totalStar|levelScore|levelBestTime|totalRetry
	// record "goal_<id>": id|shortName|dateCompleted(ddMMyyyy)|status
	public IEnumerator CheckFileAndUpdatePreferences()
	{
		foreach(string name in CloudServer.Names()) {
			string[] values = CloudServer.Load(name).Split('|');
			IDbCommand dbcmd = s_mainCamera.dbcon.CreateCommand();
			if(name.StartsWith("level_")) {
				int levelNo = int.Parse(values[0]);
				dbcmd.CommandText = "UPDATE levelInfo SET status = @status, totalStar = @totalStar, levelScore = @levelScore, levelBestTime = @levelBestTime, totalRetry = @totalRetry WHERE id = @id";
				addParameter(dbcmd, "@status", int.Parse(values[1]));
				addParameter(dbcmd, "@totalStar", int.Parse(values[2]));
				addParameter(dbcmd, "@levelScore", int.Parse(values[3]));
				addParameter(dbcmd, "@levelBestTime", float.Parse(values[4]));
				addParameter(dbcmd, "@totalRetry", int.Parse(values[5]));
				addParameter(dbcmd, "@id", levelNo);
				dbcmd.ExecuteNonQuery();
				// a completed level has unlocked the next one, as s_level_complete does inside a lab
				if(int.Parse(values[2]) > 0 && levelNo % 20 != 0) {
					IDbCommand next = s_mainCamera.dbcon.CreateCommand();
					next.CommandText = "UPDATE levelInfo SET status = 1 WHERE id = @id";
					addParameter(next, "@id", levelNo + 1);
					next.ExecuteNonQuery();
					next.Dispose();
				}
			}
			else if(name.StartsWith("goal_")) {
				dbcmd.CommandText = "UPDATE goalInfo SET status = @status, dateCompleted = @dateCompleted WHERE id = @id";
				addParameter(dbcmd, "@status", int.Parse(values[3]));
				addParameter(dbcmd, "@dateCompleted", long.Parse(values[2]));
				addParameter(dbcmd, "@id", int.Parse(values[0]));
				dbcmd.ExecuteNonQuery();
			}
			dbcmd.Dispose();
		}
		yield break;
	}

	public IEnumerator UpdateLevelData(int levelNo, int status, int totalStar, int levelScore, float levelBestTime)
	{
		saveLevel(levelNo, status, totalStar, levelScore, levelBestTime, getRetry(levelNo));
		yield break;
	}

	public IEnumerator UpdateGoalData(int id, string shortName, string dateCompleted, int status)
	{
		CloudServer.Save("goal_" + id, id + "|" + shortName + "|" + dateCompleted + "|" + status);
		yield break;
	}

	// s_level_failed: the level's row as it stands (its retries count up on each play)
	void UpdateLevelDataOnFail()
	{
		if(SocialHandler.specialMode != string.Empty) {
			return;
		}
		int levelNo = int.Parse(LevelEditor.EditLevel_ID);
		IDbCommand dbcmd = s_mainCamera.dbcon.CreateCommand();
		dbcmd.CommandText = "SELECT status,totalStar,levelScore,levelBestTime,totalRetry FROM levelInfo WHERE id = @id";
		addParameter(dbcmd, "@id", levelNo);
		IDataReader reader = dbcmd.ExecuteReader();
		if(reader.Read()) {
			saveLevel(levelNo, reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), System.Convert.ToSingle(reader.GetValue(3)), reader.GetInt32(4));
		}
		reader.Close();
		dbcmd.Dispose();
	}

	int getRetry(int levelNo)
	{
		IDbCommand dbcmd = s_mainCamera.dbcon.CreateCommand();
		dbcmd.CommandText = "SELECT totalRetry FROM levelInfo WHERE id = @id";
		addParameter(dbcmd, "@id", levelNo);
		int retry = System.Convert.ToInt32(dbcmd.ExecuteScalar());
		dbcmd.Dispose();
		return retry;
	}

	void saveLevel(int levelNo, int status, int totalStar, int levelScore, float levelBestTime, int totalRetry)
	{
		CloudServer.Save("level_" + levelNo, levelNo + "|" + status + "|" + totalStar + "|" + levelScore + "|" + levelBestTime + "|" + totalRetry);
	}

	void addParameter(IDbCommand command, string name, object value)
	{
		IDbDataParameter parameter = command.CreateParameter();
		parameter.ParameterName = name;
		parameter.Value = value;
		command.Parameters.Add(parameter);
	}
}
