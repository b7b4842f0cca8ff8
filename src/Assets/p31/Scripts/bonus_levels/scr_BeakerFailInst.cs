/*
 * Shows a level-failed hint. The otherScreen black backdrop fades to 0.8 alpha over 0.5 s
 * regardless of timescale, the "arrow" child bobs 0.5 units in a ping-pong loop, and the hint is
 * repositioned for certain level IDs. Any new touch or releasing Escape runs destroyThis. That
 * spawns the level_failed prefab, destroys the hint and sets a spawned barrel's z to -2.5.
 */
using UnityEngine;

public class scr_BeakerFailInst : MonoBehaviour 
{
	// Use this for initialization
	void Start() 
	{
		GameObject goOtherScreen = (GameObject)(GameObject.Find("otherScreen").transform.FindChild("balck_back")).gameObject;
		goOtherScreen.SetActive(true);
		goOtherScreen.renderer.material.color = new Color(1f, 1f, 1f, 0f);
		
		// "ignoretimescale" lets the fade run even when the game's time scale is 0.
		iTween.FadeTo(goOtherScreen, iTween.Hash("a", 0.8f, "time", 0.5f, "ignoretimescale", true, "easeType", "linear"));
		goOtherScreen = null;
		
		iTween.MoveBy(transform.FindChild("arrow").gameObject, iTween.Hash("y", -0.5, "loopType", "pingpong", "easeType", "linear", "time", 1));
		
		if (LevelEditor.EditLevel_ID == "27")
		{
			transform.position = new Vector3(-5, 0.3f, -5f);
			transform.FindChild("arrow").localPosition = new Vector3(-1.5f, -2.2f, 0);
		}
		else if (LevelEditor.EditLevel_ID == "47")
		{
			transform.position = new Vector3(4.8f, transform.position.y, transform.position.z);
			transform.FindChild("arrow").localPosition = new Vector3(0.8f, -2.2f, 0);
		}
		else if (LevelEditor.EditLevel_ID == "84")
		{
			transform.position = new Vector3(-5, 0.3f, -5f);
			transform.FindChild("arrow").localPosition = new Vector3(-0.95f, -2.2f, 0);
		}
		
		Transform goTTC = transform.FindChild("ttc");
		// Detaching before setting the position and reattaching afterwards leaves "ttc" at world
		// (0, -4.5, -6.2) while it stays a child.
		goTTC.parent = null;
		goTTC.position = new Vector3(0, -4.5f, -6.2f);
		goTTC.parent = transform;
		goTTC = null;
	}
	
	void Update()
	{
		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				destroyThis();
			}
		}
		
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			destroyThis();
		}	
	}
	
	void destroyThis()
	{
		Instantiate(Resources.Load("prefab/level_failed"));
		if (gameObject)
		{
			Destroy(gameObject);
		}
		
		try
		{
			// Only a barrel named "p_Barrel(Clone)", as Instantiate names a copy of p_Barrel, is
			// moved.
			if (GameObject.Find("p_Barrel(Clone)"))
			{
				Transform goBarrel = GameObject.Find("p_Barrel(Clone)").transform;
				goBarrel.position = new Vector3(goBarrel.position.x, goBarrel.position.y, -2.5f);
				goBarrel = null;
			}
		}
		catch (UnityException ue)
		{
			Debug.LogError("Error : " + ue.StackTrace);
		}
	}
}
