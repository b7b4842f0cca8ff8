/*
 * Reads presses from the first touch on iOS, Android and macOS, or from the left mouse button in
 * the Windows editor. It raycasts up to 10 units and matches the hit object's name against
 * btnClose and btnLogin.
 */
using UnityEngine;

public class k_GameCenterScreenScript : MonoBehaviour 
{
	private bool allow_click = true;
	
	// Update is called once per frame
	void Update() 
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform ==RuntimePlatform.OSXPlayer)
		{
			if(Input.touchCount > 0)
			{
				Ray ray;
				RaycastHit hit;
				
				Touch touch = Input.GetTouch(0);
				
				if ( touch.phase == TouchPhase.Began)
				{	
					ray = Camera.main.ScreenPointToRay (touch.position);
					
					if(Physics.Raycast(ray, out hit, 10.0f))
					{
						if(hit.transform.gameObject.name == "btnClose")
						{
						}
						if(hit.transform.gameObject.name == "btnLogin")
						{
						}
					}
				}
			}
		}

		if(Application.platform == RuntimePlatform.WindowsEditor && Input.GetMouseButtonDown(0))
		{
			Ray ray;
			RaycastHit hit;
			
			ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			
			if(Physics.Raycast(ray, out hit, 10.0f))
			{
				// In the editor, the first press on either button clears allow_click, and nothing
				// here resets it, so both checks fail afterwards.
				if(hit.transform.gameObject.name == "btnClose" && allow_click)
				{
					allow_click = false;
				}
				if(hit.transform.gameObject.name == "btnLogin" && allow_click)
				{
					allow_click = false;
				}
			}
		}
	}
}
