/*
 * Dims the screen by fading the backdrop to 0.8 alpha over 0.5 s whatever the time scale. On a
 * touch start or Escape it replaces itself with the level_failed prefab.
 */
using UnityEngine;

public class scr_LevalFailInst : MonoBehaviour 
{
    void Start()
    {  
		GameObject tempObj = GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject;
	   tempObj.SetActive(true);
	   tempObj.renderer.material.color = new Color(1,1,1,0);
	   iTween.FadeTo(tempObj , iTween.Hash("a",0.8f,"time",0.5f,"ignoretimescale",true,"easeType","linear"));
	   tempObj = null;
    }
	// Update is called once per frame
	void Update ()
	{
		if(Input.touchCount>0)
		{
		   if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				destroyThis();
			}
		}
		
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			destroyThis();	
		}
			
	}
	
	void destroyThis()
	{
		Destroy(gameObject);
		Instantiate(Resources.Load("prefab/level_failed"));
	}
}
