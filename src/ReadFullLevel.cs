using UnityEngine;
using System.Collections;
using System.Xml;
using System.Globalization;

// builds the level LevelEditor.EditLevel_ID from its file Resources/Level-<id>, written by LevelEditor
public class ReadFullLevel : MonoBehaviour {

	public static string CC = string.Empty;		// country prefix of the zombie prefabs: "IND_" or ""
	public static int episod_id;				// lab whose backgrounds are on screen (scr_MC_Play.setBackGrounds)

	void SetupLevel()
	{
		if(SocialHandler.specialMode == string.Empty) {
			scr_MC_Play.TOTALTARGETS = s_mainCamera.mlist_zombie[int.Parse(LevelEditor.EditLevel_ID) - 1].zombieCount;
		}
		else {
			scr_MC_Play.TOTALTARGETS = s_mainCamera.mlist_zombieSpecialEdition[int.Parse(LevelEditor.EditLevel_ID) - (SocialHandler.specialModeLevel + 1)].zombieCount;
		}
		
		TextAsset levelFile = (TextAsset)Resources.Load("Level-" + LevelEditor.EditLevel_ID);
		XmlDocument xml = new XmlDocument();
		xml.LoadXml(levelFile.text);
		
		foreach(XmlNode xn in xml.SelectNodes("Resources/Level/Object")) {
			GameObject levelObject = PoolManager.Spawn(xn.Attributes.GetNamedItem("name").InnerText);
			levelObject.transform.position = readVector(xn.ChildNodes.Item(0));
			levelObject.transform.localEulerAngles = readVector(xn.ChildNodes.Item(1));
			levelObject.transform.localScale = readVector(xn.ChildNodes.Item(2));
			// the level's objects go when the game clears the level (GC_Collect)
			if(levelObject.GetComponent<GamePlayObject>() == null) {
				levelObject.AddComponent<GamePlayObject>();
			}
		}
		// the level's instruction (scr_Instructions) holds the cannon until a tap dismisses it; without one the cannon fires on a tap
		XmlNode xnInstruction = xml.SelectSingleNode("Resources/Level/Instruction");
		if(xnInstruction != null) {
			scr_CannonMove.allowTouch = 0;
			StartCoroutine(placeInstruction(xnInstruction));
		}
		else {
			scr_CannonMove.allowTouch = 1;
		}
	}

	// once the boost screen has closed and set Pause_active to 0 (s_levelPower), which the instruction's Start sets to -1
	IEnumerator placeInstruction(XmlNode xn)
	{
		yield return new WaitForSeconds(0.5f);
		GameObject goInstruction = (GameObject)Instantiate(Resources.Load("LC_Objects/Others/p_Instructions"));
		goInstruction.AddComponent<GamePlayObject>();
		goInstruction.SendMessage("getDataList", new Instructions(readVector(xn["Position"]), readVector(xn["ArrowPosition"]),
			readVector(xn["ArrowRotation"]).z, readVector(xn["HandPosition"]), xn["Text"].InnerText));
	}

	Vector3 readVector(XmlNode node)
	{
		return new Vector3(float.Parse(node.Attributes.GetNamedItem("x").InnerText, CultureInfo.InvariantCulture), float.Parse(node.Attributes.GetNamedItem("y").InnerText, CultureInfo.InvariantCulture), float.Parse(node.Attributes.GetNamedItem("z").InnerText, CultureInfo.InvariantCulture));
	}
}
