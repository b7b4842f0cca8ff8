using UnityEngine;

public class scr_Cannon3Anim : MonoBehaviour 
{
	void Start () 
	{
		// The parent's euler x is used as the travel distance and y as the duration. Both must be
		// read before the last line resets them.
		iTween.MoveBy(gameObject,iTween.Hash("x",transform.parent.eulerAngles.x,"loopType","pingpong","easeType","linear",  "time",transform.parent.eulerAngles.y, "islocal",true)); 
		
		iTween.RotateTo(transform.FindChild("wheel1").gameObject, iTween.Hash("z",-720,"loopType","pingpong","easeType","linear",  "time",transform.parent.eulerAngles.y));
		iTween.RotateTo(transform.FindChild("wheel2").gameObject, iTween.Hash("z",-720,"loopType","pingpong","easeType","linear",  "time",transform.parent.eulerAngles.y));
		
		transform.parent.eulerAngles = new Vector3(0,0,transform.parent.eulerAngles.z);
	}
}
