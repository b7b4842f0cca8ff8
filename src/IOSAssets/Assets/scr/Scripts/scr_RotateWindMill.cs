/*
 * Holds a windmill's zombie counter and cut clip; it can attach a pooled magnet collider at local
 * z 0.5, scaled 3 by 3, and play the cut clip once.
 */
using UnityEngine;

public class scr_RotateWindMill : MonoBehaviour {

	public int windZombiCount = 0;
	public AudioClip a_ZombieCut;

	public void setMegnetCollider()
	{
		GameObject oMgnt = PoolManager.Spawn("p_mgtCollider");
		oMgnt.transform.parent = transform;
		oMgnt.transform.localPosition = new Vector3(0f,0f,0.5f);
		oMgnt.transform.localScale = new Vector3(3,3,1);
		oMgnt = null;
	}
	void playZombieCut()
	{
		audio.PlayOneShot(a_ZombieCut);
	}
}
