using UnityEngine;

public class s_goal : MonoBehaviour {

	// true while the goal screen is up
	public static bool goal_active;

	// the screen opens: each goal not completed written into its list item, in the list's order (Scroller reads them by number)
	void Start()
	{
		goal_active = true;
		// places past the goals left are hidden: there is nothing to show or tap there
		for(int i = s_mainCamera.mlist_notCompletedGoals.Count; transform.FindChild("list/notcompleted" + (i + 1)) != null; i++)
		{
			transform.FindChild("list/notcompleted" + (i + 1)).gameObject.SetActive(false);
		}
		for(int i = 0; i < s_mainCamera.mlist_notCompletedGoals.Count; i++)
		{
			goals myGoal = s_mainCamera.mlist_notCompletedGoals[i];
			Transform item = transform.FindChild("list/notcompleted" + (i + 1));
			tk2dTextMesh goal_text = item.FindChild("goal_text").GetComponent<tk2dTextMesh>();
			goal_text.text = myGoal.goal_title + "\n" + myGoal.name + "\n" + myGoal.rewardQty;
			goal_text.Commit();
			tk2dSprite reward_image = item.FindChild("reward_image").GetComponent<tk2dSprite>();
			if(myGoal.rewardUnit == 1) //coins
			{
				reward_image.spriteId = reward_image.GetSpriteIdByName("coins");
			}
			else if(myGoal.rewardUnit == 2) //gems
			{
				reward_image.spriteId = reward_image.GetSpriteIdByName("gems");
			}
			else if(myGoal.rewardUnit == 3) //lives
			{
				reward_image.spriteId = reward_image.GetSpriteIdByName("energy");
			}
		}
	}

	// sent by Scroller (back key, btn_close): the screen closes and the menu comes back, as Scroller's callEpisodScreen does it
	void closeGoal()
	{
		goal_active = false;
		transform.FindChild("list").SendMessage("callEpisodScreen");
	}
}
