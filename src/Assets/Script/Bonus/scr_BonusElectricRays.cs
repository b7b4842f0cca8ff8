using UnityEngine;
using System.Collections;

public class scr_BonusElectricRays : MonoBehaviour 
{
	int scoreCounter;
	public AudioClip killZombie;
	int currentScore;
	
	IEnumerator Start () 
	{
		// With int arguments the upper bound is exclusive, so this is 1 or 2; 2 tints the rays
		// green. In level group 4 it is always 1. Example: EditLevel_ID "65" gives 65/20 = 3.25,
		// which rounds up to 4.
		int randomNo = Random.Range(1,3);
		if(Mathf.CeilToInt(float.Parse( LevelEditor.EditLevel_ID)/20.0f) == 4)
		{
			randomNo = 1;
		}
		
		
		tk2dAnimatedSprite[] animatedRays = transform.GetComponentsInChildren<tk2dAnimatedSprite>();
		foreach(tk2dAnimatedSprite child in animatedRays){
			try
			{
				child.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop;
				child.collider.enabled = false;
				if(randomNo == 2)
				{
					child.color = new Color(0,1,0,1);
				}
			}catch (UnityException ue)
			{
				Debug.LogError("Error : "+ue.StackTrace);
			}
		}
		
		animatedRays = null;
		
		GameObject goMsg = transform.FindChild("Msg").gameObject;
		iTween.MoveTo(goMsg, iTween.Hash("x",0,  "time",1.0f));
		
		yield return new WaitForSeconds(1.7f);
		iTween.MoveTo(goMsg, iTween.Hash("x",-14,  "time",0.7f));
		
		yield return new WaitForSeconds(0.5f);
		
		if(s_SettingScreen.sound_status ==  1)
		{ audio.Play(); }
		
		iTween.MoveTo(transform.gameObject, iTween.Hash("y",3.3f,  "time",0.7f));
		yield return new WaitForSeconds(1.0f);
		
		// Rays are pushed in front at z -5 only once the slide-in has finished.
		transform.position = new Vector3(transform.position.x,transform.position.y,-5.0f);
		
		//Change Score
		scoreCounter =  3000 + scr_CannonMove.TotalZombies*100;
		currentScore = scr_MC_Play.newScore;
		goMsg = null;
		
		// The clip is swapped only after the intro sound has played, so later Play calls use the
		// kill sound.
		audio.clip = killZombie;
	}
	
	IEnumerator OnTriggerEnter(Collider c)
	{
		if(c.tag == "Zombie")
		{
			c.transform.parent.tag	=	"ZombiePices";
			if(s_SettingScreen.sound_status ==  1)
			{	audio.Play(); }
			foreach(Transform t in c.transform.parent)
			{
				t.tag = "ZombiePices";
				t.collider.enabled = false;
				t.rigidbody.velocity =	t.rigidbody.velocity/2;
				Destroy(t.GetComponent<CharacterJoint>());
			}
			PoolManager.Spawn("CFXM_ElectricityBall_Alt").transform.position = c.rigidbody.position;
			
			//Show Score
			
			GameObject score = PoolManager.Spawn("p_AnimScore");
			score.transform.position = new Vector3(c.transform.position.x,c.transform.position.y,-6);
			score.SendMessage("scoreAnimationStuff","+"+scoreCounter.ToString("#,###0"));
			score = null;
			
			currentScore += scoreCounter;
			scr_MC_Play.txtMScore.text = currentScore.ToString("#,###0");
			scr_MC_Play.txtMScore.Commit();
			
			yield return new WaitForSeconds(1.0f);
			// The 1 s delay lets the loose pieces fall before the whole zombie is removed.
			Destroy(c.transform.parent.gameObject);
		}
	}
}
