/*
 * Runs the tutorial overlay for power levels 8, 14, 32 and 40, then hands control back to the
 * cannon. Start locks cannon movement and lays out the panel for the level, mirroring it for 14
 * and 32. It slides the panel and zombie in from a screen edge and starts textAnmation2. That
 * coroutine types the hint and tweens the hand and aim to (handX, handY) while rotating the
 * cannon, then sets allow to 1. Touch releases move allow to 2 and then start destroyStuff, which
 * unlocks the cannon and, outside levels 32 and 40, leaves a faded "GuideAim" copy of the aim
 * behind.
 */
using UnityEngine;
using System.Collections;

public class scr_GPPowerInst : MonoBehaviour
{
    private GameObject aim, hand;
    private Ray ray;
    private RaycastHit hit;
    /// <summary>
    /// Tutorial stage: 0 while the text types, 1 once typing and tweens finish, 2 after the first
    /// release hides the zombie and panel, and 3 only on level 40 after a touch begins at stage 2.
    /// </summary>
    private int allow;
    /// <summary>
    /// Per-level target point for the hand, the aim and the GuideAim copy, and the point the cannon
    /// angle is computed toward.
    /// </summary>
    private float handX, handY;
    private GameObject zombie;
    private int levelNo;
    /// <summary>
    /// Gates touch and Escape handling. setBool and setBoolFalse set it, and the Escape path clears
    /// it.
    /// </summary>
    private bool allowClick = true;
    // Use this for initialization
    IEnumerator Start()
    {
        // int.Parse throws if EditLevel_ID is not a whole number.
        levelNo = int.Parse(LevelEditor.EditLevel_ID);
        // Cannon movement stays locked until destroyStuff sets this back to 1.
        scr_CannonMove.allowCannonMove = 0;
        // The aim is found under "main/gameplay_top" rather than among this object's children, and
        // its sprite is switched to "target".
        aim = GameObject.Find("main").transform.FindChild("gameplay_top").FindChild("p_aim").gameObject;
        aim.GetComponent<tk2dSprite>().spriteId = aim.GetComponent<tk2dSprite>().GetSpriteIdByName("target");
        hand = transform.FindChild("hand").gameObject;
        GameObject instruction = transform.FindChild("instruction").gameObject;
        zombie = transform.FindChild("zombie").gameObject;
		// Plays clip 1 when localized with country code "in", otherwise clip 0.
		if(SocialHandler.isLocalized && SocialHandler.CountryCode=="in")
		{
			zombie.GetComponent<tk2dAnimatedSprite>().Play(1);
		}
		else
		{
			zombie.GetComponent<tk2dAnimatedSprite>().Play(0);
		}
        aim.transform.position = new Vector3(-6.2f, -4, -3.5f);
        tk2dTextMesh txtInst = instruction.transform.FindChild("instText").gameObject.GetComponent<tk2dTextMesh>();
        Vector3 Positions = new Vector3();
        // Positions takes the world x of the bottom-right screen corner (levels 8, 40) or
        // bottom-left (14, 32) at depth 10. For any other level it stays zero, no text animation
        // starts, and allow stays 0.
        if (levelNo == 8)
        {
            Positions = PixelManager.ScreenToWorldPoint(new Vector3(Screen.width, 0, 10));
            hand.transform.position = new Vector3(aim.transform.position.x, aim.transform.position.y, -7.5f);
            StartCoroutine(textAnmation2(txtInst, "Adjust Trajectory Towards\nWeapon To Kill Zombies\nEasily."));
            handX = 1.1f;
            handY = 0.5f;
        }
        else if (levelNo == 14)
        {
            // Mirrors the overlay by negating x and turning it 180° about Y. The text and TTC get
            // their own 180° turn so their net rotation cancels.
            transform.position = new Vector3(-transform.position.x, transform.position.y, transform.position.z);
            transform.localEulerAngles = new Vector3(0, 180, 0);
            txtInst.transform.localPosition = new Vector3(2.3f, 1.2f, 0.3f);
            txtInst.transform.localEulerAngles = new Vector3(0, 180, 0);
            Positions = PixelManager.ScreenToWorldPoint(new Vector3(0, 0, 10));
            hand.transform.position = new Vector3(aim.transform.position.x, aim.transform.position.y, -7.5f);
            txtInst.transform.parent.FindChild("TTC").localEulerAngles = new Vector3(0, 180, 0);
            instruction.transform.FindChild("arrow").transform.localPosition = new Vector3(2.3f, -1.67f, 0.1f);
            instruction.transform.FindChild("button").transform.localPosition = new Vector3(0, -1.37f, 0.1f);
            instruction.transform.FindChild("TTC").transform.localPosition = new Vector3(0, -1.31f, 0.2f);
            StartCoroutine(textAnmation2(txtInst, "Adjust Aim And Throw\nZombies Towards Magnetic\nArea."));
            handX = 1.7f;
            handY = 2.65f;
        }
        else if (levelNo == 32)
        {
           
            transform.position = new Vector3(-transform.position.x, transform.position.y, transform.position.z);
            transform.localEulerAngles = new Vector3(0, 180, 0);
            txtInst.transform.localPosition = new Vector3(2.3f, 1.2f, 0.3f);
            txtInst.transform.localEulerAngles = new Vector3(0, 180, 0);
            Positions = PixelManager.ScreenToWorldPoint(new Vector3(0, 0, 10));
            // Unlike the other levels, level 32 starts the hand at a fixed point instead of at the
            // aim.
            hand.transform.position = new Vector3(-3, -3.7f, -7.5f);
            txtInst.transform.parent.FindChild("TTC").localEulerAngles = new Vector3(0, 180, 0);
            instruction.transform.FindChild("arrow").transform.localPosition = new Vector3(2.3f, -1.67f, 0.1f);
            instruction.transform.FindChild("button").transform.localPosition = new Vector3(0, -1.37f, 0.1f);
            instruction.transform.FindChild("TTC").transform.localPosition = new Vector3(0, -1.31f, 0.2f);
            StartCoroutine(textAnmation2(txtInst, "Press And Drag To Adjust\nDirection And Shoot Zombie\nDirectly Into Weapon."));
            handX = 6.5f;
            handY = -2;
        }
        else if (levelNo == 40)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, -5.5f);
            Positions = PixelManager.ScreenToWorldPoint(new Vector3(Screen.width, 0, 10));
            hand.transform.position = new Vector3(aim.transform.position.x, aim.transform.position.y, -7.5f);
            StartCoroutine(textAnmation2(txtInst, "Tap On Any Blinking Weapon\nAnd Remove It."));
            handX = -6.1f;
            handY = 2.3f;
            try
            {
                // Removes a leftover instance spawned from Resources "Powers/p_TTRInst", which
                // Instantiate names with the "(Clone)" suffix.
                Destroy(GameObject.Find("p_TTRInst(Clone)"));
            }
            catch (UnityException ue)
            {
                Debug.LogError("Error : " + ue.StackTrace);
            }
        }
        zombie.transform.position = new Vector3(Positions.x, zombie.transform.position.y, zombie.transform.position.z);

        instruction.transform.position = new Vector3(Positions.x, instruction.transform.position.y, instruction.transform.position.z);
        // Both slides take 0.7 s, which matches the 0.7 s delay at the start of textAnmation2.
        iTween.MoveBy(instruction, iTween.Hash("x", -4.25f, "y", -5, "easeType", "linear", "time", 0.7f, "islocal", true));
        iTween.MoveBy(zombie, iTween.Hash("x", -1.25f, "easeType", "linear", "time", 0.7f, "islocal", true));

        // The wait only postpones dropping the local references.
        yield return new WaitForSeconds(3);
        txtInst = null;
        instruction = null;
    }

    IEnumerator textAnmation2(tk2dTextMesh txtInst, string lstText)
    {
        // The 0.7 s delay applies only while allow is still 0.
        if (allow == 0)
        {
            yield return new WaitForSeconds(0.7f);
        }
        if (s_SettingScreen.sound_status == 1)
        {
            audio.Play();
        }
        // Appends one character every 0.03 s, so a 60-character hint takes about 1.8 s to type.
        for (int i = 0; i < lstText.Length; i++)
        {
            txtInst.text = txtInst.text + "" + lstText[i];
            txtInst.Commit();
            yield return new WaitForSeconds(0.03f);
        }
        audio.Stop();
        zombie.GetComponent<tk2dAnimatedSprite>().Stop();
        // On level 40 the hand lands exactly on the target. Elsewhere it stops one unit below the
        // aim.
        if (levelNo == 40)
        {

            iTween.MoveTo(hand, iTween.Hash("x", handX, "y", handY, "time", 3f));
        }
        else
        {
            iTween.MoveTo(hand, iTween.Hash("x", handX, "y", handY - 1, "time", 3f));
        }
        iTween.MoveTo(aim, iTween.Hash("x", handX, "y", handY, "time", 3f));
        hand.GetComponent<tk2dAnimatedSprite>().Play();
        // Level 32 zeroes the cannon's rotation and waits 3 s for the hand tween. It then turns
        // the cannon to z = 20 while the hand and aim rise to y = 1.3.
        if (levelNo == 32)
        {
            scr_CannonMove cannon = FindObjectOfType(typeof(scr_CannonMove)) as scr_CannonMove;
            cannon.transform.localEulerAngles = Vector3.zero;
            yield return new WaitForSeconds(3f);
            iTween.RotateTo(cannon.gameObject, iTween.Hash("z", 20, "time", 1));
            iTween.MoveTo(hand, iTween.Hash("y", 1.3f, "time", 1.5f));
            iTween.MoveTo(aim, iTween.Hash("y", 1.3f, "time", 1.5f));
            cannon = null;
        }
        else
        {
            scr_CannonMove cannon = FindObjectOfType(typeof(scr_CannonMove)) as scr_CannonMove;
            // Aims the cannon at (handX, handY + 1). With the cannon at the origin on level 8,
            // atan2(-1.5, -1.1) is about -126.25°, and subtracting 180 gives -306.25°, the same
            // direction as 53.75° toward (1.1, 1.5).
            float angle2 = Mathf.Atan2((cannon.transform.position.y - handY - 1f), (cannon.transform.position.x - handX)) * 180 / Mathf.PI - 180;
            iTween.RotateTo(cannon.gameObject, iTween.Hash("z", angle2, "time", 3));
        }
        yield return new WaitForSeconds(1);
        // After one more second, TTC is shown and allow becomes 1, which arms the first stage of
        // touchCode.
        txtInst.transform.parent.FindChild("TTC").gameObject.SetActive(true);
        if (allow == 0)
        {
            allow = 1;
        }
    }
    void setBool()
    {
        allowClick = true;
    }
    void setBoolFalse()
    {
        allowClick = false;
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount > 0 && allowClick)
        {
            Touch touch = Input.GetTouch(0);
            // At stage 2 a new touch lets the cannon take input. Level 40 moves to stage 3 here,
            // so its later release does not start destroyStuff again.
            if (touch.phase == TouchPhase.Began && allow == 2)
            {
                scr_CannonMove.allowTouch = 1;
                if (levelNo == 40)
                {
                    allow = 3;
                    StartCoroutine(destroyStuff());
                    iTween.MoveTo((GameObject)Instantiate(Resources.Load("Powers/p_TTRInst")),iTween.Hash("y",4.7f,"time",1.7f));
                }
            }
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                touchCode();
            }
        }
		// Escape opens the pause popup, sets the pause flags and saves the kill total. allowClick
		// is left false, so touches are ignored until setBool runs.
		if(Input.GetKeyUp(KeyCode.Escape) && allowClick)
		{
			allowClick = false;
			scr_MC_Play.Pause_active = 1;
        	scr_CannonMove.allowTouch = 0;
        	s_pause.InstructionsOnScreen = 1; 
			GameObject pause = (GameObject)Instantiate(Resources.Load("prefab/pause"));
			if(s_SettingScreen.sound_status == 1)
			{
				pause.audio.Play();
			}
			s_touch_handler.openPopupTime = 0.7f;
			Camera.main.SendMessage("OpenPopUps",pause);
			PlayerPrefs.SetInt("TotalKilledZombie",scr_CannonMove.TOTALKILLEDZOMBIE);
			pause = null;
		}
    }

    void touchCode()
    {
        // Releases at stage 0 or 3 do nothing.
        if (allow == 1)
        {
            allow = 2;
            zombie.SetActive(false);
            transform.FindChild("instruction").gameObject.SetActive(false);
        }
        else if (allow == 2)
        {
            StartCoroutine(destroyStuff());
        }
    }

    IEnumerator destroyStuff()
    {
        // Stops the aim's running tween before it is copied below.
        Destroy(aim.GetComponent<iTween>());
        yield return new WaitForSeconds(0.5f);
        // Destroy takes effect after the current frame, so the lines after it still run.
        Destroy(gameObject);
        scr_CannonMove.allowTouch = 1;
        scr_CannonMove.allowCannonMove = 1;
        // Leaves Pause_active set when skip_power is -2.
        if (scr_CannonMove.skip_power != -2)
        {
            scr_MC_Play.Pause_active = 0;
        }
        if (levelNo != 32 && levelNo != 40)
        {
            // The copy keeps the aim's sprite at half alpha at (handX, handY). Its cloned iTween
            // is removed so it stays put.
            GameObject goTemp = (GameObject)Instantiate(aim);
            Destroy(goTemp.GetComponent<iTween>());
            goTemp.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
            goTemp.transform.position = new Vector3(handX, handY, aim.transform.position.z);
            goTemp.name = "GuideAim";
            goTemp.AddComponent<GamePlayObject>();
            goTemp = null;
        }
    }
    void OnDestroy()
    {
        aim = null;
        hand = null;
        zombie = null;
    }
}
