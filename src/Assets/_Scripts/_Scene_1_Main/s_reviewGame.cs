/*
 * Runs the rate-the-game popup, whose behaviour branches on scr_MC_Play.game_mode: 0 is logged as
 * Main Menu, and other values are logged as Level Complete along with level details. Yes records
 * DoneReview, opens SocialHandler.RateUrl and closes the popup; in play mode it then reopens
 * either the allLevelComplete popup or the menu's power_screen. No closes the popup and opens the
 * feedback popup. Escape follows Yes's closing branches without opening the link. In menu mode,
 * Start raises s_menu_scroll.pop_up_Flag and OnDestroy lowers it again unless No was pressed.
 */
using UnityEngine;
using System.Collections;

public class s_reviewGame : MonoBehaviour
{
    /// <summary>
    /// Set only on No, so that OnDestroy leaves pop_up_Flag as it is after No.
    /// </summary>
    private bool isPressNo;
    /// <summary>
    /// Starts true. The first accepted Yes, No or Escape clears it and nothing sets it back, so
    /// only one action runs.
    /// </summary>
    private bool allowClick = true;

    public s_reviewGame()
    {
    }

    private void Start()
    {
        if (scr_MC_Play.game_mode == 0)
        {
            s_menu_scroll.pop_up_Flag = true;
        }
    }

