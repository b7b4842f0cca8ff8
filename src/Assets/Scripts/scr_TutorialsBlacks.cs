/*
 * Runs the level 1 and level 2 tutorial intros. Start spawns the instruction hand, and for either
 * level waits 0.3 s, then animates the hand, aim and cannon and places the black overlay panels
 * beside the target or zombie-count text. OnDestroy undoes the looping Targets scale tween that
 * Start begins for level 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class scr_TutorialsBlacks : MonoBehaviour
{
	private GameObject goTargets;
	private GameObject goHand;
	private GameObject goZombieCount;
	
	IEnumerator Start()
	{
		goTargets = GameObject.Find("target_text");
		
		goHand = (GameObject)Instantiate((GameObject)Resources.Load("LC_Objects/Others/p_zombie_inst_hand"));
		goHand.AddComponent<GamePlayObject>();
		
		if (LevelEditor.EditLevel_ID == "1")
        {
            // The cannon and aim are looked up only after this 0.3 s wait.
            yield return new WaitForSeconds(0.3f);
            GameObject goCannon = GameObject.Find("p_Cannon(Clone)");
            goHand.transform.position = goCannon.transform.position;
			GameObject goAim = GameObject.Find("main").transform.FindChild("gameplay_top").transform.FindChild("p_aim").gameObject;
			goAim.transform.position = goCannon.transform.position;
			
			transform.FindChild ("TopLeft_Black").position = new Vector3 ((goTargets.transform.position.x - 6.27f), 4.65f, -4.3f);

           iTween.MoveTo(goHand, iTween.Hash("x", -1.8f, "y", 1f, "z", -3, "time", 2));
            iTween.MoveTo(goAim, iTween.Hash("x", -1.8f, "y", 2f, "time", 3));
            iTween.RotateTo(goCannon, iTween.Hash("z", 65, "time", 3, "delay", 0.5f));
			iTween.ScaleTo(goTargets.transform.FindChild("Targets").gameObject, iTween.Hash("x", 1.5f, "y", 1.5f, "time", 0.3f, "looptype", "pingpong", "easeType", "linear"));
			
			goCannon = null;
			goAim = null;

        }

        if (LevelEditor.EditLevel_ID == "2")
        {
			
			yield return new WaitForSeconds(0.3f); 
			GameObject goCannon = GameObject.Find("p_Cannon(Clone)");
			goHand.transform.position = goCannon.transform.position;
			
			GameObject goZombies = GameObject.Find("zombieCount");
			
			// The aim is cloned at half opacity as a child one unit above the hand, so the copy
			// moves with the hand.
			GameObject goAim = (GameObject)Instantiate(GameObject.Find("main").transform.FindChild("gameplay_top").transform.FindChild("p_aim").gameObject);
			goAim.GetComponent<tk2dSprite>().color = new Color(1,1,1,0.5f);
			goAim.transform.parent = goHand.transform;
			goAim.transform.localPosition = new Vector3(0, 1, 0);
			
			transform.FindChild ("TopLeft_Black").position = new Vector3 ((goZombies.transform.position.x - 6.4f), 4.65f, -4.3f);
			transform.FindChild ("TopCenter").gameObject.SetActive (true);
			goZombies = null;

			iTween.MoveTo(goHand, iTween.Hash("x", 4.8f, "y", 1.6f, "z", -3, "time", 4));
			iTween.RotateTo(goCannon, iTween.Hash("z", 60, "time", 2, "delay", 0.5f));
			
			goCannon = null;
			goAim = null;
        }
		
		// Runs for every level; Mathf.Abs keeps this x non-negative.
		transform.FindChild ("TopRight_Black").position = new Vector3 (Mathf.Abs (goTargets.transform.position.x + 6.33f), 4.65f, -4.7f);
	}
	
	void Update () 
	{
	}

	/// <summary>
	/// Stops the pingpong tween and resets the scale, otherwise Targets could be left at any size
	/// between 1 and 1.5. It expects goTargets to have been found in Start.
	/// </summary>
	void OnDestroy()
	{
		iTween.Stop(goTargets.transform.FindChild("Targets").gameObject);
		goTargets.transform.FindChild("Targets").localScale = Vector3.one;
		goTargets = null;
	}
}
