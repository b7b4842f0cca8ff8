using UnityEngine;
using Prime31;

// Google Play game services for the menus (s_touch_handler, s_menu), through Prime31's PlayGameServices
public class GameServices {

	public static GameServices instance = new GameServices();

	GameServices()
	{
		GPGManager.authenticationSucceededEvent += authenticationSucceeded;
	}

	// the sign-in's answer, to the menus' handler on the camera (s_touch_handler): sign-in state, rewards, then the note
	void authenticationSucceeded(string playerId)
	{
		if(Camera.main != null) {
			Camera.main.SendMessage("GoogleServicesStuff", 1);
			Camera.main.SendMessage("callGPGSPopUp");
		}
	}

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
