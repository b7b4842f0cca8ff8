using UnityEngine;
using System.Collections;

/// <summary>
/// Touch-driven vertical scroller that keeps this transform's y between 0 and ScrollEndPosition,
/// flings on quick swipes and springs back when it overshoots.
/// </summary>
public class scroller_FB : MonoBehaviour
{
	private bool hasTakenSwipeTime;
	private float ScrollEndPosition;
	private float TotalScrollDelta;
	private float SwipeStartTime;
	private Transform ScrollContainer;
	/// <summary>
	/// Static, so one setPos1 call enables dragging and flinging for every instance.
	/// </summary>
	public static bool startTouch = false;
	public bool allow_scroll;
	// Use this for initialization
	void Start ()
	{
		//Get Scroll Container
		ScrollContainer = transform;
	}

	public void setPos1(float yVal){
		// Stored as a magnitude, so a negative yVal gives the same upper bound.
		ScrollEndPosition = Mathf.Abs(yVal);
		startTouch = true;
	}
	
	void Update ()
	{
		foreach(Touch touch in Input.touches)
		{
			//When touch begins
			if (touch.phase == TouchPhase.Began){
				//Reset
				hasTakenSwipeTime = false;
				SwipeStartTime = 0f; // start time 0
				TotalScrollDelta = 0f;

				//Stop animations
				if (ScrollContainer.gameObject != null)
				{
					iTween.Stop(ScrollContainer.gameObject);
				}
				StopCoroutine ("setPosition");
				//Determine required position
				SetScrollToPosition();
				
			}
			
			//When touch is dragged
			if (touch.phase == TouchPhase.Moved){
				
				//Record start point and time
				if (!hasTakenSwipeTime)
				{
					// If no Moved phase occurs, SwipeStartTime stays 0, so the elapsed time at
					// release counts from startup.
					SwipeStartTime = Time.realtimeSinceStartup;
					hasTakenSwipeTime = true;
				}
				
				//Update total drag delta
				TotalScrollDelta +=  touch.deltaPosition.y * (Time.smoothDeltaTime * 1.2f);

				//Update actual position of the scroll container
				Ray ray = Camera.main.ScreenPointToRay( touch.position );
				
				// Frames whose y delta is 30 or more are dropped, so large jumps never move the
				// container.
				if(( Mathf.Abs(touch.deltaPosition.y) < 30) && (allow_scroll == true) && (startTouch == true)){
					// True only when y already lies within [0, ScrollEndPosition]; outside it, the
					// branches below allow movement only back toward that range.
					if (ScrollContainer.position.y == Mathf.Clamp(ScrollContainer.position.y, 0 , ScrollEndPosition))
				    {
						ScrollContainer.position += new Vector3(0, touch.deltaPosition.y * (Time.smoothDeltaTime*1.5f), 0);	
					}
					else
					{
						if (ScrollContainer.position.y <= 0)
						{
							if (touch.deltaPosition.y * Time.deltaTime > 0)
							{
								ScrollContainer.position += new Vector3(0, touch.deltaPosition.y * (Time.smoothDeltaTime*1.5f), 0);
							}
						}
						else if (ScrollContainer.position.y >= ScrollEndPosition)
						{
							if (touch.deltaPosition.y * (Time.smoothDeltaTime * 1.5f) < 0)
							{
								ScrollContainer.position += new Vector3(0, touch.deltaPosition.y * (Time.smoothDeltaTime*1.5f), 0);
							}
						}
					}
				}
			}
			
			//Detect when touch is complete
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){

				//Get Swipe velocity
				float SwipeEndTime = Time.realtimeSinceStartup - SwipeStartTime;
				
				//Determine swipe speed & distance
				//Only check if the scroll container is in between the set bounds
				if ((Mathf.Abs(TotalScrollDelta) > 0.3f) && (Mathf.Abs(SwipeEndTime) < 0.3f) && (allow_scroll == true) && (startTouch == true))
				{

					//Check bounds first
					if (ScrollContainer.position.y == Mathf.Clamp(ScrollContainer.position.y, 0 , ScrollEndPosition))
					{
						//Continue scroll      
						if (TotalScrollDelta > 0)
						{
							// Distance and duration both scale with the drag, e.g. a delta of 0.8
							// moves 1.6 units over 0.4 s.
							iTween.MoveBy(ScrollContainer.gameObject, iTween.Hash(
								"y", TotalScrollDelta * 2,
								"time", TotalScrollDelta * 0.5f, 
								"oncomplete", "SetScrollToPosition", "oncompletetarget", transform.gameObject));   
							// Polls every 0.3 s and pulls the container back once the fling passes
							// a bound.
							StartCoroutine ("setPosition");
						}
						else
						{
							iTween.MoveBy(ScrollContainer.gameObject, iTween.Hash(
								"y", TotalScrollDelta * 2,
								"time", Mathf.Abs(TotalScrollDelta * 0.5f), 
								"oncomplete", "SetScrollToPosition", "oncompletetarget", transform.gameObject)); 
							StartCoroutine ("setPosition");
						}
					}
					else 
					{
						//If scroll is outside the bounds
						SetScrollToPosition();
					}
				}
				
				//Stop scroll
				else
				{
					//Determine required position
					SetScrollToPosition();
					
					//Check if it's a tap
					if (Mathf.Abs(TotalScrollDelta) < 0.05f)
					{
						//Detect object we've tapped
						Ray ray1 = Camera.main.ScreenPointToRay( touch.position );
						RaycastHit rayHit1 = new RaycastHit();

						if (Physics.Raycast(ray1, out rayHit1))
						{
							ray1 = Camera.main.ScreenPointToRay( touch.position );
							if (Physics.Raycast( ray1, out rayHit1 ) && rayHit1.transform.tag == "FB_container")
							{
								if (rayHit1.transform.name.Contains("FBEmail")){
									GameObject.Find("FB_EmailList").SendMessage("Facebook_Touch", rayHit1.transform.name);
								}
								else{
									GameObject.Find("menu").SendMessage("Facebook_Touch", rayHit1.transform.name);
								}
							}
						}

					}
				}
			}
			else
			{
				//Stop perpetual scrolling while the touch is still active
				iTween.Stop(transform.gameObject);
				iTween.Stop(ScrollContainer.gameObject);
				StopAllCoroutines();
			}
		} // end foreach loop
		
	}
	
	/// <summary>
	/// Also used as the fling's oncomplete, so a fling that ends out of range still snaps back.
	/// </summary>
	void SetScrollToPosition()//called by Oncomplete
	{
		if (ScrollContainer.gameObject != null)
		{
			if (ScrollContainer.position.y > ScrollEndPosition)
			{
				// Targets 0.2 inside the upper bound rather than the bound itself.
				iTween.MoveTo(ScrollContainer.gameObject, iTween.Hash("y", ScrollEndPosition - 0.2f, "time", 1f));
			}
			else if (ScrollContainer.position.y < 0)
			{
				iTween.MoveTo(ScrollContainer.gameObject, iTween.Hash("y", 0f, "time", 0.5f));
			}
		}
	}
	
	IEnumerator setPosition()//called by Coroutine
	{
		yield return new WaitForSeconds(0.3f);
		
		if (ScrollContainer.gameObject != null)
		{
			if (ScrollContainer.position.y > ScrollEndPosition)
			{
				iTween.Stop(transform.gameObject);
				iTween.MoveTo(ScrollContainer.gameObject, iTween.Hash("y", ScrollEndPosition - 0.2f, "time", 0.5f));
			}
			else if (ScrollContainer.position.y < 0)
			{
				iTween.Stop(transform.gameObject);
				iTween.MoveTo(ScrollContainer.gameObject, iTween.Hash("y", 0f, "time", 0.5f));
			}
			else
			{
				StartCoroutine ("setPosition");
			}
		}
	}
}
