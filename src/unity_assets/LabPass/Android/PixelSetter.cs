using UnityEngine;
using System.Collections;

public class PixelSetter : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		// PixelManager works the multiplier out once the screen has settled
		while(!PixelManager.MultiplierSet) yield return null;
		transform.position = new Vector3(PixelManager.PixelMultiplier*transform.position.x, transform.position.y, transform.position.z);
	}
}
