using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// the game's state is static, as in Unity: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// each test starts a fresh player with its own data folder, and the game's statics (and the stand-ins' own, but the
// engine's, which Player.Reset clears) as a new launch has them
public abstract class GameTest : IDisposable
{
	protected string folder;
	static List<(FieldInfo, object)> statics = new List<(FieldInfo, object)>();

	static GameTest()
	{
		foreach (Type type in typeof(s_mainCamera).Assembly.GetTypes().Concat(typeof(Prime31.IAP).Assembly.GetTypes()))
			if (!type.IsGenericTypeDefinition && type.Namespace != "UnityEngine")
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!field.IsLiteral && !field.IsInitOnly)
						statics.Add((field, field.GetValue(null)));
	}

	protected GameTest()
	{
		foreach ((FieldInfo field, object value) in statics)
			field.SetValue(null, value is System.Collections.ICollection c && c.Count == 0 ? Activator.CreateInstance(value.GetType()) : value);
		Player.Reset();
		folder = Path.Combine(Path.GetTempPath(), "zr_test_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Application.persistentDataPath = folder;
	}

	public void Dispose()
	{
		if (s_mainCamera.dbcon != null)
			s_mainCamera.dbcon.Close();
		s_mainCamera.dbcon = null;
		Player.Reset();
		Directory.Delete(folder, true);
	}

	// the exceptions the game's scripts threw (Unity logs them; the game's own Debug.LogError notes don't count)
	protected IEnumerable<string> Errors { get { return Player.Log.Where(l => l.StartsWith("ERROR") && l.Contains("Exception")); } }

	// the object at a path under a parent, made with its missing parents, with the components given (where it lacks them)
	public static GameObject Child(GameObject parent, string path, params Type[] components)
	{
		Transform t = parent.transform;
		foreach (string name in path.Split('/'))
		{
			Transform c = t.FindChild(name);
			if (c == null)
			{
				c = new GameObject(name).transform;
				c.parent = t;
			}
			t = c;
		}
		foreach (Type type in components)
			if (t.GetComponent(type) == null)
				t.gameObject.AddComponent(type);
		return t.gameObject;
	}

	// the first value of a query on the game's database
	protected object Query(string sql)
	{
		IDbCommand cmd = s_mainCamera.dbcon.CreateCommand();
		cmd.CommandText = sql;
		return cmd.ExecuteScalar();
	}

	protected long QueryInt(string sql) { return Convert.ToInt64(Query(sql)); }

	// quits as the player does and starts the game again on the same folder
	protected void Relaunch()
	{
		Camera.main.SendMessage("OnApplicationQuit");
		PlayerPrefs.Save();
		Player.Reset();
		Application.persistentDataPath = folder;
		Scene.Boot();
	}
}
