using UnityEngine;

public class scr_ZombieHand : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(Input.touchCount>0)
        {
	        // Only the first touch is checked; lifting or cancelling it removes the hand.
	        if(Input.GetTouch(0).phase.Equals(TouchPhase.Ended) ||Input.GetTouch(0).phase.Equals(TouchPhase.Canceled))
            {
                
				Destroy(gameObject);
            }
    	  
        }
	}
}
