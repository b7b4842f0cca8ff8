/*
 * Plays a power-unlock popup each time it is enabled, then destroys itself. StartAnim fades in a
 * dark backdrop and hides both power visuals. After 0.3 s it picks a label from powerToUnlock and
 * starts startAnimation. startAnimation slides two disabled halves together and cross-fades them
 * into the active sprite, its rays and the label. It then spins activePower's first child, fades
 * everything out and destroys the GameObject. Children are found by name: black_back, activePower
 * with rays, inactivePower with power-left and power-right, msg_text and unlocked_power.
 */
using UnityEngine;
using System.Collections;

public class gameplaypowerunlocked : MonoBehaviour {
    private GameObject activePower;
    private GameObject inActivePower;    
    public AudioClip powerUnlocked;
    public int powerToUnlock;
    private GameObject black_back;

    void OnEnable()
    {
        StartCoroutine("StartAnim");
    }

    private IEnumerator StartAnim() {
        black_back = transform.Find("black_back").gameObject;
        black_back.SetActive(true);
        // Cancels any tween still running on the backdrop, so the fade restarts from the
        // transparent color set next.
        iTween.Stop(black_back);
        black_back.GetComponent<Renderer>().material.color = new Color(1,1,1,0);
        // ignoretimescale lets this fade run even while Time.timeScale is 0.
        iTween.FadeTo(black_back, iTween.Hash("a", 0.7f, "time", 0.7f, "ignoretimescale", true,
               "easeType", "linear"));
        activePower = transform.Find("activePower").gameObject;
        activePower.SetActive(false);
        inActivePower = transform.Find("inactivePower").gameObject;
        inActivePower.SetActive(false);
        tk2dTextMesh message = transform.Find("msg_text").GetComponent<tk2dTextMesh>();

        yield return new WaitForSeconds(0.3f);

        // Only 1, 2, 4, 5 and 6 have a branch. Any other value, 3 included, leaves the backdrop
        // showing and the popup in place with no message.
        if (powerToUnlock == 1)
        {
            StartCoroutine(startAnimation(1));
            message.text = "Trajectory";
            message.Commit();
        }
        else if (powerToUnlock == 2)
        {
            StartCoroutine(startAnimation(2));
            message.text = "Magnet";
            message.Commit();
        }
        else if (powerToUnlock == 6)
        {
            StartCoroutine(startAnimation(6));
            message.text = "Skip";
            message.Commit();
        }
        else if (powerToUnlock == 4)
        {
            StartCoroutine(startAnimation(4));
            message.text = "Ghost Zombie";
            message.Commit();
        }
        else if (powerToUnlock == 5)
        {
            StartCoroutine(startAnimation(5));
            message.text = "Tap & Remove";
            message.Commit();
        }
    }

    private IEnumerator startAnimation(int power_no) {

        GameObject rays = activePower.transform.Find("rays").gameObject;

        tk2dSprite inactive_left = inActivePower.transform.Find("power-left").GetComponent<tk2dSprite>();
        tk2dSprite inactive_right = inActivePower.transform.Find("power-right").GetComponent<tk2dSprite>();
        tk2dSprite active_sprite = activePower.GetComponent<tk2dSprite>();

        // Sprite names are built from the number. Power 4, for example, uses power-4-disable-left,
        // power-4-disable-right and power-4-active.
        inactive_left.spriteId = inactive_left.GetSpriteIdByName("power-" + power_no + "-disable-left");
        inactive_right.spriteId = inactive_right.GetSpriteIdByName("power-" + power_no + "-disable-right");
        active_sprite.spriteId = active_sprite.GetSpriteIdByName("power-"+power_no+"-active");

        // The halves start at -15 and 15 and are then tweened to x 0, so they meet in the middle.
        inactive_left.transform.localPosition = new Vector3(-15, inactive_left.transform.localPosition.y,
            inactive_left.transform.localPosition.z);

        inactive_right.transform.localPosition = new Vector3(15, inactive_right.transform.localPosition.y,
            inactive_right.transform.localPosition.z);

        tk2dTextMesh message = transform.Find("msg_text").GetComponent<tk2dTextMesh>();

        inActivePower.SetActive(true);

        if (s_SettingScreen.sound_status == 1)
        {
            transform.GetComponent<AudioSource>().volume = 1;
        }


        inactive_left.gameObject.SetActive(true);
        inactive_right.gameObject.SetActive(true);

        iTween.MoveTo(inactive_left.gameObject,
           iTween.Hash("x",0, "time", 0.7f,
               "easeType", "easeInQuint"));

        iTween.MoveTo(inactive_right.gameObject,
               iTween.Hash("x", 0, "time", 0.7f,
                   "easeType", "easeInQuint"));

        // Matches the 0.7 s slide, so the sound and reveal begin as the halves meet.
        yield return new WaitForSeconds(0.7f);

        if (s_SettingScreen.sound_status == 1)
        {
            GetComponent<AudioSource>().PlayOneShot(powerUnlocked);
        }
        transform.Find("unlocked_power").gameObject.SetActive(true);
        
        active_sprite.gameObject.SetActive(true);
        // The active sprite and every ray start transparent, so they appear only through the fade
        // loop below.
        active_sprite.color = new Color(1,1,1,0);
        foreach (Transform r in rays.transform)
        {
            r.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
        }

        float i = 0;
        // i steps by 0.055 every 0.05 s. The values 0, 0.055, and so on up to 0.99 give 19 steps,
        // about 0.95 s, and the last alpha set is 0.99, not 1.
        while (i <= 1) {
            inactive_left.color = new Color(1, 1, 1, 1-i);
            inactive_right.color = new Color(1, 1, 1, 1 - i);
            active_sprite.color = new Color(1,1,1,i);
            foreach (Transform r in rays.transform)
            {
                r.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, i);
            }
            message.color = new Color(1,1,1,i);
            message.Commit();
            yield return new WaitForSeconds(0.05f);
            i += 0.055f;
        }

        yield return new WaitForSeconds(0.5f);

        // iTween's RotateBy counts whole turns, so z -1 turns the child once every 3 s, looping
        // until the object is destroyed.
        iTween.RotateBy(activePower.transform.GetChild(0).gameObject, iTween.Hash("x", 0, "y", 0,
               "z", -1, "time", 3f,
               "loopType", "loop", "easeType", "linear"));
        
        yield return new WaitForSeconds(1f);

        if (black_back == null) {
            black_back = GameObject.Find("otherScreen").transform.Find("balck_back").gameObject;
        }
        black_back.SetActive(true);
        black_back.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
        iTween.FadeTo(black_back, iTween.Hash("a", 0, "time", 2.5f, "ignoretimescale", true,
               "easeType", "linear"));

        i = 1;
        // Mirrors the fade-in: 1, 0.945, and so on down to 0.01, again 19 steps. Afterwards the
        // backdrop is deactivated and the popup destroys itself.
        while (i >= 0) {
            active_sprite.color = new Color(1, 1, 1, i);
            foreach (Transform r in rays.transform)
            {
                r.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, i);
            }
            message.color = new Color(1, 1, 1, i);
            message.Commit();
            yield return new WaitForSeconds(0.05f);
            i -= 0.055f;
        }
        black_back.gameObject.SetActive(false);
        Destroy(this.gameObject);

    }
}
