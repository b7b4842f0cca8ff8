/*
 * Flips its local z when the root's y rotation lies within 170–190 degrees; the clamp equality
 * tests that range.
 */
using UnityEngine;

public class scr_KillingWeapons : MonoBehaviour 
{
	void Start()
	{
        if (transform.parent.root.localEulerAngles.y == Mathf.Clamp(transform.parent.root.localEulerAngles.y, 170.0f, 190.0f))
        {
            transform.localPosition = new Vector3(
                transform.localPosition.x,
                transform.localPosition.y,
                -transform.localPosition.z
                );
        }
	}
}
