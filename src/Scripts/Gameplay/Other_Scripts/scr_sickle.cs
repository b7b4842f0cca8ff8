using UnityEngine;

public class scr_sickle : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Only a Rigidbody gets the shifted centre of mass.
		if(rigidbody)
		{
			transform.rigidbody.centerOfMass = new Vector3(-0.3f, 0f, 0f); 
		}
	}
	
}
