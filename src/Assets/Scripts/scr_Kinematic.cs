/*
 * Sets up physics once at start from the root's x tilt, then removes itself. A positive x angle
 * freezes the root rigidbody, strips child and own rigidbodies, drops an axe's joint and levels
 * the root's x rotation. An x of zero turns on the root's gravity instead.
 */
using UnityEngine;

public class scr_Kinematic : MonoBehaviour 
{
	void Start () 
	{
		Vector3 angle = transform.root.localEulerAngles;
		// localEulerAngles.x lies in 0–360, so any nonzero tilt counts, small negative ones
		// included.
		if(angle.x > 0)
		{
			try
			{
				if(transform.root.rigidbody)
				{
							transform.root.rigidbody.isKinematic = true;
							transform.root.rigidbody.useGravity = false;
					
					
							if (name.Contains ("p_axe")) {
								Destroy(GetComponentInChildren<FixedJoint>());
							}
					
							foreach(Transform child in transform)
							{
								try
								{
									if(child.rigidbody)
									{
										child.rigidbody.isKinematic = true;
										child.rigidbody.useGravity = false;
										Destroy(child.GetComponent<Rigidbody>());
									}
								}
								catch(UnityException ue)
								{
									Debug.LogError("Error : " + ue.StackTrace);
								}
							}
	
							Destroy (GetComponent<Rigidbody>());
							transform.root.localEulerAngles = new Vector3(0,transform.root.localEulerAngles.y,transform.root.localEulerAngles.z);
					
					
				}
					
			}catch(UnityException ue)
			{
				Debug.LogError("Error : " + ue.StackTrace);
			}
			
		}else
		{
			if(transform.root.rigidbody)
			{
				transform.root.rigidbody.isKinematic = false;
				transform.root.rigidbody.useGravity = true;
			}
			
		}
		
		Destroy(GetComponent<scr_Kinematic>());

	}
}
