/*
 * Drives a second-chance popup with a countdown from 5: once per pass the number shrinks, drops by
 * one and grows back. Yes before zero closes the popup and re-enables cannon control using the
 * ZombiePack count. No before zero closes the popup and spawns the level_failed prefab. Reaching
 * zero, or pressing Escape, instead clears play state, destroys every GamePlayObject, sets the
 * episode number, and then spawns level_failed.
 */
using UnityEngine;
using System.Collections;

public class s_secondChance : MonoBehaviour
{
    private tk2dTextMesh count_text;
    public AudioClip bg_sound;
    public AudioClip tap_sound;
    private bool breakFlag;
    private bool allow_click;
    /// <summary>
    /// Seconds left. The label shows this value after each decrement, and Yes or No are accepted
    /// only while it is above 0.
    /// </summary>
    private int time_val = 5;
    public static int ZPUSED = 0;

    private IEnumerator Start()
    {
        allow_click = true;
        count_text = transform.Find("countDown").transform.FindChild("countDownText").GetComponent<tk2dTextMesh>();
        breakFlag = true;
        if (s_SettingScreen.sound_status == 1)
        {
            base.audio.PlayOneShot(bg_sound);
        }
        // The first count starts 0.5 s after the opening sound.
        yield return new WaitForSeconds(0.5f);
        base.StartCoroutine(counting());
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
                // Any hit tagged GUI_Button starts touch_handler, which then filters by name,
                // allow_click and time_val.
                if (Physics.Raycast(ray, out hit) && (hit.transform.tag == "GUI_Button"))
                {
                    base.StartCoroutine(touch_handler(hit.transform.gameObject));
                }
            }
        }
        if (Input.GetKeyUp(KeyCode.Escape) && (allow_click && s_touch_handler.allow_backPress))
        {
            allow_click = false;
            base.StartCoroutine(OnNoClick());
        }
    }

    /// <summary>
    /// Each pass either finishes at zero or ticks once and starts a new pass. For example, with
    /// time_val 5 it waits 0.5 s, shrinks the label over 0.3 s, waits 0.5 s, shows 4 and grows the
    /// label back. Five ticks reach 0 after about 5 s, and the next pass takes the failure branch.
    /// </summary>
    private IEnumerator counting()
    {
        if ((time_val == 0) && (allow_click == true))
        {
            scr_MC_Play.zombiTarget = -1;
            base.audio.Stop();
            if (allow_click == true)
            {
                scr_MC_Play.zombiTarget = -1;
                s_menu.episod_rays = true;
                s_levelPower.levelPower_Active = false;
                GC_Collect();
                // The episode is the level number divided by 20, rounded up: level 41 gives 2.05,
                // so episode 3, and level 20 gives episode 1. LevelEditor.EditLevel_ID must parse
                // as a number.
                s_menu.episod_no = Mathf.CeilToInt((float) (float.Parse(LevelEditor.EditLevel_ID) / 20f));
                yield return new WaitForSeconds(0.5f);
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", base.gameObject);
                scr_MC_Play.Pause_active = 0;
                yield return new WaitForSeconds(0.3f);
                GameObject g = (GameObject) Object.Instantiate(Resources.Load("prefab/level_failed"));
                s_touch_handler.openPopupTime = 0.3f;
            }
        }
        else if (breakFlag)
        {
            yield return new WaitForSeconds(0.5f);
            iTween.ScaleTo(count_text.gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easeType", "linear"));
            yield return new WaitForSeconds(0.5f);
            time_val--;
            count_text.text = time_val.ToString();
            count_text.Commit();
            // The tick sound is skipped when the count reaches 0.
            if ((time_val > 0) && (s_SettingScreen.sound_status == 1))
            {
                base.audio.Play();
            }
            iTween.ScaleTo(count_text.gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.3f, "easeType", "linear"));
            base.StartCoroutine(counting());
        }
    }

    /// <summary>
    /// Adds one to each unfinished rescue5 goal that is below its limit. The first goal to reach
    /// its limit is reported to the main camera by its list index, and the loop stops. Example:
    /// with limit 5, a value of 4 becomes 5 and triggers goal_Complete.
    /// </summary>
    private void checkRescueGoal()
    {
        if (s_mainCamera.mlist_notCompletedGoals != null)
        {
            foreach (goals goals in s_mainCamera.mlist_notCompletedGoals)
            {
                if ((goals.shortName == "rescue5") && ((goals.currentValue < goals.limit) && (goals.status == 0)))
                {
                    goals.currentValue++;
                    if (goals.currentValue >= goals.limit)
                    {
                        Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goals));
                        break;
                    }
                }
            }
        }
    }

    private IEnumerator touch_handler(GameObject Btn)
    {
        // Yes resumes play: the popup closes and the cannon touch and movement flags are set back
        // to 1.
        if (((Btn.name == "btn_yes") && (allow_click == true)) && (time_val > 0))
        {
            allow_click = false;
            if (s_SettingScreen.sound_status == 1)
            {
                base.audio.PlayOneShot(tap_sound);
            }
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
            yield return new WaitForSeconds(0.5f);
            transform.audio.enabled = false;
            base.StopCoroutine("counting");
            base.audio.Stop();
            // Reads the saved ZombiePack count into scr_CannonMove.ZPUSED.
            scr_CannonMove.ZPUSED = PlayerPrefs.GetInt("ZombiePack");
            s_touch_handler.openPopupTime = 0.3f;
            scr_CannonMove.allowTouch = 1;
            scr_CannonMove.allowCannonMove = 1;
            Camera.main.SendMessage("ClosePopUps", base.gameObject);
            GameObject goBtnZP = GameObject.Find("btnzombiePack").gameObject;
            // Switches the zombie pack button to its active sprite.
            goBtnZP.transform.GetComponent<tk2dSprite>().spriteId = goBtnZP.transform.GetComponent<tk2dSprite>().GetSpriteIdByName("zombie-pack-button-active");
            goBtnZP = null;
        }
        // No ends the level: after the popup closes, Pause_active is cleared and level_failed is
        // spawned 0.3 s later.
        if (((Btn.name == "btn_no") && (allow_click == true)) && (time_val > 0))
        {
            allow_click = false;
            if (s_SettingScreen.sound_status == 1)
            {
                base.audio.PlayOneShot(tap_sound);
            }
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
            yield return new WaitForSeconds(0.5f);
            base.audio.Stop();
            s_touch_handler.closePopupTime = 0.3f;
            Camera.main.SendMessage("ClosePopUps", base.gameObject);
            scr_MC_Play.Pause_active = 0;
            yield return new WaitForSeconds(0.3f);
            GameObject g = (GameObject) Object.Instantiate(Resources.Load("prefab/level_failed"));
            s_touch_handler.openPopupTime = 0.3f;
        }
    }

    /// <summary>
    /// Escape runs the same cleanup as the countdown reaching zero, but without that path's
    /// allow_click check, and with the popup's audio disabled first.
    /// </summary>
    private IEnumerator OnNoClick()
    {
        transform.audio.enabled = false;
        base.StopCoroutine("counting");
        scr_MC_Play.zombiTarget = -1;
        s_menu.episod_rays = true;
        s_levelPower.levelPower_Active = false;
        GC_Collect();
        s_menu.episod_no = Mathf.CeilToInt((float) (float.Parse(LevelEditor.EditLevel_ID) / 20f));
        yield return new WaitForSeconds(0.5f);
        s_touch_handler.closePopupTime = 0.3f;
        Camera.main.SendMessage("ClosePopUps", base.gameObject);
        scr_MC_Play.Pause_active = 0;
        yield return new WaitForSeconds(0.3f);
        GameObject g = (GameObject) Object.Instantiate(Resources.Load("prefab/level_failed"));
        s_touch_handler.openPopupTime = 0.3f;
    }

    private void GC_Collect()
    {
        // Destroys every GamePlayObject in the scene; Object.Destroy takes effect at the end of
        // the frame.
        foreach (GamePlayObject obj2 in (GamePlayObject[]) Object.FindObjectsOfType(typeof(GamePlayObject)))
        {
            Object.Destroy(obj2.gameObject);
        }
    }
}
