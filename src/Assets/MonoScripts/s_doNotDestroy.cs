/*
 * A component whose Start method is empty, so it adds no behaviour at runtime.
 */
using UnityEngine;

public class s_doNotDestroy : MonoBehaviour {
	
	void Start () {
	}
}
