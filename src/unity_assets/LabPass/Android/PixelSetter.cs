/*
 * Stretches this object's x position by the shared PixelMultiplier once at start.
 */
using UnityEngine;

public class PixelSetter : MonoBehaviour {

	// Use this for initialization
	void Start () {
		transform.position = new Vector3(PixelManager.PixelMultiplier*transform.position.x, transform.position.y, transform.position.z);
	}
}
