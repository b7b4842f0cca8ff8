using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// the level editor (a developer's tool): a level file loaded, an object moved, turned and scaled, the level saved
public class LevelEditorTests : GameTest
{
	// a key pressed in the editor's window: Unity calls OnGUI with the key's event
	static void Key(LevelEditor editor, KeyCode key)
	{
		Event.current = new Event { type = EventType.KeyDown, isKey = true, keyCode = key };
		editor.SendMessage("OnGUI");
		Event.current = new Event { type = EventType.Repaint };
	}

	[Fact]
	public void An_edited_level_saves_to_a_file_the_game_builds_the_level_from()
	{
		string cwd = Directory.GetCurrentDirectory();
		try
		{
			// the editor's Windows folder, relative here, under the test's folder
			Directory.SetCurrentDirectory(folder);
			string working = "D:/Unity Games Level/Zombie Ragdoll/Working/";
			Directory.CreateDirectory(working);
			File.WriteAllText(working + "LevelData.xml", "<Resources><Level></Level></Resources>");
			File.Copy(Path.Combine(Player.ResourcesFolder, "Level-1.xml"), working + "Level-1.xml");
			Scene.Boot();

			string[] names = { "p_Cannon", "p_Rotating_Wheel", "p_Saw" };
			foreach (string name in names)
				new GameObject(name);
			new GameObject("Group");
			LevelEditor.EditLevel_ID = "1";
			LevelEditor.doEditLevel = true;
			LevelEditor editor = new GameObject("LevelEditor").AddComponent<LevelEditor>();
			Player.Frames(2);

			EditableObject[] edited = Object.FindObjectsOfType<EditableObject>();
			Assert.Equal(names, edited.Select(e => e.name));
			GameObject wheel = edited[1].gameObject;
			Assert.Equal(new Vector3(0.4f, 0.6f, -1), wheel.transform.position);
			// a click on the wheel selects it (the stand-in's raycast hits nothing)
			typeof(LevelEditor).GetField("EditableObject", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, wheel);
			foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.R, KeyCode.S })
				Key(editor, key);
			LevelEditor.EditLevel_ID = "2";
			editor.SendMessage("SaveFile");

			// the editor loads back the level it saved
			LevelEditor.doEditLevel = true;
			new GameObject("LevelEditor").AddComponent<LevelEditor>();
			Player.Frames(2);
			EditableObject[] loaded = Object.FindObjectsOfType<EditableObject>().Except(edited).ToArray();
			Assert.Equal(names, loaded.Select(e => e.name));
			Assert.Equal(0.42f, loaded[1].transform.position.x, 4);
			Assert.Equal(0.61f, loaded[1].transform.position.y, 4);

			foreach (string name in names)
				Player.Register(name, new GameObject(name));
			Player.Register("Level-2", new TextAsset(File.ReadAllText(working + "Level-2.xml")));
			Camera.main.SendMessage("SetupLevel");

			GameObject built = PoolManager.pool.Last(p => p.prefabName == "p_Rotating_Wheel").gameObject;
			Assert.Equal(0.42f, built.transform.position.x, 4);
			Assert.Equal(0.61f, built.transform.position.y, 4);
			Assert.Equal(0.5f, built.transform.localEulerAngles.z, 3);
			Assert.Equal(new Vector3(1.05f, 1.05f, 1), built.transform.localScale);
			Assert.Equal(names.Length, PoolManager.pool.Count(p => p && p.gameObject.activeSelf));
			Assert.Equal(QueryInt("select levelZombies from levelInfo where levelNo = 2"), scr_MC_Play.TOTALTARGETS);
			Assert.Empty(Errors);
		}
		finally
		{
			Directory.SetCurrentDirectory(cwd);
			LevelEditor.EditLevel_ID = "1";
		}
	}
}
