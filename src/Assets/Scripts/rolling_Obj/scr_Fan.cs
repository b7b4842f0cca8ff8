/*
 * Launches zombies that enter this fan's trigger. On entry it plays its sound on a 1 s cooldown,
 * aligns the zombie root's rotation to the fan root and adds an impulse of 9 along the zombie's
 * local up. Every physics step inside adds 0.3 more. The first zombie also adds 25 points and
 * advances the "GP_Fan_75" goal.
 */
using UnityEngine;
using System.Collections;

public class scr_Fan : MonoBehaviour
{
    private int zombiCount;
    private int allowSound = 1;
    // Use this for initialization
    void Start()
    {
        scr_MC_Play.TOTALOBSTACLES++;
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.transform.tag == "Zombie")
        {
            if (allowSound == 1)
                StartCoroutine(playSound());
            // When CC is empty and a "Zombie2" root is turned past 170° in Y, each child's local z
            // is negated before the rotation is overwritten.
            if (ReadFullLevel.CC == string.Empty)
            {
                if (c.transform.root.name == "Zombie2")
                {
                    Vector3 temp1 = c.transform.root.localEulerAngles;
                    if (temp1.y > 170)
                    {
                        foreach (Transform zom1 in c.transform.root)
                        {
                            zom1.localPosition = new Vector3(zom1.localPosition.x, zom1.localPosition.y, -zom1.localPosition.z);
                        }
                    }
                }
            }
            c.transform.root.eulerAngles = transform.root.eulerAngles;
            c.transform.root.rigidbody.AddRelativeForce(9 * Vector3.up, ForceMode.Impulse);
            if (zombiCount == 0)
            {
                zombiCount++;
                scr_MC_Play.newScore += 25;
                scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
                scr_MC_Play.txtMScore.Commit();
                checkingGoals2();
            }
        }
    }

    void OnTriggerStay(Collider c)
    {
        if (c.transform.tag == "Zombie")
        {
            c.transform.root.rigidbody.AddRelativeForce(0.3f * Vector3.up, ForceMode.Impulse);
        }
    }

    IEnumerator playSound()
    {
        allowSound = 0;
        audio.Play();
        yield return new WaitForSeconds(1);
        allowSound = 1;
    }

    void checkingGoals2()
    {
        // Exists stops at the first goal named "GP_Fan_75", so only that one is incremented.
        // goal_Complete is sent only when currentValue equals limit exactly, so later hits do not
        // resend it.
        if (s_mainCamera.mlist_notCompletedGoals.Exists(goal =>
        {
            if (goal.shortName == "GP_Fan_75")
            {
                goal.currentValue++;
                if (goal.currentValue == goal.limit)
                {
                    Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
                }
                return true;
            }
            return false;
        }))
        {
        }
    }
    void OnDestroy()
    {
    }
}
