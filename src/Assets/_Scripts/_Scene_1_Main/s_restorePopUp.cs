/*
 * Shows a one-button popup that reports the outcome of restoring in-app purchases, chosen by the
 * public status value: 1 means restored, 0 means failed, and 2 means nothing to restore. Start
 * fills in the texts, slides the popup in and fades in the shared FB_Black overlay. OK or Escape
 * runs touch_handler, which hides the overlay, asks the main camera to close this popup, and then
 * messages the settings screen if one is found.
 */
using UnityEngine;
using System.Collections;

public class s_restorePopUp : MonoBehaviour
{
    private bool allow_click;
    private GameObject FB_Black;
    /// <summary>
    /// Any value other than 0, 1 or 2 leaves the title and message as the prefab has them.
    /// </summary>
    public int status;

    public s_restorePopUp()
    {
    }

    private void Start()
    {
        FB_Black = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
        if (status == 1)
        {
            tk2dTextMesh mesh = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
            mesh.text = "Purchase Restored";
            mesh.Commit();
            tk2dTextMesh mesh2 = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
            mesh2.text = "Your Previously Purchased InApp\nHas Been Restored Successfully.";
            mesh2.LineSpacing = -0.05f;
            mesh2.Commit();
        }
        else if (status == 0)
        {
            tk2dTextMesh mesh = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
            mesh.text = "Restore Failed";
            mesh.Commit();
            tk2dTextMesh mesh2 = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
            mesh2.text = "Unable To Restore Your Previous\nTransactions, Please Try Again Later.";
            mesh2.LineSpacing = -0.05f;
            mesh2.Commit();
        }
        else if (status == 2)
        {
            tk2dTextMesh mesh = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
            mesh.text = "Note!";
            mesh.Commit();
            tk2dTextMesh mesh2 = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
            mesh2.text = "No Purchases To Restore.";
            mesh2.LineSpacing = -0.05f;
            mesh2.Commit();
        }
        tk2dTextMesh mesh3 = transform.FindChild("btn_ok").transform.GetChild(0).GetComponent<tk2dTextMesh>();
        mesh3.text = "OK";
        mesh3.Commit();
        // Puts the OK label at local z -1 on its button.
        mesh3.gameObject.transform.localPosition = new Vector3(mesh3.gameObject.transform.localPosition.x, mesh3.gameObject.transform.localPosition.y, -1f);
        mesh3 = null;
        // The popup starts at x 20 and slides to x 0 in 0.25 s, ignoring the time scale.
        transform.position = new Vector3(20f, 0.15f, -9f);
        iTween.MoveTo(base.gameObject, iTween.Hash("x", 0, "easeType", "linear", "ignoretimescale", true, "time", 0.25f));
        FB_Black.SetActive(true);
        FB_Black.renderer.material.color = new Color(1f, 1f, 1f, 0f);
        FB_Black.transform.localPosition = new Vector3(FB_Black.transform.localPosition.x, FB_Black.transform.localPosition.y, -8.7f);
        iTween.FadeTo(FB_Black, iTween.Hash("a", 1, "time", 0.3f, "ignoretimescale", true, "easeType", "linear"));
        // Clicks are accepted only from here on. The first OK or Escape clears the flag, so
        // touch_handler starts only once.
        allow_click = true;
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
                // Only a touch that ends or is cancelled on btn_ok counts. The punch and sound
                // play at once, before the 0.3 s wait in touch_handler.
                if ((Physics.Raycast(ray, out hit) && (hit.transform.name == "btn_ok")) && (allow_click == true))
                {
                    allow_click = false;
                    iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
                    if (s_SettingScreen.sound_status == 1)
                    {
                        base.audio.Play();
                    }
                    base.StartCoroutine(touch_handler());
                }
            }
        }
        // Escape closes the popup the same way but without the punch or sound, and only while
        // allow_backPress is set.
        if (Input.GetKeyUp(KeyCode.Escape) && (allow_click && s_touch_handler.allow_backPress))
        {
            allow_click = false;
            base.StartCoroutine(touch_handler());
        }
    }
    private IEnumerator touch_handler()
    {
        yield return new WaitForSeconds(0.3f);
        // The close time is set right before ClosePopUps is sent to the main camera, with this
        // popup as the argument.
        s_touch_handler.closePopupTime = 0.3f;
        FB_Black.SetActive(false);
        Camera.main.SendMessage("ClosePopUps", base.gameObject);
        yield return new WaitForSeconds(0.3f);
        // The settings screen is messaged only if one is found; otherwise the coroutine simply
        // ends.
        if (GameObject.Find("SettingScreen(Clone)") != null)
        {
            GameObject.Find("SettingScreen(Clone)").SendMessage("setBool");
        }
    }
}
