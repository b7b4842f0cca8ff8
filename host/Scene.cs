// The first scene of the game, as the host builds it (scenes are engine assets and are not written): only the named
// objects that the start scripts look up, with the components the code expects on them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scene
{
	static Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

	// the object at a path like "menu/main_screen/main_design", made with its parents where missing; roots start inactive
	public static GameObject Make(string path, params Type[] components)
	{
		GameObject go;
		if (!made.TryGetValue(path, out go))
		{
			int cut = path.LastIndexOf('/');
			go = new GameObject(path.Substring(cut + 1));
			if (cut < 0)
				go.SetActive(false);
			else
				go.transform.parent = Make(path.Substring(0, cut)).transform;
			made[path] = go;
		}
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	// a component that the scene holds disabled
	public static void Disabled(string path, Type type)
	{
		((Behaviour)Make(path, type).GetComponent(type)).enabled = false;
	}

	// activates every root made so far, as a scene load does
	public static void Load()
	{
		foreach (KeyValuePair<string, GameObject> p in made)
			if (p.Key.IndexOf('/') < 0)
				p.Value.SetActive(true);
		made.Clear();
	}

	// the first scene: camera, social object, store and loading screen
	public static GameObject Build()
	{
		GameObject cam = Make("Main Camera", typeof(Camera), typeof(AudioSource), typeof(NotificationController), typeof(CloudDataController));
		cam.tag = "MainCamera";
		Make("SocialHandler", typeof(SocialHandler));
		// the store: Sdkbox's IAP with its callbacks wired to InAppShopController, as the inspector wires them
		GameObject store = Make("InAppShopController", typeof(Sdkbox.IAP), typeof(InAppShopController));
		Sdkbox.IAP iap = store.GetComponent<Sdkbox.IAP>();
		InAppShopController shop = store.GetComponent<InAppShopController>();
		iap.onSuccess = shop.OnSuccess;
		iap.onFailure = shop.OnFailure;
		iap.onProductRequestSuccess = shop.OnProductRequestSuccess;
		iap.onProductRequestFailure = shop.OnProductRequestFailure;
		iap.onRestoreComplete = shop.OnProductRestoreComplete;
		Make("BG");
		Make("loadScreen/battery/Loader", typeof(Renderer));
		Make("loadScreen/battery/key");
		Make("loadScreen/battery/progress");
		Make("loadScreen/battery/bulb", typeof(tk2dSprite));
		Make("loadScreen/tips_box/tip_text", typeof(tk2dTextMesh));
		Make("loadScreen/icon");
		Make("loadScreen/rv_logo");
		GameObject load = Make("loadScreen", typeof(s_loadScreen));
		Load();
		return load;
	}

	// builds the first scene and runs frames until the loading screen is gone (a minute at most), building the level
	// that s_loadScreen loads when it asks for it; returns the loading screen
	public static GameObject Boot()
	{
		GameObject load = Build();
		for (int i = 0; i < 30 * 60 && load; i++)
		{
			Player.Frame();
			if (Player.LoadedLevel == "LevelPlayMode" && GameObject.Find("menu") == null)
				LevelPlayMode();
		}
		Player.Frames(30);
		return load;
	}

	// the level that s_loadScreen loads: the menu and s_scene2, which starts the game on the camera
	public static void LevelPlayMode()
	{
		Make("menu", typeof(AudioSource));
		Make("menu/main_screen/main_design/bg_box/eyeAnim", typeof(tk2dSprite));
		Make("menu/main_screen/main_design/arrow");
		Make("menu/main_screen/btn_fbmail/txt_back");
		Make("menu/main_screen/btn_fbmail/text_social_media", typeof(tk2dTextMesh));
		Make("menu/buttons/btn_coins/text_coins", typeof(tk2dTextMesh));
		Make("menu/buttons/btn_gems/text_gems", typeof(tk2dTextMesh));
		Make("menu/btn_energy", typeof(tk2dSprite));
		Make("menu/btn_energy/plus_energy", typeof(tk2dSprite));
		Make("menu/btn_energy/text_energy", typeof(tk2dTextMesh));
		Make("menu/btn_energy/text_energy_time", typeof(tk2dTextMesh));
		Make("menu/main_screen/btn_goal/new_goal_image", typeof(tk2dSprite));
		for (int i = 1; i <= 8; i++)
		{
			Make("menu/main_screen/main_design/episod_" + i, typeof(Renderer));
			Make("menu/main_screen/main_design/episod_" + i + "/lock_image", typeof(tk2dSprite));
			Make("menu/main_screen/main_design/episod_" + i + "/FB_Dialog");
			Make("menu/main_screen/main_design/episod_" + i + "/btn_star_" + i + "/text_star_" + i, typeof(tk2dTextMesh));
		}
		Disabled("menu/main_screen", typeof(s_menu));
		Disabled("menu/main_screen/main_design", typeof(s_menu_scroll));
		Make("rays");
		Make("raysParticle");
		Make("otherScreen/balck_back", typeof(Renderer));
		Make("otherScreen/FB_Black", typeof(Renderer));
		Make("otherScreen/goal_achieved", typeof(AudioSource)).SetActive(false);
		// the music the menus switch between by its name is missing: blank placeholders
		foreach (string clip in new[] { "MainScreenBG", "GameplayBG-ZR", "halloweenBG", "IndianBG1", "MainButton" })
			Player.Register(clip, new AudioClip { name = clip });
		Make("otherScreen/inapp").SetActive(false);
		Make("scene2", typeof(s_scene2)).GetComponent<s_scene2>().MainScreen = Make("menu/main_screen");
		Load();
	}
}
