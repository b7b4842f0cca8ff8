using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

// Analytics: the game's events reach Flurry through SocialHandler.FLURRYHALPER and FlurryController
public class AnalyticsTests : GameTest
{
	static string[] Logged(string name)
	{
		return FlurryAnalytics.events.Where(e => e.name == name).Select(e => string.Join(",", e.parameters.Select(p => p.Key + "=" + p.Value))).ToArray();
	}

	[Fact]
	public void The_free_energy_refill_logs_its_event_with_the_level()
	{
		FlurryAnalytics.events.Clear();
		FlurryAnalytics.sessionKey = null;
		Scene.Boot();
		Assert.Equal("FLURRY_API_KEY_ANDROID", FlurryAnalytics.sessionKey);
		GameObject prefab = new GameObject("ReloadFreeEnergy");
		Player.Register("prefab/ReloadFreeEnergy", prefab);
		prefab.AddComponent<k_ReloadFreeEnergyScript>();

		foreach (int level in new[] { 3, 10, 12 })
		{
			PlayerPrefs.SetInt("last_played_level", level);
			Object.Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
			Player.Frame();
		}

		Assert.Equal(new[] { "Free_Energy_Refill_First_Time=Level 03", "Free_Energy_Refill_First_Time=Level 10", "Free_Energy_Refill_First_Time=Level 12" }, Logged("Energy"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Replaying_a_failed_level_with_a_video_logs_through_FlurryController()
	{
		FlurryAnalytics.events.Clear();
		Scene.Boot();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		LevelEditor.EditLevel_ID = "12";
		GameObject failed = new GameObject("level_failed(Clone)");
		failed.AddComponent<AudioSource>();
		s_level_failed popup = failed.AddComponent<s_level_failed>();
		popup.enabled = false;
		// the pop-up as its Start leaves it, ready for a tap (Start builds the whole pop-up)
		typeof(s_level_failed).GetField("allow_click", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(popup, true);
		GameObject video = new GameObject("btn_watchvideo");
		video.AddComponent<Animation>();
		video.transform.parent = failed.transform;

		failed.SendMessage("touch_handler", video);
		Player.Frame();

		LevelEditor.EditLevel_ID = "1";
		Assert.Equal(new[] { "1_Area_Retry_With_Video=12" }, Logged("Replay_with_Video"));
		Assert.Empty(Errors);
	}
}