    private void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled))
            {
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit hit;
                // The raycast is limited to 10 units. Update does not check allowClick;
                // touch_handler does, so repeated taps start coroutines that do nothing.
                if (Physics.Raycast(ray, out hit, 10f))
                {
                    if (hit.transform.name == "btn_yes")
                    {
                        base.StartCoroutine(touch_handler(hit.transform.gameObject));
                    }
                    else if (hit.transform.name == "btn_no")
                    {
                        base.StartCoroutine(touch_handler(hit.transform.gameObject));
                    }
                }
            }
        }
        if (Input.GetKeyUp(KeyCode.Escape) && (allowClick && s_touch_handler.allow_backPress))
        {
            allowClick = false;
            // Example: last_played_level 7 gives Level-7, which is logged as Level Level-7. With
            // no saved key, the level falls back to 1.
            string levelcompelted = "Level-" + PlayerPrefs.GetInt("last_played_level", 1);
            if (scr_MC_Play.game_mode == 1)
            {
                SocialHandler.FLURRYHALPER("Rate Us", "02_Rate_Us_NO", "Level " + levelcompelted);
            }
            // This coroutine is started by name, unlike the others here.
            base.StartCoroutine("onBackPress");
        }
    }

    private IEnumerator touch_handler(GameObject Btn)
    {
        string levelcompelted = "Level-" + PlayerPrefs.GetInt("last_played_level", 1);
        if ((Btn.name == "btn_yes") && (allowClick == true))
        {
            allowClick = false;
            if (s_SettingScreen.sound_status == 1)
            {
                base.audio.Play();
            }
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
            if (scr_MC_Play.game_mode == 0)
            {
                SocialHandler.FLURRYHALPER("Rate Us", "03_Rate_Us_Location", "Main Menu");
            }
            else
            {
                SocialHandler.FLURRYHALPER("Rate Us", "03_Rate_Us_Location", "Level Complete");
                SocialHandler.FLURRYHALPER("Rate Us", "01_Rate_Us_YES", levelcompelted);
            }
            // Saved before the 0.5 s wait, so the review counts as done even if the popup is
            // destroyed during the wait.
            PlayerPrefs.SetInt("DoneReview", 1);
            yield return new WaitForSeconds(0.5f);
            // Every branch below resets s_mainCamera.increase_count and opens the rating link
            // before asking to close this popup.
            if (scr_MC_Play.game_mode == 0)
            {
                s_mainCamera.increase_count = 0;
                Application.OpenURL(SocialHandler.RateUrl);
                s_touch_handler.closePopupTime = 0.5f;
                Camera.main.SendMessage("ClosePopUps", base.gameObject);
            }
            else if (GameObject.Find("allLevelComplete(Clone)") != null)
            {
                // When an allLevelComplete popup exists, it is sent setBool, this popup is closed,
                // and 0.3 s later the main camera is asked to open allLevelComplete again.
                GameObject.Find("allLevelComplete(Clone)").SendMessage("setBool");
                s_mainCamera.increase_count = 0;
                Application.OpenURL(SocialHandler.RateUrl);
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", base.gameObject);
                yield return new WaitForSeconds(0.3f);
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", GameObject.Find("allLevelComplete(Clone)"));
            }
            else
            {
                s_mainCamera.increase_count = 0;
                Application.OpenURL(SocialHandler.RateUrl);
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", base.gameObject);
                yield return new WaitForSeconds(0.3f);
                s_touch_handler.openPopupTime = 0.3f;
                // Otherwise the menu's power_screen is activated with all its children, checks for
                // power unlocks, and is opened in this popup's place.
                GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
                power_screen.SetActiveRecursively(true);
                power_screen.SendMessage("checkForPowerUnlock");
                Camera.main.SendMessage("OpenPopUps", power_screen);
                power_screen = null;
            }
        }
        else if ((Btn.name == "btn_no") && (allowClick == true))
        {
            allowClick = false;
            // On the No path, after the punch, OnNoClick replaces this popup with the feedback
            // prefab.
            isPressNo = true;
            if (s_SettingScreen.sound_status == 1)
            {
                base.audio.Play();
            }
            if (scr_MC_Play.game_mode == 1)
            {
                SocialHandler.FLURRYHALPER("Rate Us", "02_Rate_Us_NO", "Level " + levelcompelted);
            }
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
            yield return new WaitForSeconds(0.5f);
            base.StartCoroutine(OnNoClick());
        }
    }

    private IEnumerator OnNoClick()
    {
        s_touch_handler.closePopupTime = 0.3f;
        Camera.main.SendMessage("ClosePopUps", base.gameObject);
        yield return new WaitForSeconds(0.3f);
        // The feedback popup is spawned only after this popup's 0.3 s close delay.
        GameObject review = (GameObject)Object.Instantiate(Resources.Load("prefab/p_feedbackPopup"));
        s_touch_handler.openPopupTime = 0.3f;
        Camera.main.SendMessage("OpenPopUps", review);
        review = null;
    }

    private IEnumerator onBackPress()
    {
        // Mirrors Yes's closing branches without DoneReview or the rating link. In menu mode it
        // also raises pop_up_Flag after asking to close, and the allLevelComplete branch waits 0.5
        // s instead of 0.3 s.
        if (scr_MC_Play.game_mode == 0)
        {
            s_touch_handler.closePopupTime = 0.5f;
            Camera.main.SendMessage("ClosePopUps", base.gameObject);
            s_menu_scroll.pop_up_Flag = true;
        }
        else if (GameObject.Find("allLevelComplete(Clone)") != null)
        {
            GameObject.Find("allLevelComplete(Clone)").SendMessage("setBool");
            Camera.main.SendMessage("ClosePopUps", base.gameObject);
            yield return new WaitForSeconds(0.5f);
            Camera.main.SendMessage("OpenPopUps", GameObject.Find("allLevelComplete(Clone)"));
        }
        else
        {
            s_touch_handler.closePopupTime = 0.3f;
            Camera.main.SendMessage("ClosePopUps", base.gameObject);
            yield return new WaitForSeconds(0.3f);
            s_touch_handler.openPopupTime = 0.3f;
            GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
            power_screen.SetActiveRecursively(true);
            power_screen.SendMessage("checkForPowerUnlock");
            Camera.main.SendMessage("OpenPopUps", power_screen);
            power_screen = null;
        }
    }

    private void OnDestroy()
    {
        // Lowers the menu flag that Start raised, except after No.
        if (scr_MC_Play.game_mode == 0)
        {
            if (!isPressNo)
            {
                s_menu_scroll.pop_up_Flag = false;
            }
        }
    }
}
