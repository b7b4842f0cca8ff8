/*
 * Shows the result of a daily spin, pays the prize and then opens a panel where more spins can be
 * bought with gems. Start reads DailySpinHandler.CurrentObject to choose the prize. It updates
 * s_mainCamera's coins, gems or energy and saves them to PlayerPrefs, and then animates the
 * reward. After that it opens the buy panel through callBG and counts the spin toward goals in
 * checkDailySpinGoal. Only then does it set allow_click so taps work. Update sends button taps to
 * touch_handler and the Escape key to OnClose, and both of these hand control back to the spin
 * wheel by enabling its DailySpinHandler.
 */
using UnityEngine;
using System.Collections;



public class s_dailySpinReward : MonoBehaviour {
	
	
	

	private bool allow_click;
	private GameObject reward;
	/// <summary>
	/// The amounts won on this spin are kept so that checkDailySpinGoal can add them to the
	/// matching goals after the animation.
	/// </summary>
	private int wonGems = 0;
	private int gotUnlucky = 0;
	private int wonCoins = 0;

	/// <summary>
	/// This is the shared backdrop that callBG fades in, and the close paths fade it out and turn
	/// it off.
	/// </summary>
	private GameObject FB_BlackImage=null;
	
	IEnumerator Start () 
	{
		tk2dTextMesh buy_gems = transform.FindChild("bg").FindChild("btn_Buy").FindChild("price_text").GetComponent<tk2dTextMesh>() as tk2dTextMesh;
		tk2dTextMesh buy_qty = transform.FindChild("bg").FindChild("btn_Buy").FindChild("qty_text").GetComponent<tk2dTextMesh>() as tk2dTextMesh;

		// The gem price comes from PlayerPrefs and is 10 when nothing is stored, and btn_Buy reads
		// the same key and default when it charges.
		buy_gems.text = PlayerPrefs.GetInt ("dailySpinGems", 10).ToString ();
		buy_gems.Commit ();
		buy_qty.text = DailySpinHandler.SpinbuySlot.ToString ();
		buy_qty.Commit ();
		buy_gems = null;
		buy_qty = null;

		reward = transform.FindChild("reward").gameObject;
		tk2dSprite reward_image = reward.transform.FindChild("reward_image").GetComponent<tk2dSprite>();
		 tk2dTextMesh reward_text = reward.transform.FindChild("reward_text").GetComponent<tk2dTextMesh>();
		tk2dTextMesh spin_text = GameObject.Find ("spin_text").GetComponent<tk2dTextMesh>();
		// Only the spin count that is shown is read here, with a default of 5.
		spin_text.text=PlayerPrefs.GetInt("totalSpin",5).ToString();
		spin_text.Commit();
		spin_text=null;

		// Each prize branch clears CurrentObject right away, but Power_0 keeps it until the check
		// after the rays animation so the losing layout can still be chosen there.
		if(DailySpinHandler.CurrentObject == "Power_1")
		{
			reward_image.spriteId = reward_image.GetSpriteIdByName("coins");
		iTween.ScaleTo(reward_image.gameObject,iTween.Hash("x",1, "y",1, "time",1f, "easeType","easeOutBack"));
		reward_text.text = "You Have Won 10 Coins.";
		s_mainCamera.Coins+=10;
		wonCoins = 10;

		Camera.main.SendMessage("collectCoins",wonCoins);
		reward_text.Commit();

			SocialHandler.FLURRYHALPER("Daily Spin","01_Prize_Won",wonCoins+" Coins");
			DailySpinHandler.CurrentObject = string.Empty;
		}
		else if(DailySpinHandler.CurrentObject == "Power_2")
		{
			reward_image.spriteId = reward_image.GetSpriteIdByName("energy");
			iTween.ScaleTo(reward_image.gameObject,iTween.Hash("x",1, "y",1, "time",1f, "easeType","easeOutBack"));
			reward_text.text = "You Have Won 1 Energy.";
			reward_text.Commit();
			// When energy is already at FullEnergy the message still says one energy was won, but
			// nothing is added or saved.
			if(s_mainCamera.energy < s_mainCamera.FullEnergy)

			{
				s_mainCamera.energy ++;

				PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
				
			}
			int wonEnergy = 1;
			SocialHandler.FLURRYHALPER("Daily Spin","01_Prize_Won",wonEnergy+" Energy");
			DailySpinHandler.CurrentObject = string.Empty;
		}
		else if(DailySpinHandler.CurrentObject == "Power_3")
		{
			reward_image.spriteId = reward_image.GetSpriteIdByName("gems");
			iTween.ScaleTo(reward_image.gameObject,iTween.Hash("x",1, "y",1, "time",1f, "easeType","easeOutBack"));
			reward_text.text = "You Have Won 2 Gems.";
			reward_text.Commit();
			s_mainCamera.Gems+=2;
			wonGems = 2;

			SocialHandler.FLURRYHALPER("Daily Spin","01_Prize_Won",wonGems+" Gems");
			DailySpinHandler.CurrentObject = string.Empty;
		}
		else if(DailySpinHandler.CurrentObject.Equals("Power_0"))
		{

			reward_image.spriteId = reward_image.GetSpriteIdByName("zombie");

			reward.transform.FindChild("rays").renderer.enabled=false;
			iTween.ScaleTo(reward_image.gameObject,iTween.Hash("x",1, "y",1, "time",1f, "easeType","easeOutBack"));
			reward_text.transform.localPosition=new Vector3(0, -1.37f, 0);
			reward_text.scale= new Vector3(0.37f, 0.37f, 1.0f);
			reward_text.LineSpacing=-0.4f;
			reward_text.maxChars=60;
			reward_text.text = "Sorry,You Haven't Won Anything Today.\nPlease Try Next Time.";
			reward_text.Commit();
			gotUnlucky = 1;
			
			SocialHandler.FLURRYHALPER("Daily Spin","01_Prize_Won","Nothing");
		}


		// Coins and gems are saved whichever prize was won, and the same happens when
		// CurrentObject matches none of the four branches.
		PlayerPrefs.SetFloat("TotalCoins",s_mainCamera.Coins);
		PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
		Camera.main.SendMessage("update_Data");
		yield return new WaitForSeconds(1);
		GameObject rays = reward.transform.FindChild("rays").gameObject;
		rays.SetActive(true);
		// RotateBy counts in full turns, so the rays make one full clockwise turn every 3 seconds
		// and keep looping.
		iTween.RotateBy(reward.transform.FindChild("rays").gameObject,iTween.Hash("x",0,"y",0,"z",-1,"time",3.0f,"loopType","loop","easeType","linear"));
		yield return new WaitForSeconds(0.5f);

		// A losing spin moves the image higher, to y = 0.95, to leave room for its two-line
		// message, while a win moves it to y = 0.63.
		if(DailySpinHandler.CurrentObject.Equals("Power_0"))
		{
			iTween.MoveTo(reward_image.gameObject,iTween.Hash("y",0.95, "time",0.5f, "easeType","linear"));
			iTween.MoveTo(rays,iTween.Hash("y",0.95, "time",0.5f, "easeType","linear"));
			DailySpinHandler.CurrentObject = string.Empty;
		}
		else
		{
			iTween.MoveTo(reward_image.gameObject,iTween.Hash("y",0.63, "time",0.5f, "easeType","linear"));
			iTween.MoveTo(rays,iTween.Hash("y",0.63, "time",0.5f, "easeType","linear"));
		}

		yield return new WaitForSeconds(0.7f);
		callBG();

		reward_text.gameObject.SetActive(true);

		reward_image = null;
		reward_text = null;
		
		checkDailySpinGoal();


		// Taps are ignored until the animation, the buy panel and the goal update have all
		// finished.
		allow_click = true;
	}

