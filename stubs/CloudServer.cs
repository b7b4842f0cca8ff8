// Stands in for the cloud server that CloudDataController keeps level and goal data on for restore:
// a folder on this machine (Application.persistentDataPath + "/cloud"), one file per record.
using System.IO;
using UnityEngine;

public static class CloudServer
{
	static string Folder()
	{
		string path = Application.persistentDataPath + "/cloud";
		Directory.CreateDirectory(path);
		return path;
	}

	public static void Save(string name, string data)
	{
		File.WriteAllText(Path.Combine(Folder(), name), data);
	}

	public static string Load(string name)
	{
		string path = Path.Combine(Folder(), name);
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}

	public static string[] Names()
	{
		string[] files = Directory.GetFiles(Folder());
		for(int i = 0; i < files.Length; i++) {
			files[i] = Path.GetFileName(files[i]);
		}
		return files;
	}
}
