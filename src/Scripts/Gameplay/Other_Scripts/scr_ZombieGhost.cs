using UnityEngine;

public class scr_ZombieGhost : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
    
     /// <summary>
     /// Trigger entries reach this handler and change nothing.
     /// </summary>
     void OnTriggerEnter(Collider c)
     {
     }
}
