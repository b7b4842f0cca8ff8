/*
 * Spins this object endlessly about its z axis at one full turn every three seconds, reversing
 * direction when the root's z angle exceeds 250 degrees.
 */
using UnityEngine;

public class scr_rotatedWheel : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(transform.root.eulerAngles.z > 250)
		{
			iTween.RotateBy(transform.gameObject, iTween.Hash("z", 1, "loopType", "loop","easeType", "linear","time", 3));
		}else{
			iTween.RotateBy(transform.gameObject, iTween.Hash("z", -1, "loopType", "loop","easeType", "linear","time", 3));
		}
	}
	
}
