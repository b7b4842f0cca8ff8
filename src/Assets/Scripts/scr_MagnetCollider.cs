/*
 * Pulls zombies toward a magnet point. When a collider tagged Zombie enters this trigger, its
 * parent's velocity is set to zero and iTween moves the parent toward where this object's starting
 * parent is. After the first pull, the collider is switched off for 0.2 seconds once 2 seconds
 * have passed.
 */
using UnityEngine;
using System.Collections;

public class scr_PowMegnet : MonoBehaviour {

	private Transform goCollider;
	private int check = 1;

	// Use this for initialization
	void Start () {
        // The starting parent stays the pull target even when the object is moved up to the parent
        // above a sickle or spear collider.
        goCollider = transform.parent;

        if (transform.parent.name == "collider_sickle" || transform.parent.name == "collider_spear")
        {
            transform.parent = transform.parent.parent;
        }

        name = "p_mgtCollider";
	}
	
	void OnTriggerEnter(Collider c)
	{
		if (c.tag == "Zombie" && c.transform.parent != null)
		{
			try
			{
				c.transform.parent.rigidbody.velocity = Vector3.zero;
                foreach (Transform child in c.transform.parent)
				{
                    iTween.MoveUpdate(c.transform.parent.gameObject, iTween.Hash("x", goCollider.position.x, "y", goCollider.position.y, "time", 0.1f));
				}

				if (check == 1)
				{
					StartCoroutine("setActiveAgain");
				}
			}
			catch (UnityException ex)
			{
				Debug.LogError("*****************Here the exception" + ex);
			}
		}
	}

	IEnumerator setActiveAgain()
	{
		check = 0;
		yield return new WaitForSeconds(2f);
		collider.enabled = false;
		yield return new WaitForSeconds(0.2f);
		collider.enabled = true;
		check = 1;
	}

	void OnDestroy()
	{
		goCollider = null;
	}
}
