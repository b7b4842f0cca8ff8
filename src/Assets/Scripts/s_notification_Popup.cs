/*
 * Shows a notification with the message text, asks the main camera to refresh its data, and plays
 * a timed star animation that ends by destroying the popup. Update and touch_handler close it
 * through the camera's ClosePopUps on a btn_ok release or Escape, but only while allow_click is
 * set. The camera message depends on the mode: update_Data in game mode 0, updateData otherwise.
 */
using UnityEngine;
using System.Collections;
using tk2dRuntime.TileMap;

public class s_notification_Popup: MonoBehaviour
{

	public string message;
	public string title;
	private bool allow_click;

	void Start ()
	{
		tk2dTextMesh txtMsg = transform.FindChild ("goal_text").GetComponent<tk2dTextMesh> ();
		txtMsg.text = message;
		txtMsg.Commit ();

		StartCoroutine (startAnimation ());

		if (scr_MC_Play.game_mode == 0){
			Camera.main.SendMessage ("update_Data");
		}else{
			Camera.main.SendMessage ("updateData");
		}

	}

	/// <summary>
	/// Timeline from Start: a 1.5 s wait, then a bounce down to y 0.5 over 1 s. The star then spins
	/// while moving to y 3.1 for 0.5 s, to x -4.25 from 0.5 s, and scaling to 3 from 1.2 s. At 1.8
	/// s it is stopped and hidden and the popup rises to y 3.5, which destroys it about 5.1 s after
	/// Start.
	/// </summary>
	private IEnumerator startAnimation ()
	{

		GameObject star = transform.FindChild ("star").gameObject;
		star.GetComponent<tk2dSprite> ().color = new Color (1, 1, 1, 1);
		star.transform.localPosition = new Vector3(4.4f, 4.9f, star.transform.localPosition.z);

		star.transform.localScale = new Vector3(1,1,1);

		yield return new WaitForSeconds (1.5f);
		iTween.MoveTo (transform.gameObject, iTween.Hash ("y", 0.5f, "easeType", "easeOutBounce", "time", 1f));

		yield return new WaitForSeconds (1);

		iTween.RotateBy (star, iTween.Hash ("z", -2f, "time", 1f, "loopType", "loop", "easeType", "linear"));

		iTween.MoveTo (star, iTween.Hash ("y", 3.1f, "easeType", "linear", "time", 0.5f));
		iTween.MoveTo (star, iTween.Hash ("x", -4.25f, "easeType", "linear", "time", 0.7f, "delay", 0.5f));
		iTween.ScaleTo (star, iTween.Hash ("x", 3f, "y", 3f, "easeType", "linear", "time", 0.3f, "delay", 1.2f));

		yield return new WaitForSeconds (1.8f);
		// Stop clears the star's tweens, and a reverse spin is then started on the now transparent
		// star.
		iTween.Stop (star);
		iTween.RotateBy (star, iTween.Hash ("z", 2f, "time", 1f, "loopType", "loop", "easeType", "linear"));
		star.GetComponent<tk2dSprite> ().color = new Color (0, 0, 0, 0);

		yield return new WaitForSeconds (0.5f);
		iTween.MoveTo (transform.gameObject, iTween.Hash ("y", 3.5f, "time", 0.5f));

		yield return new WaitForSeconds (0.3f);
		iTween.Stop (transform.gameObject);
		Destroy (transform.gameObject);
	}

	void Update ()
	{

		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);

			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				Ray ray = Camera.main.ScreenPointToRay (touch.position);
				RaycastHit hit;

				if (Physics.Raycast (ray, out hit)) {

					if (hit.transform.name == "btn_ok") {
						if (allow_click) {
							allow_click = false;
							iTween.PunchScale (hit.transform.gameObject, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
							if (s_SettingScreen.sound_status == 1) {
								this.audio.Play ();
							}

							StartCoroutine (touch_handler ());
						}
					}
				}
			}
		}
		
		if (Input.GetKeyUp (KeyCode.Escape)) {
			if (allow_click && s_touch_handler.allow_backPress) {
				allow_click = false;
				StartCoroutine (touch_handler ());
			}
		}

	}

	/// <summary>
	/// Waits 0.5 s for the press feedback, clears the menu's popup and click flags, and asks the
	/// camera to close this popup with a 0.5 s close time. do_click is reset again after a further
	/// 0.5 s.
	/// </summary>
	private IEnumerator touch_handler ()
	{
		yield return new WaitForSeconds (0.5f);
		s_menu_scroll.pop_up_Flag = false;
		s_touch_handler.closePopupTime = 0.5f;
		s_menu_scroll.do_click = 0;
		Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
		yield return new WaitForSeconds (0.5f);
		s_menu_scroll.do_click = 0;

	}
		
}
