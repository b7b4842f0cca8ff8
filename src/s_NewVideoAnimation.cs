using UnityEngine;
using System.Collections;

// the reward shown after a watched video: three more zombies counted into the cannon's zombie count
public class s_NewVideoAnimation : MonoBehaviour {

	public tk2dTextMesh txtCount;

	IEnumerator Start () {
		yield return new WaitForSeconds(1f);
		GameObject goCircle = txtCount.transform.FindChild("Circle").gameObject;
		goCircle.SetActive(true);
		iTween.RotateBy(goCircle, iTween.Hash("z", -1, "easeType", "linear", "time", 1, "loopType", "loop"));
		iTween.ScaleTo(txtCount.gameObject, iTween.Hash("x", 1.3, "y", 1.3, "time", 0.3, "looptype", "pingpong", "easeType", "linear"));
		for(int i = 1; i < 4; i++) {
			scr_CannonMove.TotalZombies++;
			txtCount.text = scr_CannonMove.TotalZombies.ToString();
			txtCount.Commit();
			yield return new WaitForSeconds(0.5f);
		}
		goCircle.SetActive(false);
		iTween.Stop(goCircle);
		iTween.Stop(txtCount.gameObject);
		goCircle = null;
		txtCount = null;
		Destroy(gameObject);
	}
}
