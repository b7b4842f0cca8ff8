/*
 * Shows a hint telling the player to press pause and turn off "Less Gore". Start sets the text,
 * clones the OK button into a plain pause icon that sits inside the message, and slides the popup
 * in to x = 0. A released first touch or a mouse-down on btn_ok dismisses it, and so does Escape
 * when s_touch_handler.allow_backPress allows it. All of these lead to OnOkClick, and allow_click
 * lets only the first one through. OnOkClick closes this popup through the main camera, then
 * activates the menu's power_screen, asks it to check for power unlocks and opens it as the next
 * popup.
 */
using UnityEngine;
using System.Collections;

public class s_lessgorePopup : MonoBehaviour
{
    /// <summary>
    /// Set to false by the first dismissal and never reset, so OnOkClick starts at most once.
    /// </summary>
    private bool allow_click = true;

    // Use this for initialization
    void Start()
    {
        tk2dTextMesh m_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
        m_text.text = "Want More Blood & Gore?";
        // The title is 23 characters long, so a 30-character limit keeps all of it.
        m_text.maxChars = 30;
        m_text.scale = new Vector3(0.600f, 0.600f, 1.0f);
        m_text.Commit();

        tk2dTextMesh m_msg = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
        // The run of spaces leaves a gap in the line, and the pause icon clone is placed there at
        // local (0.630, 0.600).
        m_msg.text = "Click On Pause          Button &\nTurn Off 'Less Gore'";
        m_msg.Spacing = 0.03f;
        m_msg.LineSpacing = 0.2f;
        m_msg.scale = new Vector3(0.55f, 0.55f, 1.0f);
        m_msg.Commit();

        tk2dSprite m_btn = transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
        m_btn.spriteId = m_btn.GetSpriteIdByName("buy-btn");

        tk2dTextMesh m_txt = m_btn.transform.GetChild(0).GetComponent<tk2dTextMesh>();
        m_txt.text = "OK";
        m_txt.Commit();

        // The pause icon is a clone of the OK button, so it uses the same sprite collection and
        // gets only its sprite changed.
        GameObject m_pause = (GameObject)Instantiate(m_btn.gameObject);
        tk2dSprite _pause = m_pause.GetComponent<tk2dSprite>();
        _pause.spriteId = _pause.GetSpriteIdByName("pause");
        m_pause.name = "pauseImage";
        // The clone is parented to the popup so it moves with it and is removed with it.
        m_pause.transform.parent = this.transform;
        m_pause.transform.localPosition = new Vector3(0.630f, 0.600f, -0.100f);
        // Removes the cloned "OK" label so that only the pause sprite shows.
        Destroy(m_pause.transform.GetChild(0).gameObject);
        m_btn = null;
        m_txt = null;
        m_text = null;
        m_msg = null;

        iTween.MoveTo(this.gameObject, iTween.Hash("x", 0, "time", 0.3f, "easeType", "linear"));
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.name == "btn_ok" && allow_click)
                    {
                        // Cleared before the coroutine starts, so further touches, clicks or
                        // Escape presses do nothing.
                        allow_click = false;
                        iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));
                        if (s_SettingScreen.sound_status == 1)
                        {
                            audio.Play();
                        }
                        StartCoroutine(OnOkClick());
                    }
                }
            }
        }

        if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
        {
            allow_click = false;
            StartCoroutine(OnOkClick());
        }

    }

    /// <summary>
    /// Covers mouse input. OnGUI can run several times per frame, and the allow_click check keeps
    /// one click from starting OnOkClick twice.
    /// </summary>
    void OnGUI()
    {
        if (Event.current.type == EventType.MouseDown)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.name == "btn_ok" && allow_click)
                {
                    allow_click = false;
                    iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));
                    if (s_SettingScreen.sound_status == 1)
                    {
                        audio.Play();
                    }
                    StartCoroutine(OnOkClick());
                }
            }
        }
    }

    IEnumerator OnOkClick()
    {
        yield return new WaitForSeconds(0.5f);
        // Set just before ClosePopUps is sent, and it matches the 0.3 s wait that follows.
        s_touch_handler.closePopupTime = 0.300f;
        Camera.main.SendMessage("ClosePopUps", this.gameObject.transform.gameObject);
        yield return new WaitForSeconds(0.3f);
        // Needs an object named "menu" with a power_screen child; if GameObject.Find returns null,
        // this line throws.
        GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
        // Activates power_screen and all its children before it is sent any messages.
        power_screen.SetActiveRecursively(true);
        power_screen.SendMessage("checkForPowerUnlock");
        // Set just before OpenPopUps, the same way closePopupTime is set for ClosePopUps.
        s_touch_handler.openPopupTime = 0.300f;
        Camera.main.SendMessage("OpenPopUps", power_screen);
        power_screen = null;
    }
}
