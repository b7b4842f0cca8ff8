using UnityEngine;
using System.Collections;

// the daily spin wheel (on DailySpin_Root): one free spin a day, spins bought with gems in s_dailySpinReward
public class DailySpinHandler : MonoBehaviour {

	public static string CurrentObject = string.Empty;	// prize of the last spin: Power_0 nothing, Power_1 coins, Power_2 energy, Power_3 gems
	public static int SpinbuySlot = 5;				// spins bought for "dailySpinGems" gems

	private bool allow_click = true;
	private bool started;

	void Start () {
		string today = System.DateTime.Now.ToString("yyyyMMdd");
		if(PlayerPrefs.GetString("dailySpinDay", string.Empty) != today) {
			PlayerPrefs.SetString("dailySpinDay", today);
			if(PlayerPrefs.GetInt("totalSpin", 1) < 1) {
				PlayerPrefs.SetInt("totalSpin", 1);
			}
		}
		showSpins();
		started = true;
	}

	void showSpins () {
		tk2dTextMesh spin_text = GameObject.Find("spin_text").GetComponent<tk2dTextMesh>();
		spin_text.text = PlayerPrefs.GetInt("totalSpin", 1).ToString();
		spin_text.Commit();
		transform.FindChild("0_spin_popup").gameObject.SetActive(PlayerPrefs.GetInt("totalSpin", 1) == 0);
	}

	// enabled again when the reward or spin purchase pop up closes
	void OnEnable () {
		allow_click = true;
		if(started) {
			showSpins();
		}
	}

	void Update () {
		if(Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit) && hit.transform.tag == "GUI_Button" && allow_click) {
					StartCoroutine(touch_handler(hit.transform.gameObject));
				}
			}
		}
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			allow_click = false;
			StartCoroutine(onClose());
		}
	}

	IEnumerator touch_handler (GameObject Btn) {
		if(Btn.name == "btn_spin" && allow_click && PlayerPrefs.GetInt("totalSpin", 1) > 0) {
			allow_click = false;
			if(s_SettingScreen.sound_status == 1) {
				audio.Play();
			}
			PlayerPrefs.SetInt("totalSpin", PlayerPrefs.GetInt("totalSpin", 1) - 1);
			transform.FindChild("btn_Close").renderer.enabled = false;
			showSpins();

			int prize = Random.Range(0, 4);
			CurrentObject = "Power_" + prize;
			// three turns, then stop with the prize's quarter of the wheel at the top
			GameObject wheel = transform.FindChild("wheel").gameObject;
			float turn = (prize * 90f - wheel.transform.localEulerAngles.z) / 360f;
			if(turn < 0) {
				turn += 1;
			}
			iTween.RotateBy(wheel, iTween.Hash("z", 3 + turn, "time", 3f, "easeType", "easeOutCubic"));
			yield return new WaitForSeconds(3.2f);
			wheel = null;

			// s_dailySpinReward gives the prize; it enables this wheel again when closed
			enabled = false;
			GameObject reward = (GameObject)Instantiate(Resources.Load("prefab/dailySpinReward"));
			reward.AddComponent<s_dailySpinReward>();
			reward = null;
		}
		else if(Btn.name == "btn_Close" && allow_click) {
			allow_click = false;
			if(s_SettingScreen.sound_status == 1) {
				audio.Play();
			}
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(onClose());
		}
	}

	IEnumerator onClose () {
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage("ClosePopUps", gameObject);
		yield return new WaitForSeconds(0.5f);
		s_menu_scroll.pop_up_Flag = false;
		s_menu_scroll.do_click = 0;
	}
}
