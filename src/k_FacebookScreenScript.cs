/*
 * Gives fbModule.LoginLoading an indicator object and animates the login button. On first enable,
 * OnEnable runs before Start, so BlackScreen (if assigned) is set first and Start then replaces it
 * with the arrow under btnFbLogin. OnDisable clears it. Start also spins the rays image, waits 0.5
 * s and then moves the screen to z -9.
 */
using UnityEngine;
using System.Collections;

public class k_FacebookScreenScript : MonoBehaviour 
{
	private Ray ray;
	private RaycastHit hit;
	public GameObject BlackScreen;
	private bool allow_click = true;
	
	// Use this for initialization
	private IEnumerator Start() 
	{
		var arrow = GameObject.Find("btnFbLogin").transform.FindChild("arrow").gameObject;
		fbModule.LoginLoading = arrow;
		iTween.MoveBy(arrow,iTween.Hash("x",-0.4f,"time",0.8f,"looptype","pingpong", "easeType", "linear"));
		var rays = GameObject.Find("btnFbLogin").transform.FindChild("imageGems").FindChild("iamgeRays").gameObject;
		iTween.RotateBy(rays,iTween.Hash("x",0,"y",0,"z",-2.0f,"time",6.0f,"loopType","loop", "easeType", "linear"));
		arrow = null;
		rays = null;
		yield return new WaitForSeconds(0.5f);
		transform.position = new Vector3(transform.position.x, transform.position.y, -9.0f);
	}
	
	private void OnEnable()
	{
		if(BlackScreen != null)
		{
			fbModule.LoginLoading = BlackScreen;
		}
	}
	
	private void OnDisable()
	{
		fbModule.LoginLoading = null;
	}
}
