using UnityEngine;
using System.Collections;

public class scr_BonusSaw_Update : MonoBehaviour 
{
	tk2dSprite[] sprite;
	Component[] zrCpnt;
	
	int scoreCounter;
	int ZombieCount;
	int bloodOpecity;
	int currentScore;
	
	IEnumerator Start()
	{
		transform.parent.position = new Vector3(transform.parent.position.x,8.5f,-2.7f);
		// z -1 with "by" is one full turn per second, looping forever.
		iTween.RotateBy(gameObject, iTween.Hash("z",-1, "loopType","loop", "easeType","linear", "time",1.0f));
		
		GameObject goMsg = transform.FindChild("Msg").gameObject;
		// Msg is moved under the parent so it does not spin with this object.
		goMsg.transform.parent = transform.parent;
		iTween.MoveTo(goMsg, iTween.Hash("x",0,  "time",1.0f));
		
		yield return new WaitForSeconds(1.7f);
		iTween.MoveTo(goMsg, iTween.Hash("x",-14,  "time",0.7f));
		
		yield return new WaitForSeconds(0.5f);
		
		if(s_SettingScreen.sound_status ==  1)
		{ transform.parent.audio.Play(); }
		
		iTween.MoveTo(transform.parent.gameObject, iTween.Hash("y",4f,  "time",1));
		
		yield return new WaitForSeconds(1);
		
		//Change Score
		scoreCounter =  3000 + scr_CannonMove.TotalZombies*100;
		currentScore = scr_MC_Play.newScore;
		
		// An unset BloodStatus reads as 0, which selects the bloody sprites and the default clip.
		bloodOpecity = PlayerPrefs.GetInt("BloodStatus", 0);
		
		goMsg = null;
		
		// Only BloodStatus 1 swaps in the gore cut sound.
		if(bloodOpecity == 1)
		{	audio.clip = (AudioClip)Resources.Load("Zombie Kill/ZombieCut-Gore"); }
	}
	
	IEnumerator OnCollisionEnter(Collision c)
	{
		if(c.transform.tag	==	"Zombie")
		{
			if(s_SettingScreen.sound_status ==  1)
			{	audio.Play(); }
			
			PoolManager.Spawn("blood-saw-gilli-wheel-mine").transform.position = c.contacts[0].point;
			c.transform.parent.tag	=	"ZombiePices";
			
			zrCpnt = c.transform.parent.GetComponents<Component>();
			foreach(Component cnt in zrCpnt)
			{
				// Everything on the zombie root is removed except Transform and GamePlayObject,
				// matched by type name.
				if(cnt.GetType().Name  != "Transform" && cnt.GetType().Name != "GamePlayObject")
				{ Destroy(cnt); }
			}
			zrCpnt = null;
			
			int i  =  0;
			sprite = c.transform.parent.GetComponentsInChildren<tk2dSprite>();
			
			foreach(Transform t in c.transform.parent)
			{
				t.tag = "ZombiePices";
				t.rigidbody.useGravity	=	true;
				if(bloodOpecity  ==  0)
					sprite[i].spriteId = 4+i;
				i++;
				Destroy(t.GetComponent<CharacterJoint>());
				t.rigidbody.AddForce(5*Vector3.up,ForceMode.Impulse);
				t.gameObject.layer	= 14;
			}
			sprite	= null;
			
			
			// Blood overlays are turned on only for the first kill. Later kills leave them as they
			// are.
			if(ZombieCount  ==  0)
			{
				ZombieCount++;
				GameObject goBloodDown = transform.FindChild("sawDownBlood").gameObject;
				GameObject goBloodUp = transform.FindChild("sawUpBlood").gameObject;
				
				goBloodDown.SetActive(true);
				goBloodUp.SetActive(true);
				
				if(bloodOpecity  ==  1)
				{
					// BloodStatus 1 shows the overlays at quarter opacity.
					goBloodDown.GetComponent<tk2dSprite>().color = new Color(1,1,1,0.25f);
					goBloodUp.GetComponent<tk2dSprite>().color = new Color(1,1,1,0.25f);
				}
				goBloodDown	= null;
				goBloodUp	= null;
			}
			
			GameObject score = PoolManager.Spawn("p_AnimScore");
			score.transform.position = new Vector3(c.transform.position.x,c.transform.position.y,-6);
			score.SendMessage("scoreAnimationStuff","+"+scoreCounter.ToString("#,###0"));
			score = null;
			
			currentScore += scoreCounter;
			scr_MC_Play.txtMScore.text = currentScore.ToString("#,###0");
			scr_MC_Play.txtMScore.Commit();
			
			yield return new WaitForSeconds(1f);
			Destroy(c.transform.parent.gameObject);
		}
	}
}
