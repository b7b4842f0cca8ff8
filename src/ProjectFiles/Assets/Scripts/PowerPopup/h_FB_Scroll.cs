/*
 * Scrolls this object vertically with one-finger drags and quick flick swipes, keeping its world y
 * between 0 and max_drag. Update reads the first touch, moves the object while dragging, and on
 * release either starts flick momentum or starts setpos to push the object back inside the range.
 * Nothing scrolls while s_levelPower.levelPower_Active is set.
 */
using UnityEngine;
using System.Collections;


using Facebook;
using System.Collections.Generic;

public class h_FB_Scroll : MonoBehaviour {

	/// <summary>
	/// Set from outside; its absolute value becomes the upper scroll bound when a touch begins.
	/// </summary>
	public static float drag_limit = 0.0f;
	
	bool doSwipe= false;
	Vector2 startPos;
	Vector3 startPos2;
	float startTime = 0.0f;
	float swipeSpeed = 0.4f;
	float swipeDist, swipeDirection;
	float max_drag;
	
	/// <summary>
	/// Only the local y is reset to 0 here, while all later bounds are checked against world y.
	/// </summary>
	void Start () {
		transform.localPosition = new Vector3(transform.localPosition.x,0.0f,transform.localPosition.z);
	}
	
	void Update () {
	
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if(!s_levelPower.levelPower_Active)
			{
				// When drag_limit is exactly -4.2, touches are ignored entirely.
				if(drag_limit != -4.2f)
				{
					if(touch.phase == TouchPhase.Began)
					{
						// The bound is sampled only at touch start, so changes to drag_limit made
						// mid-drag take effect on the next touch.
						max_drag = Mathf.Abs(h_FB_Scroll.drag_limit);
						startPos = touch.position;
						startTime = Time.time;
					}
					else if(touch.phase == TouchPhase.Moved)
					{
						
						// Inside the range the drag follows the finger at 0.8 of its per-frame
						// delta; outside it, only movement back toward the range is accepted.
						if(transform.position.y == Mathf.Clamp (transform.position.y,0.0f,max_drag))
						{
							transform.position+= new Vector3(0.0f,touch.deltaPosition.y* Time.deltaTime* 0.8f,0.0f);
						}
						else
						{
							if(transform.position.y >= max_drag)
							{
								if(touch.deltaPosition.y* Time.deltaTime < 0.0f)
								{
									transform.position+= new Vector3(0.0f,touch.deltaPosition.y* Time.deltaTime* 0.8f,0.0f);
								}
							}
							
							if(transform.position.y < 0.0f)
							{
								if(touch.deltaPosition.y* Time.deltaTime > 0.0f)
								{
									transform.position+= new Vector3(0.0f,touch.deltaPosition.y* Time.deltaTime* 0.8f,0.0f);
								}
							}
						}
						// A drag lasting longer than 0.2 s cancels any flick momentum that is
						// still running.
						if(Time.time - startTime > 0.2f)
						{	
							doSwipe = false;
						}
						
					}
					else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						// A quarter of the total finger travel becomes the momentum budget; for
						// example, a 120 px flick gives 30.
						swipeDist = (touch.position - startPos).magnitude;
						swipeDist = Mathf.Abs(swipeDist)/4.0f;
						swipeDirection = Mathf.Sign(touch.position.y - startPos.y);
						swipeSpeed = 0.7f;
						
						// Slow releases only snap back if out of range; releases within 0.2 s of
						// the start become flicks.
						if(Time.time - startTime > 0.2f)
						{	
							if(transform.position.y >= max_drag)
							{
								StartCoroutine(setpos(1));
							}
							else if(transform.position.y < 0.0f)
							{
								StartCoroutine(setpos(2));
							}
						}	
						else
						{
							doSwipe = true;	
						}
					}
				}
			}
		}
		
		if(doSwipe)
		{
			// Each frame spends one unit of swipeDist and moves by swipeSpeed, which drops by
			// 0.01. In the 30 example, momentum runs for 10 frames at 0.7 down to 0.61, about 6.55
			// units in total.
			if(swipeDist > 20.0f)
			{
				if(transform.position.y == Mathf.Clamp (transform.position.y,0.0f,max_drag)  &&  swipeDist > 0.0f)
				{
					transform.position += swipeDirection*new Vector3(0.0f,swipeSpeed,0.0f);
				}
				else if(transform.position.y <= 0.0f && swipeDirection == 1.0f  && swipeDist > 0.0f)
				{
					transform.position += swipeDirection*new Vector3(0.0f,swipeSpeed,0.0f);
				}
				else if(transform.position.y >= max_drag && swipeDirection == -1.0f  && swipeDist > 0.0f)
				{
					transform.position += swipeDirection*new Vector3(0.0f,swipeSpeed,0.0f);
				}
				else
				{
					// A flick that has reached a bound stops and snaps back.
					if(transform.position.y >= max_drag)
					{
						StartCoroutine(setpos(1));
					}
					else if(transform.position.y <= 0.0f)
					{
						StartCoroutine(setpos(2));
					}
					doSwipe = false;
				}
				swipeDist--;
				if(swipeSpeed > 0.0f)
				{
					swipeSpeed = swipeSpeed - 0.01f;
				}
			}
			else if(swipeDist == 0.0f)
			{
				doSwipe = false;
			}
		}
		
	}
	
	/// <summary>
	/// Steps 0.2 units every 0.004 s until y is back inside the range. Mode 1 moves down from above
	/// max_drag, and mode 2 moves up from below 0.
	/// </summary>
	IEnumerator setpos(int i)
	{
		Vector3 pos = transform.position ;
		if(i == 1)
		{
			while(transform.position.y >= max_drag)
			{
				transform.position -= new Vector3(0.0f,0.2f,0.0f);
				yield return new WaitForSeconds(0.004F);	
			}
		}
		else if(i == 2)
		{
			while(transform.position.y <= 0.0f)
			{
				transform.position += new Vector3(0.0f,0.2f,0.0f);
				yield return new WaitForSeconds(0.004F);	
			}
				
		}
	}
	
	void OnGUI()
	{
	}
	
	
}
