/*
 * Runs a bonus spike sequence. Start slides the "Msg" child in to x 0, then out to x -14 after 1.7
 * s. After another 0.5 s it plays a sound, raises the spike to y 3.3, and 1 s later sets its z to
 * -5. Then it fixes the per-kill award, snapshots the score and picks the kill clip by blood
 * setting. Each zombie that hits the spike is pinned to it with a FixedJoint and switched to its
 * blood sprites. It then gets a score popup and turns on the next numbered marker child.
 */
using UnityEngine;
using System.Collections;

public class scr_BonousSpike : MonoBehaviour
{
	tk2dSprite[] animatedSprite;
	
	int zombieCount, scoreCounter, bloodOpecity;
	public AudioClip killZombie;
	int currentScore;
	
	IEnumerator Start()
	{
		GameObject goMsg = transform.FindChild("Msg").gameObject;
		
		iTween.MoveTo(goMsg, iTween.Hash("x", 0, "time", 1.0f));
		yield return new WaitForSeconds(1.7f);
		iTween.MoveTo(goMsg, iTween.Hash("x", -14, "time", 0.7f));
		
		yield return new WaitForSeconds(0.5f);
		
		if (s_SettingScreen.sound_status == 1)
		{
			audio.Play();
		}

		iTween.MoveTo(gameObject, iTween.Hash("y", 3.3f, "time", 0.7f));
		yield return new WaitForSeconds(1.0f);
		
		transform.position = new Vector3(transform.position.x, transform.position.y, -5f);
		
		// The per-kill award grows with remaining zombies: 5 zombies gives 3000 + 500 = 3500.
		scoreCounter = 3000 + scr_CannonMove.TotalZombies * 100;
		// Only the label is driven from this local running total; scr_MC_Play.newScore itself is
		// not changed by this class.
		currentScore = scr_MC_Play.newScore;
		
		bloodOpecity = PlayerPrefs.GetInt("BloodStatus", 0);
		
		if (bloodOpecity == 0)
		{
			audio.clip = killZombie;
		}
		else
		{
			audio.clip = (AudioClip)Resources.Load("Zombie Kill/KillwithSpike-Gore");
		}
		
		goMsg = null;
	}
	
	void OnCollisionEnter(Collision c)
	{
		if (c.transform.tag == "Zombie")
		{
			try
			{
				if (s_SettingScreen.sound_status == 1)
				{
					audio.Play();
				}
			}
			catch (UnityException ue)
			{
				Debug.LogError("Error : " + ue.StackTrace);
			}
			
			GameObject goBlood = PoolManager.Spawn("zombie-blood");
			goBlood.transform.position = new Vector3(c.contacts[0].point.x, c.contacts[0].point.y , -6f);
			
			c.transform.parent.tag = "Untagged";
			c.gameObject.AddComponent < FixedJoint > ().connectedBody = rigidbody;
			
			int i = 0;
			animatedSprite = c.transform.parent.GetComponentsInChildren < tk2dSprite > ();
			foreach (Transform child in c.transform.parent)
			{
				child.tag = "Untagged";
				child.rigidbody.velocity = Vector3.zero;
				
				animatedSprite[i].spriteId = animatedSprite[i].GetSpriteIdByName(animatedSprite[i].GetCurrentSpriteDef().name + "-blood-" + bloodOpecity);
				
				i++;
			}
			animatedSprite = null;
			
			c.transform.parent.rigidbody.velocity = Vector3.zero;
			goBlood = null;
			
			GameObject goScore = PoolManager.Spawn("p_AnimScore");
			goScore.transform.position = new Vector3(c.transform.position.x, c.transform.position.y, -6f);
			goScore.SendMessage("scoreAnimationStuff", "+" + scoreCounter.ToString("#,###0"));
			goScore = null;
			
			zombieCount++;
			if (zombieCount <= 4)
			{
				// Concatenating with string.Empty turns the count into a child name "1" to "4".
				// Kills after the fourth show no further marker.
				transform.FindChild(string.Empty + zombieCount.ToString()).gameObject.SetActive(true);
				
				if (bloodOpecity == 1)
				{
					// With the blood setting at 1, the marker is drawn at 0.25 alpha.
					transform.FindChild(string.Empty + zombieCount.ToString()).GetComponent < tk2dSprite > ().color = new Color(1, 1, 1, 0.25f);
				}
			}
			
			currentScore += scoreCounter;
			scr_MC_Play.txtMScore.text = currentScore.ToString("#,###0");
			scr_MC_Play.txtMScore.Commit();
		}
	}
}
