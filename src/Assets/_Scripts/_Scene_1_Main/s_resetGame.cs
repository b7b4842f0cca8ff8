/*
 * Shows a modal popup that either asks the player to confirm a full game reset or reports a
 * connection error, depending on the public reset flag, which must be set before Start runs. Start
 * fills in the texts and buttons, slides the popup in and fades in the shared FB_Black overlay.
 * Update turns the first accepted tap or Escape into a single coroutine chain. Yes wipes saved
 * progress while carrying a few values across, resets the level and goal tables, and reloads scene
 * 0. No, OK and Escape slide the popup out and destroy it.
 */
using UnityEngine;
using System.Collections;
using System.Data;

public class s_resetGame : MonoBehaviour
{
    /// <summary>
    /// Set true only at the end of Start and cleared by the first accepted tap or Escape, so each
    /// popup starts at most one handler chain.
    /// </summary>
    private bool allow_click;
    private GameObject btn_no;
    private GameObject btn_yes;
    private GameObject FB_Black;
    public bool reset;
    /// <summary>
    /// Reused for three commands in turn; each one is disposed and nulled before the next is
    /// created.
    /// </summary>
    private IDbCommand dbcmd;
    private IDataReader reader;

    public s_resetGame()
    {
    }

    private void Start()
    {
        FB_Black = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
        tk2dSprite component;
        // In confirmation mode the template's single OK button becomes Yes, and a copy of it is
        // added beside it as No.
        if (reset)
        {
            tk2dTextMesh mesh = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
            mesh.text = "Reset Game";
            mesh.Commit();
            tk2dTextMesh mesh2 = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
            mesh2.text = "Are You Sure You Want To Remove\nAll Your Score And Reset All Levels?";
            mesh2.LineSpacing = -0.05f;
            mesh2.Commit();
            btn_yes = transform.FindChild("btn_ok").gameObject;
            component = btn_yes.GetComponent<tk2dSprite>();
            // Setting a component's name renames its GameObject, and Update and touch_handler
            // recognise buttons only by these exact names.
            component.name = "btn_yes";
            component.spriteId = component.GetSpriteIdByName("buy-btn");
            tk2dTextMesh mesh3 = component.transform.GetChild(0).GetComponent<tk2dTextMesh>();
            mesh3.text = "YES";
            mesh3.Commit();
            // The copy is made after the sprite and name change, so the clone starts with the same
            // look. Instantiate appends (Clone) to the name, so it is renamed to btn_no to pass
            // the name checks.
            btn_no = (GameObject)Object.Instantiate(btn_yes.gameObject);
            btn_no.name = "btn_no";
            btn_no.transform.parent = transform;
            tk2dTextMesh mesh4 = btn_no.transform.GetChild(0).GetComponent<tk2dTextMesh>();
            mesh4.text = "NO";
            mesh4.Commit();
            // Yes moves to x -1.97 and No to x 1.78 at z -1. No takes Yes's height, so the pair
            // sits on one row.
            component.transform.localPosition = new Vector3(-1.97f, component.transform.localPosition.y, component.transform.localPosition.z);
            btn_no.transform.localPosition = new Vector3(1.78f, component.transform.localPosition.y, -1f);
        }
        else
        {
            // Error mode keeps the single button, which is found by its global name, and only
            // relabels it OK.
            tk2dTextMesh mesh = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
            mesh.text = "Connection Error!";
            mesh.Commit();
            tk2dTextMesh mesh2 = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
            mesh2.text = "There Is A Problem Connecting\nTo The Internet.";
            mesh2.LineSpacing = -0.05f;
            mesh2.Commit();
            tk2dTextMesh mesh5 = GameObject.Find("btn_ok").transform.GetChild(0).GetComponent<tk2dTextMesh>();
            mesh5.text = "OK";
            mesh5.Commit();
            component = GameObject.Find("btn_ok").transform.GetComponent<tk2dSprite>();
            component.spriteId = component.GetSpriteIdByName("buy-btn");
        }
        component = null;
        // The popup starts off-screen at x 20 and slides to x 0 in 0.25 s. ignoretimescale keeps
        // the slide running even when the time scale is 0.
        transform.position = new Vector3(20f, 0.15f, -9f);
        iTween.MoveTo(base.gameObject, iTween.Hash("x", 0, "easeType", "linear", "ignoretimescale", true, "time", 0.25f));
        if (s_SettingScreen.sound_status == 1)
        {
            base.audio.Play();
        }
        FB_Black.SetActive(true);
        // The overlay is made visible at alpha 0 and then faded to full alpha over 0.3 s.
        FB_Black.renderer.material.color = new Color(1f, 1f, 1f, 0f);
        FB_Black.transform.localPosition = new Vector3(FB_Black.transform.localPosition.x, FB_Black.transform.localPosition.y, -8.7f);
        iTween.FadeTo(FB_Black, iTween.Hash("a", 1, "time", 0.3f, "ignoretimescale", true, "easeType", "linear"));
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
                // Only a touch that ends or is cancelled on one of the three button names counts;
                // any other hit is ignored.
                if (Physics.Raycast(ray, out hit) && (((hit.transform.name == "btn_yes") || (hit.transform.name == "btn_no")) || (hit.transform.name == "btn_ok")))
                {
                    if (allow_click)
                    {
                        allow_click = false;
                        base.StartCoroutine(touch_handler(hit.transform.gameObject));
                    }
                }
            }
        }
        // Escape acts as No but skips the button punch and the 0.5 s wait. It works only while the
        // shared allow_backPress flag is set.
        if (Input.GetKeyUp(KeyCode.Escape) && (allow_click && s_touch_handler.allow_backPress))
        {
            allow_click = false;
            base.StartCoroutine(OnNoClick());
        }
    }

    private IEnumerator touch_handler(GameObject Btn)
    {
        // Swaps in the button click clip, so later Play calls here use it instead of the opening
        // sound played in Start.
        transform.audio.clip = (AudioClip)Resources.Load("MainButton");
        if (Btn.name == "btn_yes")
        {
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
            if (s_SettingScreen.sound_status == 1)
            {
                base.audio.Play();
            }
            GameObject menu = GameObject.Find("menu");
            yield return new WaitForSeconds(0.5f);
            SocialHandler.FLURRYHALPER("Settings Screen", "03_Game_Reset", "YES");
            // Volume and LocalTime are read before DeleteAll wipes every saved key, and both are
            // written back afterwards. LocalTime must hold an integer string; otherwise
            // Convert.ToInt64 throws and nothing below runs.
            PlayerPrefs.SetFloat("setVolume", menu.audio.volume);
            float k = PlayerPrefs.GetFloat("setVolume");
            long temp = System.Convert.ToInt64(PlayerPrefs.GetString("LocalTime"));
            System.DateTime server_Old = System.DateTime.FromBinary(temp);
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("LocalTime", server_Old.ToBinary().ToString());
            dbcmd = s_mainCamera.dbcon.CreateCommand();
            // This clears every level's progress first, and the next command then unlocks only
            // level 1. The order matters: if the two were reversed, the blanket status = 0 would
            // lock level 1 again.
            string sql = "Update levelInfo set totalRetry = 0,levelScore = 0,levelTime = 0,levelBestTime = 0,totalStar = 0,status = 0";
            dbcmd.CommandText = sql;
            dbcmd.ExecuteReader();
            dbcmd.Dispose();
            dbcmd = null;
            dbcmd = s_mainCamera.dbcon.CreateCommand();
            sql = "Update levelInfo set status = 1 WHERE levelNo = 1";
            dbcmd.CommandText = sql;
            dbcmd.ExecuteReader();
            dbcmd.Dispose();
            dbcmd = null;
            dbcmd = s_mainCamera.dbcon.CreateCommand();
            // Marks every goal row as not done.
            sql = "Update goalInfo set status = 0";
            dbcmd.CommandText = sql;
            dbcmd.ExecuteReader();
            dbcmd.Dispose();
            dbcmd = null;
            sql = null;
            Caching.CleanCache();
            // Coins, gems and energy are copied from s_mainCamera's static values, so currency
            // survives the reset while progress does not.
            PlayerPrefs.SetFloat("TotalCoins", (float)s_mainCamera.Coins);
            PlayerPrefs.SetFloat("TotalGems", (float)s_mainCamera.Gems);
            PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
            PlayerPrefs.SetFloat("setVolume", k);
            // Re-seeds the first-episode keys that DeleteAll removed: status unlocked, zero stars,
            // and the free-retry clock set to now.
            PlayerPrefs.SetInt("episod_1_status", 1);
            PlayerPrefs.SetInt("episod_1_star", 0);
            PlayerPrefs.SetString("FreeRetryTime", System.DateTime.Now.ToBinary().ToString());
            PlayerPrefs.SetString("LoadBefore", "true");
            Camera.main.SendMessage("setServerTime");
            // Reloading scene 0 ends this popup, so no close path runs after Yes.
            Application.LoadLevel(0);
        }
        else if ((Btn.name == "btn_no") || (Btn.name == "btn_ok"))
        {
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
            if (s_SettingScreen.sound_status == 1)
            {
                base.audio.Play();
            }
            // After the 0.5 s punch, control passes to the same close path that Escape uses.
            yield return new WaitForSeconds(0.5f);
            base.StartCoroutine(OnNoClick());
        }
    }

    private IEnumerator OnNoClick()
    {
        // The popup slides out to x -20 in 0.25 s while the overlay fades. The 0.3 s wait lets
        // both finish before the overlay is hidden and the popup destroyed.
        iTween.MoveTo(base.gameObject, iTween.Hash("x", -20, "easeType", "linear", "ignoretimescale", true, "time", 0.25f));
        FB_Black.SetActive(true);
        FB_Black.renderer.material.color = new Color(1f, 1f, 1f, 0f);
        iTween.FadeTo(FB_Black, iTween.Hash("a", 0, "time", 0.3f, "ignoretimescale", true, "easeType", "linear"));
        // A SettingScreen(Clone) object must be in the scene at this point, since the lookup
        // result is used without a check.
        GameObject.Find("SettingScreen(Clone)").gameObject.SendMessage("setBool");
        yield return new WaitForSeconds(0.3f);
        FB_Black.SetActive(false);
        Object.Destroy(base.gameObject);
    }

    private void OnDestroy()
    {
        btn_no = null;
        btn_yes = null;
        FB_Black = null;
    }
}
