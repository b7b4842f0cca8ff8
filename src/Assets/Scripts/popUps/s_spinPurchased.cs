/*
 * A popup confirming a bought pack of daily spins. Start charges gems through a spendGems message
 * to the main camera and disables an open daily-spin screen's handler. It then stages a timed
 * reveal: the gift-box scales in, the text and rotating rays appear, the black overlay shows and
 * the bg window opens. Only then does it set allow_click. Both the got_spin button and the
 * close/back path close this popup and return to the daily spin. They re-enable the existing
 * DailySpinHandler and fade the overlay, or instantiate a new DailySpin_Root if none exists.
 */
using UnityEngine;
using System.Collections;

public class s_spinPurchased : MonoBehaviour {

	/// <summary>
	/// Starts false and is set only at the end of Start, about 2.2 seconds in (1.0 + 0.7 + 0.5), so
	/// input during the reveal is ignored.
	/// </summary>
	private bool		allow_click;
	private GameObject	FB_blackImage;
	IEnumerator Start () {
		// Uses 10 when the "dailySpinGems" key was never saved.
		int gemsSpend = PlayerPrefs.GetInt("dailySpinGems",10);
		Camera.main.SendMessage("spendGems",gemsSpend);

		// Unity appends "(Clone)" to instantiated names, so this finds the daily spin created from
		// the prefab. Disabling its handler stops its Update until a closing path re-enables it.
		if(GameObject.Find("DailySpin_Root(Clone)") != null){
			GameObject.Find("DailySpin_Root(Clone)").GetComponent<DailySpinHandler>().enabled=false;
		}

		//Name this window
		tk2dTextMesh title_text = (tk2dTextMesh)transform.FindChild("bg").FindChild("title").GetComponent(typeof(tk2dTextMesh));
		title_text.text = "Congratulations";
		title_text.Commit();	

		GameObject reward = (GameObject) transform.FindChild("reward").gameObject;
		tk2dSprite reward_image = (tk2dSprite)reward.transform.FindChild("reward_image").GetComponent(typeof(tk2dSprite));
		//Reward text
		tk2dTextMesh reward_text = (tk2dTextMesh)reward.transform.FindChild("reward_text").GetComponent(typeof(tk2dTextMesh));
		
		// Hidden until the reveal is done, then repositioned and shown.
		reward_text.gameObject.SetActive(false);
		//Reward Icon
		reward_image.spriteId= reward_image.GetSpriteIdByName("gift-box");
		
		//rotating image from scale to grow
		reward_image.transform.position += new Vector3(0.15f, 0.63f, 0.00f);
		// Grows to scale 1 over 1 second with overshoot; the following 1 second wait lets it
		// finish.
		iTween.ScaleTo(reward_image.gameObject,iTween.Hash("x", 1 , "y", 1, "time", 1f, "easeType", "easeOutBack"));
		yield return new WaitForSeconds(1.0f);
		reward_text.text = "You Have Successfully Purchased " + DailySpinHandler.SpinbuySlot +
			" Spins";
		// The text is 38 characters plus the digits, for example 39 when SpinbuySlot is 5, so 50
		// leaves room for the number.
		reward_text.maxChars = 50;
		reward_text.Commit();

		//Show rays behind reward image
		reward.transform.FindChild("rays").gameObject.SetActive(true);
		reward.transform.FindChild("rays").localPosition = new Vector3(0.0f, 0.63f, 0.0f);
		// iTween RotateBy counts whole turns, so this spins the rays one full turn clockwise on z
		// every 3 seconds, looping forever.
		iTween.RotateBy(reward.transform.FindChild("rays").gameObject,iTween.Hash("x", 0, "y", 0, "z", -1,"time", 3f, "loopType", "loop", "easeType", "linear"));

		
		// Sets bg x to 20, keeping y and z, before OpenPopUps is sent for bg.
		transform.FindChild("bg").transform.localPosition = new Vector3(20, transform.FindChild("bg").transform.localPosition.y, transform.FindChild("bg").transform.localPosition.z);
		yield return new WaitForSeconds(0.7f);
		transform.Find("bg").gameObject.SetActive(true);
		FB_blackImage = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
		// When inactive, the overlay is enabled, faded to full alpha in 0.5 seconds and placed at
		// z -5.5.
		if(FB_blackImage.activeSelf == false&&FB_blackImage!=null){
			FB_blackImage.SetActive(true);
			iTween.FadeTo(FB_blackImage,1,0.5f);
			FB_blackImage.transform.localPosition = new Vector3(FB_blackImage.transform.localPosition.x, FB_blackImage.transform.localPosition.y, -5.5f);
		}

		//Open popup
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps", transform.Find("bg").gameObject);
		
		// got_spin is hidden while the window opens and shown with the text after 0.5 seconds;
		// btn_spin and btn_Buy stay hidden.
		transform.FindChild("got_spin").gameObject.SetActive(false);
		transform.FindChild("bg").transform.FindChild("btn_spin").gameObject.SetActive(false);
		transform.FindChild("bg").transform.FindChild("btn_Buy").gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		
		reward_text.transform.localPosition = new Vector3(0.0f,-1.8f,-0.3f);
		reward_text.gameObject.SetActive(true);
		transform.FindChild("got_spin").gameObject.SetActive(true);
		
		allow_click = true;
	}
	
