/*
 * Spins the object endlessly about z, three full turns every five seconds.
 */
using UnityEngine;

public class scr_MovingObj : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
        iTween.RotateBy(transform.gameObject, iTween.Hash("z", -3, "loopType", "loop", "easeType", "linear", "time", 5) );
	}
}
