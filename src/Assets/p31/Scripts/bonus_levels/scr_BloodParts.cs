/*
 * When the blood setting is 0, keeps a random 1–4 pieces and destroys the rest, then flings the
 * kept ones with alternating impulses and 100 torque. Otherwise it hides everything by scaling to
 * zero.
 */
using UnityEngine;

public class scr_BloodParts : MonoBehaviour
{
	void Start()
	{
		if (PlayerPrefs.GetInt("BloodStatus", 0) == 0)
		{
			Rigidbody[] rb = GetComponentsInChildren < Rigidbody > ();
			
			int totalChild = Random.Range(1, 5);
			// The loop assumes the Rigidbody array has one entry per child, in child order. With
			// totalChild 2 it destroys entries from childCount-1 down to index 2, and then rb[0]
			// gets force (1,1) and rb[1] gets (-1.5,1.5).
			for (int i = transform.childCount; i > totalChild; i--)
			{
				Destroy(rb[i - 1].gameObject);
			}
	
			for (int i = 0; i < totalChild; i++)
			{
				if (i % 2 == 0)
				{
					rb[i].rigidbody.AddForce(i + 1, i + 1, 0, ForceMode.Impulse);
					rb[i].rigidbody.AddTorque(0, 0, 100, ForceMode.Impulse);
				}
				else
				{
					rb[i].rigidbody.AddForce(-i - 0.5f, i + 0.5f, 0, ForceMode.Impulse);
					rb[i].rigidbody.AddTorque(0, 0, 100, ForceMode.Impulse);
				}
			}
		}
		else
		{
			transform.localScale = Vector3.zero;
		}
	}
}