	/// <summary>
	/// Report for finger touch.
	/// </summary>
	void Update () {
		if(Input.touchCount > 0){
			Touch touch = Input.GetTouch(0);
			
			if(touch.phase == TouchPhase.Began)
			{
				// Set on every new touch, whatever it lands on.
				s_menu_scroll.pop_up_Flag = true;
			}
			
			if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary){
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(touch.position);	// (Vector3)touch.position
				if(Physics.Raycast(ray,out hit)){
					// Checking allow_click here means no coroutine starts during the reveal;
					// touch_handler then clears it at once.
					if(hit.transform.tag == "GUI_Button" && allow_click == true){
						StartCoroutine(touch_handler(hit.transform.gameObject));
					}
				}
			}
		}
		
		//Report for Android back Key
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(allow_click && s_touch_handler.allow_backPress) {
				// Cleared before OnClose starts so repeated key presses or touches cannot start a
				// second close.
				allow_click = false;
				StartCoroutine(OnClose());
			}
		}
	}
	/// <summary>
	/// Button touch handler.
	/// </summary>
	/// <param name="Btn">Button</param>
	IEnumerator touch_handler(GameObject Btn){
		//Check which button was touched
		if(Btn.name == "got_spin"){       //Yes Button
			//Play SoundEffects
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			allow_click = false;
			//PunchScale
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType", "linear", "time", 1f));

			yield return new WaitForSeconds(0.5f);
			//Destroy self
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",this.gameObject);	//Destroy self

			yield return new WaitForSeconds(0.3f);
			
			s_touch_handler.openPopupTime = 0.3f;
			// Same restore as OnClose, except openPopupTime is set before the branch rather than
			// only for a new DailySpin_Root.
			if(GameObject.Find("DailySpin_Root(Clone)") != null){
				GameObject.Find("DailySpin_Root(Clone)").GetComponent<DailySpinHandler>().enabled=true;
				if(FB_blackImage != null){
					// The overlay fades over 0.3 seconds and is deactivated only after that wait.
					iTween.FadeTo(FB_blackImage, 0, 0.3f);
					yield return new WaitForSeconds(0.3f);
					FB_blackImage.SetActive(false);
				}
				// Shows the daily spin's own close button again.
				GameObject.Find("DailySpin_Root(Clone)").transform.FindChild("btn_Close").gameObject.SetActive(true);
			}else{
				// With no daily spin open, a new one is created and opened.
				GameObject dailySpin = (GameObject)Instantiate(Resources.Load("prefab/DailySpin_Root"));
				Camera.main.SendMessage("OpenPopUps", dailySpin);
			}
			
		}else if(Btn.name == "btn_close"){ //No button
			//Play SoundEffects
			if(s_SettingScreen.sound_status == 1){
				audio.Play();
			}
			allow_click = false;
			//PunchScale
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType", "linear", "time", 1f));
			
			yield return new WaitForSeconds(0.5f);
			// The close button shares the back-key path.
			StartCoroutine(OnClose());
		}
	
	}

	/// <summary>
	/// Closes this popup, waits the 0.3 second close time, then restores or recreates the daily
	/// spin.
	/// </summary>
	IEnumerator OnClose()
	{
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps",this.gameObject);	//Destroy self
		
		yield return new WaitForSeconds(0.3f);
		
		//Create DailySpin
		if(GameObject.Find("DailySpin_Root(Clone)") != null){
			GameObject.Find("DailySpin_Root(Clone)").GetComponent<DailySpinHandler>().enabled=true;
			if(FB_blackImage != null){
				iTween.FadeTo(FB_blackImage, 0, 0.3f);
				yield return new WaitForSeconds(0.3f);
				FB_blackImage.SetActive(false);
			}
			GameObject.Find("DailySpin_Root(Clone)").transform.FindChild("btn_Close").gameObject.SetActive(true);
		}else{
			GameObject dailySpin = (GameObject)Instantiate(Resources.Load("prefab/DailySpin_Root"));
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps", dailySpin);
		}
	}
}
