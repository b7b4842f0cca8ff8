/*
 * Fails the level once when a collider whose root has a ttrGO child stays in this trigger for two
 * seconds, unless OnTriggerExit cleared check during the wait.
 */
using UnityEngine;
using System.Collections;

public class scr_barrel_top_after : MonoBehaviour {

	int check;
	/// <summary>
	/// Stay events start many overlapping coroutines; this flag lets only the first one fail the
	/// level.
	/// </summary>
	bool failed;
	// Use this for initialization
	void Start () {
	}
	IEnumerator OnTriggerStay(Collider c) {
		check = 1;
		yield return new WaitForSeconds(2);
		try{
		if(!failed && c!=null && check==1 && c.name != "p_mgtCollider" &&  c.transform.root.FindChild("ttrGO")){
			failed = true;
			scr_MC_Play.zombiTarget=-1;
			GameObject go =  (GameObject) Instantiate(Resources.Load("prefab/level_failed"));
			Destroy(gameObject);
		}
		}catch (UnityException ue) {
			Debug.LogError("Error : " + ue.StackTrace);
		}
	}
	
	void OnTriggerExit(Collider c)
	{
		check=0;
	}
}
