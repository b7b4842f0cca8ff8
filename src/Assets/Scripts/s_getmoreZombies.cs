/*
 * Runs a popup that fades in a black backdrop on start and bumps a persisted count of how often it
 * has appeared. Touches are raycast onto objects tagged "GUI_Button" and handled in a coroutine.
 * The close button and the Escape key share one path: save the free-retry time when "gotFreePower"
 * is 1, ask the main camera to close this popup, tell any "level_failed(Clone)" object, and hide
 * the backdrop. The get-zombies button opens the zombie shop when online, or an alert popup when
 * offline. The allow_click flag stops further input once any of these starts.
 */
using UnityEngine;
using System.Collections;

public class s_getmoreZombies : MonoBehaviour
{
    /// <summary>
    /// Found under "otherScreen" in Start and hidden again on every close path.
    /// </summary>
    private GameObject blackImage;	
	/// <summary>
	/// Set false by Escape, close and get-zombies, and never set back here, so the popup handles
	/// only one action.
	/// </summary>
	bool allow_click=true;	

    void Start()
    {


		// Persists across sessions; a stored 2 becomes 3.
		int value = PlayerPrefs.GetInt("GetMoreZombiesShowed",0);
		PlayerPrefs.SetInt("GetMoreZombiesShowed",++value);
			
		blackImage =GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
		blackImage.SetActive(true);
		blackImage.transform.localPosition=new Vector3(0,0,-7.5f);
		iTween.FadeTo(blackImage,1,0.3f);
    }

    void Update()
    {

        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit hit;

                // Only hits within 10 units of the camera count.
                if (Physics.Raycast(ray, out hit, 10))
                {
                    if (hit.transform.tag == "GUI_Button")
                    {
						if(allow_click)
						{						
							StartCoroutine(touch_handler(hit.transform.gameObject));
						}
                    }
                }
            }
        }

		// Escape also needs the shared s_touch_handler.allow_backPress flag, and closes at once
		// with no sound, punch or delay.
		if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
		{
			allow_click = false;
			if(PlayerPrefs.GetInt("gotFreePower")==1)
			{
				// DateTime.ToBinary keeps the value round-trippable through DateTime.FromBinary.
				PlayerPrefs.SetString("FreeRetryTime",System.DateTime.Now.ToBinary().ToString());
			}			
			s_touch_handler.closePopupTime=0.3f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			if(GameObject.Find("level_failed(Clone)")!=null)
			{			
				GameObject.Find("level_failed(Clone)").SendMessage("setBool");					
			}
			iTween.FadeTo(blackImage,0,0.3f);	
			blackImage.SetActive(false);
		}
    }



    IEnumerator touch_handler(GameObject Btn)
    {

        if (Btn.name == "btn_close")
        {
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear",
                                                                     "time",1f));

			if(s_SettingScreen.sound_status==1)
			{
            	audio.Play();
			}

			allow_click = false;
			if(PlayerPrefs.GetInt("gotFreePower")==1)
			{
				PlayerPrefs.SetString("FreeRetryTime",System.DateTime.Now.ToBinary().ToString());
			}			
			// The 0.5 s wait lets the punch animation and sound play before the popup closes.
			yield return new WaitForSeconds(0.5f);
			
			s_touch_handler.closePopupTime=0.3f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			if(GameObject.Find("level_failed(Clone)")!=null)
			{			
				GameObject.Find("level_failed(Clone)").SendMessage("setBool");					
			}
			iTween.FadeTo(blackImage,0,0.3f);		
			blackImage.SetActive(false);
        }
		else if(Btn.name == "btn_getZombies")
		{
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear",
                                                                     "time",1f));

			if(s_SettingScreen.sound_status==1)
			{
            	audio.Play();
			}
			allow_click = false;
			if(PlayerPrefs.GetInt("gotFreePower")==1)
			{
				PlayerPrefs.SetString("FreeRetryTime",System.DateTime.Now.ToBinary().ToString());
			}			
			yield return new WaitForSeconds(0.5f);
			// Offline, the alert popup gets s_closeZombieShop attached instead of the shop
			// opening.
			if (s_mainCamera.isInternetAvailable())
			{	
				s_touch_handler.closePopupTime=0.3f;
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				GameObject zombie_shop = (GameObject)Instantiate(Resources.Load("prefab/zombie_shop"));
				zombie_shop.SendMessage("offerCheck");
				zombie_shop.transform.localPosition+= new Vector3(0,0,-4);				
				Camera.main.SendMessage("OpenPopUps",zombie_shop);
				// Marks this popup as the screen the shop was reached from.
				ShopDetails_Weapon.last_Screen="getMoreZombies";
			}
			else
			{				
				s_touch_handler.closePopupTime=0.3f;
				Camera.main.SendMessage("ClosePopUps", transform.gameObject);
				
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.transform.localPosition+= new Vector3(0,0,-4);
				
				connection_error.AddComponent<s_closeZombieShop>();
				s_touch_handler.openPopupTime=0.3f;
				ShopDetails_Weapon.last_Screen="getMoreZombies";					
				Camera.main.SendMessage("OpenPopUps",connection_error);
			}			
		}
    }


}
