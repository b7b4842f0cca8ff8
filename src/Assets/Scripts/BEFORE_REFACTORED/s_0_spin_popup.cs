/*
 * Sets up the spin-purchase hint popup. It shows the "instructions" sprite at a fixed spot and
 * writes "N Spins For G Gems" from DailySpinHandler.SpinbuySlot and the dailySpinGems pref
 * (default 10). It then starts a red arrow bobbing.
 */
using UnityEngine;
using System.Collections;

public class s_0_spin_popup : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {

		tk2dSprite sprite = transform.FindChild("sprite").GetComponent<tk2dSprite>();
		sprite.spriteId = sprite.GetSpriteIdByName("instructions");
		transform.position = new Vector3(-3.24f, -2.69f, transform.position.z);

		tk2dTextMesh message = transform.GetChild(0).FindChild("message_text").GetComponent<tk2dTextMesh>();
		message.text = DailySpinHandler.SpinbuySlot + " Spins For " + PlayerPrefs.GetInt("dailySpinGems",10)+" Gems";
		message.scale = new Vector3(0.55f, 0.55f, 1);
		message.Commit();

		GameObject redArrow = transform.GetChild(0).FindChild("redArrow").gameObject;
		redArrow.transform.localPosition = new Vector3(0f, -1.8f, -0.5f);
		yield return new WaitForSeconds(0.1f);
		// MoveBy is relative, so the arrow is first reset to a known local position. The ping-pong
		// loop then bobs it 0.4 up and back with no end.
		iTween.MoveBy(redArrow, iTween.Hash("y", 0.4f, "time", 0.8f, "looptype", "pingpong", "easeType", "linear"));
	}

}
