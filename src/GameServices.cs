using UnityEngine;
using Prime31;

// Google Play game services for the menus (s_touch_handler, s_menu), through Prime31's PlayGameServices
public class GameServices {

	public static GameServices instance = new GameServices();

	public bool isUserLoggedIn()
	{
		return PlayGameServices.isSignedIn();
	}

	public void OnGoogleSignInClick()
	{
		PlayGameServices.authenticate();
	}

	public void OnAchievementClick()
	{
		PlayGameServices.showAchievements();
	}

	public void OnLeaderBoardClick()
	{
		PlayGameServices.showLeaderboards();
	}

	// s_touch_handler asks for a sign-in and then waits for it (s_mainCamera.GPGS_thresholdTime)
	public void RequestManager(string request)
	{
		if(!PlayGameServices.isSignedIn()) {
			PlayGameServices.authenticate();
		}
	}
}
