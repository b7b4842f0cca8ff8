/*
 * Turns a popup into a "Purchase Failed!" notice and closes it on an OK tap or the back key. Start
 * first closes the in-app screen's current child popup if that screen is active. After 0.3s it
 * hides the icon, swaps the background and button sprites, sets the texts and tweens x to 0. Both
 * close routes go through OnClose once, guarded by alllow_click. OnClose either hands control back
 * to the in-app screen or closes itself for the daily-spin path.
 */
using UnityEngine;
using System.Collections;

public class s_purchaseFailed : MonoBehaviour
{
	bool alllow_click=true;
	IEnumerator Start()
	{
		iTween.Stop(gameObject);
		// FindChild through otherScreen reaches inapp even when it is inactive.
		// GameObject.Find("inapp") only finds active objects, so the later Find calls run only
		// after this active check.
		if((GameObject.Find("otherScreen").transform.FindChild("inapp")).gameObject.activeSelf == true)
		{
			s_touch_handler.closePopupTime = 0.3f;
			if (GameObject.Find("inapp") != null && (GameObject.Find("inapp").transform.childCount > 0))
			{
				Camera.main.SendMessage("ClosePopUps", GameObject.Find("inapp").transform.GetChild(0).gameObject);
			}
		}
		// The wait matches the 0.3s close time set above, so the restyle happens after the old
		// popup has closed.
		yield return new WaitForSeconds(0.3f);
		(transform.FindChild("icon")).gameObject.SetActive(false);
		
		var text_bg = (tk2dSprite)((transform.FindChild("textBg")).gameObject).GetComponent(typeof(tk2dSprite));
		text_bg.transform.localPosition = new Vector3(0, 0, -0.3f);
		text_bg.spriteId = text_bg.GetSpriteIdByName("1-bg");
		
		var title_text = (tk2dTextMesh)((transform.FindChild("title_text")).GetComponent(typeof(tk2dTextMesh)));
		title_text.text = "Purchase Failed!";
		title_text.Commit();

		var message_text = (tk2dTextMesh)((text_bg.transform.FindChild("message_text")).GetComponent(typeof(tk2dTextMesh)));
		message_text.text = "Please Try Again Later.";
		message_text.LineSpacing = 0.3f;
		message_text.Spacing = 0.03f;
		message_text.Commit();
		
		var btn_ok = (tk2dSprite)((transform.FindChild("btn_ok")).GetComponent(typeof(tk2dSprite)));
		btn_ok.spriteId = btn_ok.GetSpriteIdByName("buy-btn");
		var btn_text = (tk2dTextMesh)((btn_ok.transform.GetChild(0)).GetComponent(typeof(tk2dTextMesh)));
		btn_text.text = "OK";
		btn_text.Commit();
		btn_ok.transform.localPosition = new Vector3(0, -2.9f, -0.3f);
		
		btn_ok = null;
		btn_text = null;
		text_bg = null;   
		title_text = null;
		message_text = null;

		iTween.MoveTo(gameObject, iTween.Hash("x", 0, "time", 0.3f, "easeType", "linear"));
	}
	
	void Update()
	{
		// Any touch phase counts, so a held finger starts touch_handler every frame. Only the
		// first call gets past alllow_click.
		if (Input.touchCount > 0)
		{
			
			Touch touch = Input.GetTouch(0);
			
			Ray ray = Camera.main.ScreenPointToRay((Vector3)touch.position);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit))
			{
				if (hit.transform.tag == "GUI_Button")
				{
					StartCoroutine(touch_handler(hit.transform.gameObject));
				}
			}
			
		}
		
		if (Input.GetKeyUp (KeyCode.Escape) && alllow_click && s_touch_handler.allow_backPress)
		{
			alllow_click = false;
			StartCoroutine(OnClose());
		}
		
	}

	IEnumerator touch_handler(GameObject Btn)
	{
		if(Btn.name == "btn_ok" && alllow_click)
		{
			alllow_click = false;
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));
			if (s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(OnClose());
		}
		
	}

	IEnumerator OnClose()
	{
		s_touch_handler.closePopupTime = 0.5f;
		// On the normal path, the inactive inapp screen is reactivated and sent OnBackPress with
		// this popup.
		if(ShopDetails_Weapon.last_Screen != "dailySpinConnection")
		{
		(GameObject.Find("otherScreen").transform.FindChild("inapp")).active = true;
		(GameObject.Find("otherScreen").transform.FindChild("inapp")).SendMessage("OnBackPress",transform.gameObject);
		}
		else
		{
			// On the daily-spin path, after the 0.5s close, the menu click flag is reset and
			// last_Screen is cleared, so later failures take the normal path.
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps", transform.gameObject);
			yield return new WaitForSeconds(0.5f);
			s_menu_scroll.do_click = 0;
			ShopDetails_Weapon.last_Screen = string.Empty;
		}
	}
}
