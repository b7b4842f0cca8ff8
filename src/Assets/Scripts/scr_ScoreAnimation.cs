/*
 * Drives pooled floating score text: a SendMessage receiver sets the text, scales it to full size
 * with iTween, holds, fades its alpha in steps and then destroys the object. The bonus variant
 * uses a white colour and shorter timings.
 */
using UnityEngine;
using System.Collections;

public class scr_ScoreAnimation : MonoBehaviour {
	
	void Start () {
	
	}

	IEnumerator scoreAnimationStuff (string score)
	{
		tk2dTextMesh txtAnimScore = GetComponent<tk2dTextMesh>();
		txtAnimScore.text = score;
		txtAnimScore.Commit();
		iTween.ScaleTo(txtAnimScore.gameObject, iTween.Hash("x",1,"y",1,"easeType","linear","time",0.5f,"loopType","none"));
		yield return new WaitForSeconds(1f);
		// Alpha starts at 0.8 and drops by 0.2 every 0.05 seconds until it falls below zero.
		for(float i = 0.8f; i >=0; i-=0.2f){
			txtAnimScore.color = new Color(255,252,0,i);
			txtAnimScore.Commit();
			yield return new WaitForSeconds(0.05f);
		}
		txtAnimScore = null;
		Destroy(gameObject);
	}//scoreAnimationStuff
	
	IEnumerator bonusScoreAnimationStuff (string score)
	{
		tk2dTextMesh txtAnimScore = GetComponent<tk2dTextMesh>();
		txtAnimScore.text = score;
		txtAnimScore.color = new Color(1, 1, 1, 1);
		txtAnimScore.Commit();
		iTween.ScaleTo(txtAnimScore.gameObject, iTween.Hash("x",1,"y",1,"easeType","linear","time",0.3f));
		yield return new WaitForSeconds(0.5f);
		for(float i = 0.8f; i >=0; i-=0.2f){
			txtAnimScore.color = new Color(1, 1, 1, i);
			txtAnimScore.Commit();
			yield return new WaitForSeconds(0.03f);
		}
		txtAnimScore = null;
		Destroy(gameObject);
	}//bonusScoreAnimationStuff
}
