/*
 * Does the same one-time physics setup, but it reads the parent's x tilt and acts on this object's
 * own rigidbody and rotation. A tilted parent freezes and then removes the own and child
 * rigidbodies and zeroes this object's x angle. Otherwise gravity is switched on for its
 * rigidbody.
 */
using UnityEngine;

public class scr_KinematicSpike : MonoBehaviour
{
    void Start()
    {
        // The parent's angle decides the branch, but only this object's own local rotation is
        // changed.
        Vector3 angle = transform.parent.localEulerAngles;
        if (angle.x > 0)
        {
            try
            {
                if (transform.rigidbody)
                {
                    // The frozen rigidbody is removed a few lines down, and the children lose
                    // theirs the same way.
                    transform.rigidbody.isKinematic = true;
                    transform.rigidbody.useGravity = false;


                    if (name.Contains("p_axe"))
                    {
                        Destroy(GetComponentInChildren<FixedJoint>());
                    }

                    foreach (Transform child in transform)
                    {
                        try
                        {
                            if (child.rigidbody)
                            {
                                child.rigidbody.isKinematic = true;
                                child.rigidbody.useGravity = false;
                                Destroy(child.GetComponent<Rigidbody>());
                            }
                        }
                        catch (UnityException ue)
                        {
                            Debug.LogError("Error : " + ue.StackTrace);
                        }
                    }
                    Destroy(GetComponent<Rigidbody>());
                    transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, transform.localEulerAngles.z);
                }
            }
            catch (UnityException ue)
            {
                Debug.LogError("Error : " + ue.StackTrace);
            }

        }
        else
        {
            if (transform.rigidbody)
            {
                transform.rigidbody.isKinematic = false;
                transform.rigidbody.useGravity = true;
            }

        }

        // Removes itself so the setup runs only once.
        Destroy(GetComponent<scr_KinematicSpike>());
    }
}