	void checkDailySpinGoal()
	{
		// Each goal that is not yet complete goes up by the amount for its kind: daily spin count
		// by 1, unlucky by 1 on a losing spin, gems won by wonGems and coins won by wonCoins. For
		// example, with the coin goal at 495 of 500 and 10 coins won, it reaches 505, and
		// goal_Complete is sent with that goal's index.
		foreach(goals goals in s_mainCamera.mlist_notCompletedGoals)
		{
			if(goals.shortName == "dailySpinCount" && goals.currentValue < goals.limit){
				goals.currentValue ++;
				
				if(goals.currentValue >= goals.limit)
				{
					
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goals));
					// The break ends the loop, so goals later in the list are not updated on this
					// spin.
					break;
				}
			}	
			else  if(goals.shortName == "unlucky7" && goals.currentValue < goals.limit){
				goals.currentValue += gotUnlucky;
				
				if(goals.currentValue >= goals.limit)
				{
					
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goals));
					break;
				}
			}
			else  if(goals.shortName == "gemsWinDailySpin" && goals.currentValue < goals.limit){

			goals.currentValue += wonGems;
			
			if(goals.currentValue >= goals.limit)
			{
				
				Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goals));
				break;
				}
			}
			else  if(goals.shortName == "dailySpinCoin500" && goals.currentValue < goals.limit){
				
					goals.currentValue += wonCoins;
				
				if(goals.currentValue >= goals.limit)
				{
					
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goals));
					break;
				}
			}
		}
	}

	void callBG(){
		FB_BlackImage = GameObject.Find ("otherScreen").transform.FindChild ("FB_Black").gameObject;
		
		if(FB_BlackImage!=null)
		{
			FB_BlackImage.SetActive(true);
			// Setting z to -5.6 places the backdrop at a fixed depth behind the buy panel before
			// it fades in over half a second.
			FB_BlackImage.transform.localPosition = new Vector3(FB_BlackImage.transform.localPosition.x,FB_BlackImage.transform.localPosition.y,-5.6f);
			iTween.FadeTo(FB_BlackImage,1,0.5f);
		}
		transform.Find("bg").gameObject.SetActive(true);
		s_touch_handler.openPopupTime=0.3f;
		Camera.main.SendMessage("OpenPopUps",transform.Find("bg").gameObject);
	}
	
	void Update()
	{
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			// Only a touch that ends or is cancelled counts as a tap, so one press triggers one
			// button.
			if(touch.phase==TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit rayHit;
				if(Physics.Raycast(ray, out rayHit))
				{       
				
				if(rayHit.transform.tag == "GUI_Button" && allow_click)
				{
						StartCoroutine(touch_handler(rayHit.transform.gameObject));
				}	
				}
			}
		}
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
		{
				allow_click = false;
				StartCoroutine(OnClose());
		}
	}
	IEnumerator touch_handler(GameObject Btn)
	{
		if(Btn.name == "btn_Buy")

		{
						if(s_SettingScreen.sound_status == 1)
						audio.Play();
			allow_click  =false;
			     iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
				
				yield return new WaitForSeconds(0.5f);
				// The saved price is read again here, so it always matches the price shown on the
				// button. For example, 12 gems against a price of 10 leaves 2.
				if(s_mainCamera.Gems >= UnityEngine.PlayerPrefs.GetInt("dailySpinGems",10))
				{
					s_mainCamera.Gems -= UnityEngine.PlayerPrefs.GetInt("dailySpinGems",10);
					
					PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
					Camera.main.SendMessage("update_Data");
					
					s_touch_handler.closePopupTime = 0.3f;
					Camera.main.SendMessage("ClosePopUps",transform.gameObject);
					
					// With nothing stored the base count is 1. For example, 0 stored spins and a
					// SpinbuySlot of 3 save 3.
					int totalAvailableSpins = PlayerPrefs.GetInt("totalSpin",1);
					totalAvailableSpins += DailySpinHandler.SpinbuySlot;	
					PlayerPrefs.SetInt("totalSpin",totalAvailableSpins);
					
					yield return new WaitForSeconds(0.3f);
					
					// A new reward popup with s_spinPurchased is created, and allow_click on this
					// one stays false because this popup has already been closed.
					GameObject pooledObject = (GameObject)Instantiate(Resources.Load("prefab/dailySpinReward"));
					
					pooledObject.AddComponent<s_spinPurchased>();

			s_menu_scroll.pop_up_Flag = true;

					(pooledObject) = null;

				}
				else
				{
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);

			// Without enough gems, this popup and the spin wheel are closed and the backdrop fades
			// out. last_Screen is then set to "dailySpin" before OutOfGems is sent.
			if(GameObject.Find("DailySpin_Root(Clone)") != null)
				{
				
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",GameObject.Find("DailySpin_Root(Clone)"));
			}

			if(FB_BlackImage != null)
			{
			
			    iTween.FadeTo(FB_BlackImage,0,0.3f);


					yield return new WaitForSeconds(0.3f);
					FB_BlackImage.SetActive(false);
			}
			


			ShopDetails_Weapon.last_Screen = "dailySpin";
			s_touch_handler.openPopupTime=0.3f;
					Camera.main.SendMessage("OutOfGems");

				}
		}
		else if(Btn.name == "btn_spin")
			{
						if(s_SettingScreen.sound_status == 1)
						audio.Play();
				allow_click  =false;
				iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
				
				yield return new WaitForSeconds(0.5f);
			s_touch_handler.closePopupTime = 0.3f;

			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			
				if(FB_BlackImage != null)
				{
					
					iTween.FadeTo(FB_BlackImage,0,0.3f);

				}

				
	// The spin wheel is enabled again straight away, but its close button is shown only after the
	// 0.3 s fade.
	GameObject.Find("DailySpin_Root(Clone)").GetComponent<DailySpinHandler>().enabled=true;

			yield return new WaitForSeconds(0.3f);

			if(FB_BlackImage != null)

				FB_BlackImage.SetActive(false);

				GameObject.Find("DailySpin_Root(Clone)").transform.Find("btn_Close").renderer.enabled=true;

			
			}
		else if(Btn.name == "btn_close")
		{
						if(s_SettingScreen.sound_status == 1)
						audio.Play();
			allow_click  =false;
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(OnClose());
		}
	}
	/// <summary>
	/// Handles closing for both btn_close and Escape, and it brings back the spin wheel the same
	/// way btn_spin does, without spending gems.
	/// </summary>
	IEnumerator OnClose()
	{

			s_touch_handler.closePopupTime = 0.3f;
			
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			
			if(FB_BlackImage != null)
			{
				
				iTween.FadeTo(FB_BlackImage,0,0.3f);
				
			}
			
			
			
			GameObject.Find("DailySpin_Root(Clone)").GetComponent<DailySpinHandler>().enabled=true;
			
			yield return new WaitForSeconds(0.3f);
			
			if(FB_BlackImage != null)
				
				FB_BlackImage.SetActive(false);

			GameObject.Find("DailySpin_Root(Clone)").transform.Find("btn_Close").renderer.enabled=true;


	}
	void OnDestroy()
	{
		
		// Clears the stored references when this object is destroyed.
		reward=null;
		FB_BlackImage=null;
	}
}
