using UnityEngine;

public class s_SettingScreen {

	// 1 = on, 0 = off; loaded from and saved to PlayerPrefs "setSoundStatus" / "setMusicStatus" by s_touch_handler, s_mainCamera and s_pause
	public static int sound_status = 1;
	public static int music_status = 1;
}
