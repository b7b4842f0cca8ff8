// The start: does the Unity player's part and no more. It sets persistentDataPath, creates the objects that the first
// scene holds for the game's start scripts, runs frames until the boot is done, quits as the player does (the
// OnApplicationQuit message, PlayerPrefs saved) and prints what the game computed. A second run on the same folder is
// a returning player.
using System;
using System.Data;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Application.persistentDataPath = System.IO.Path.GetFullPath(args.Length > 0 ? args[0] : "zombie_ragdoll_data");
		System.IO.Directory.CreateDirectory(Application.persistentDataPath);
		bool returning = System.IO.File.Exists(Application.persistentDataPath + "/newData.db");

		GameObject load = Scene.Boot();
		GameObject cam = Camera.main.gameObject;

		Console.WriteLine(returning ? "Returning player" : "First run");
		Console.WriteLine("Data folder: " + Application.persistentDataPath);
		Console.WriteLine("Boot done: " + !load + ", level loaded: " + Player.LoadedLevel + ", country: '" + SocialHandler.CountryCode + "'");
		Console.WriteLine("Coins: " + s_mainCamera.Coins + "  Gems: " + s_mainCamera.Gems + "  Energy: " + s_mainCamera.energy + "/" + s_mainCamera.FullEnergy);
		Console.WriteLine("Game loads: " + PlayerPrefs.GetInt("gameLoadCount", 0));
		if (s_mainCamera.dbcon != null)
		{
			IDbCommand cmd = s_mainCamera.dbcon.CreateCommand();
			cmd.CommandText = "select count(*), sum(status), sum(totalStar) from levelInfo";
			IDataReader reader = cmd.ExecuteReader();
			if (reader.Read())
				Console.WriteLine("Levels in the database: " + reader.GetValue(0) + ", unlocked: " + reader.GetValue(1) + ", stars: " + reader.GetValue(2));
			reader.Close();
		}
		if (s_mainCamera.mlist_notCompletedGoals != null)
			Console.WriteLine("Goals not completed: " + s_mainCamera.mlist_notCompletedGoals.Count);
		if (s_userCategory.mlist_userCategory != null && s_userCategory.mlist_userCategory.Count > 0)
			Console.WriteLine("User category: " + s_userCategory.mlist_userCategory[0].category_id + ", type " + s_userCategory.mlist_userCategory[0].userType);
		cam.SendMessage("OnApplicationQuit");
		PlayerPrefs.Save();
		Console.WriteLine("PlayerPrefs written (" + Application.persistentDataPath + "/PlayerPrefs.txt):");
		foreach (string line in System.IO.File.ReadAllLines(Application.persistentDataPath + "/PlayerPrefs.txt"))
			Console.WriteLine("  " + line);
		int errors = Player.Log.FindAll(l => l.StartsWith("ERROR")).Count;
		Console.WriteLine("Errors logged: " + errors);
		foreach (string l in Player.Log.FindAll(l => l.StartsWith("ERROR")))
			Console.WriteLine("  " + l);
		return 0;
	}
}
