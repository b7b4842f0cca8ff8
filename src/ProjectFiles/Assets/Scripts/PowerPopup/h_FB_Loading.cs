/*
 * Spins the two loader sprites under FB_Load in opposite directions forever, each turning to plus
 * or minus 720 degrees on z over ten seconds, linearly, then restarting.
 */
using UnityEngine;

public class h_FB_Loading : MonoBehaviour {

	void Start () {
	
		GameObject leftPart = transform.FindChild("FB_Load").FindChild("FB_Load_1").gameObject;
		iTween.RotateTo(leftPart,iTween.Hash("z",720.0f,
			"EaseType","linear",
			"time",10.0f,
			"looptype","loop"
			));
		leftPart = transform.FindChild("FB_Load").FindChild("FB_Load_2").gameObject;
		iTween.RotateTo(leftPart,iTween.Hash("z",-720.0f,
		    "EaseType","linear",
		    "time",10.0f,
		    "looptype","loop"
		    ));
		
		leftPart = null;
	}
}
