/*
 * Reveals child objects named "1" to "10" one at a time, 0.3 s after start and then every 0.1 s,
 * and finally removes this component from its object.
 */
using UnityEngine;
using System.Collections;

public class PipeAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// An exact zero y rotation reveals the children in ascending order; any other angle
		// reveals them from 10 down to 1, moving each one 0.2 units along local z.
		if(transform.localEulerAngles.y == 0){
				StartCoroutine("pipeAnimation1");
		} else {
				StartCoroutine("pipeAnimation2");
		}
	
	}
	
	IEnumerator pipeAnimation1 () {
		yield return new WaitForSeconds(0.3f);
		for(int i=1; i<11; i++){
			transform.FindChild(i.ToString()).gameObject.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		}
		Destroy(GetComponent<PipeAnimation>());
	}

	IEnumerator pipeAnimation2 () {
		yield return new WaitForSeconds(0.3f);
		for(int i=10; i>0; i--){
				transform.FindChild(i.ToString()).gameObject.SetActive(true);
				transform.FindChild(i.ToString()).localPosition += new Vector3(0,0,0.2f);
				yield return new WaitForSeconds(0.1f);
		}
		Destroy(GetComponent<PipeAnimation>());
	}
}
