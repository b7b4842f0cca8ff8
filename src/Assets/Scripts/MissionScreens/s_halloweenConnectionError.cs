/*
 * Shows a connection-error alert and waits for the player to dismiss it. Start fills in the title,
 * the message and the OK button's sprite and label. Update watches for the first touch being
 * released over btn_ok, or for an Escape press. Either way the popup slides off to x = -20, an
 * alertPopup prefab named "halloweenCompleted" with s_halloweenCompleted attached replaces it, and
 * this object is destroyed after 0.5 s. The allow_click flag makes sure only the first dismissal
 * does this.
 */
using UnityEngine;
using System.Collections;

public class s_halloweenConnectionError : MonoBehaviour
{
    /// <summary>
    /// Cleared by whichever dismissal starts first and never set back, so later taps and Escape
    /// presses are ignored.
    /// </summary>
    private bool allow_click = true;

    // Use this for initialization
    void Start()
    {
        // title_text, message_text and btn_ok are looked up by name under this popup, so the
        // prefab must contain objects with exactly these names.
        tk2dTextMesh m_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
        tk2dTextMesh m_msg = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
        m_text.text = "Connection Error!";
        m_text.Commit();

        m_msg.text = "There Is A Problem Connecting\n To The Internet.";
        m_msg.LineSpacing = 0.03f;
        m_msg.Commit();

        tk2dSprite m_btn = transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
        // Points the OK button at the "buy-btn" sprite of its own sprite collection.
        m_btn.spriteId = m_btn.GetSpriteIdByName("buy-btn");

        // The button's first child carries its text label.
        tk2dTextMesh m_txt = m_btn.transform.GetChild(0).GetComponent<tk2dTextMesh>();
        m_txt.text = "OK";
        m_txt.Commit();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            // Only the first touch is read, and it counts when it is released, not when it is
            // pressed.
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit hit;
                // The ray is cast from the main camera, so btn_ok needs a collider to be hit.
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.name == "btn_ok" && allow_click)
                    {
                        StartCoroutine(touch_handler(hit.transform.gameObject));
                    }
                }
            }
        }
        // Escape follows the same hand-off as touch_handler but skips the sound, the punch and the
        // 0.5 s wait, and it only works while s_touch_handler.allow_backPress is set.
        if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
        {
            allow_click = false;
            iTween.MoveTo(this.gameObject, iTween.Hash("x", -20,
                                                       "easeType", "linear",
                                                       "ignoretimescale", true,
                                                       "time", 0.3f));
            GameObject episod_locked = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
            episod_locked.transform.gameObject.name = "halloweenCompleted";
            episod_locked.AddComponent<s_halloweenCompleted>();
            episod_locked = null;
            // The 0.5 s delay gives the 0.3 s slide time to finish before the object disappears.
            Destroy(this.gameObject.transform.gameObject, 0.5f);
        }

    }

    IEnumerator touch_handler(GameObject Btn)
    {
        // The name and flag are checked again here because the coroutine gets its button from the
        // caller.
        if (Btn.name == "btn_ok" && allow_click)
        {
            allow_click = false;
            if (s_SettingScreen.sound_status == 1)
            {
                audio.Play();
            }
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));
            // The punch runs for 1.0 s, but after this 0.5 s wait the popup already starts sliding
            // away.
            yield return new WaitForSeconds(0.5f);
            iTween.MoveTo(this.gameObject, iTween.Hash("x", -20,
                                           "easeType", "linear",
                                           "ignoretimescale", true,
                                           "time", 0.3f));
            GameObject episod_locked = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
            episod_locked.transform.gameObject.name = "halloweenCompleted";
            episod_locked.AddComponent<s_halloweenCompleted>();
            episod_locked = null;
            Destroy(this.gameObject.transform.gameObject, 0.5f);
        }
    }

    /// <summary>
    /// Closes popups through the main camera with a 0.5 s close time, then waits another 0.5 s and
    /// sends onlevelComplete.
    /// </summary>
    IEnumerator onNoClick()
    {
        yield return new WaitForSeconds(0.5f);
        s_menu_scroll.pop_up_Flag = false;
        s_touch_handler.closePopupTime = 0.5f;
        s_menu_scroll.do_click = 0;
        Camera.main.SendMessage("ClosePopUps", this.gameObject.transform.gameObject);
        yield return new WaitForSeconds(0.5f);
        Camera.main.SendMessage("onlevelComplete");
    }
}
