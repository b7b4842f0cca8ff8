/*
 * Counts itself as an obstacle and plays impact sounds by collision force. Zombie hits above 2
 * play sound 0 on a 1.5 s cooldown. It is destroyed off-screen unless tagged "Obj_Chain".
 */
using UnityEngine;
using System.Collections;

public class scr_CommonRolling : MonoBehaviour
{
    private float force;
    private int allowSound = 1;
    void Start()
    {
        scr_MC_Play.TOTALOBSTACLES++;
    }

    void OnCollisionEnter(Collision c)
    {
        force = Mathf.Abs(c.impactForceSum.x + c.impactForceSum.y);
        if (c.transform.tag == "Zombie")
        {
            if ((force > 2) && allowSound == 1)
                StartCoroutine(playZombieSound());
        }
        else if (c.transform.tag != "ZombiePices")
        {
            // Force between 0.4 and 4 plays sound 4 scaled by force, only while unpaused. Above 5,
            // sound 3 plays at full volume even when paused. Force up to 0.4 or from 4 to 5 stays
            // silent.
            if (force > 0.4f && force < 4 && scr_MC_Play.Pause_active == 0)
                scr_MC_Play.playCommonSounds(4, force * 0.1f);
            else if (force > 5)
                scr_MC_Play.playCommonSounds(3, 1f);
        }
    }

    void OnBecameInvisible()
    {
        if (transform.tag != "Obj_Chain")
            Destroy(gameObject);
    }

    IEnumerator playZombieSound()
    {
        allowSound = 0;
        scr_MC_Play.playCommonSounds(0, force * 0.1f);
        yield return new WaitForSeconds(1.5f);
        allowSound = 1;
    }
}
