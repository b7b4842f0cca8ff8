/*
 * Adds itself to the obstacle count and reacts to collisions. The first zombie hit adds 25 points,
 * and zombie hits above force 2 play sound 0 on a 1.5 s cooldown. Other hits above force 3 play
 * soundID while unpaused. The object is destroyed off-screen unless tagged "Obj_Chain".
 */
using UnityEngine;
using System.Collections;

public class scr_CommonPoints : MonoBehaviour
{
    private int zombiCount;
    public int soundID;
    private float force;
    private int allowSound = 1;
    // Use this for initialization
    void Start()
    {
        scr_MC_Play.TOTALOBSTACLES++;
    }

    void OnCollisionEnter(Collision c)
    {
        // Force is |x + y|, so opposing components cancel: (3, -2) gives 1.
        force = Mathf.Abs(c.impactForceSum.x + c.impactForceSum.y);
        if (c.transform.tag == "Zombie")
        {
            if (zombiCount == 0)
            {
                zombiCount++;
                scr_MC_Play.newScore += 25;
                // "#,###0" shows 12500 as "12,500" and 0 as "0".
                scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
                scr_MC_Play.txtMScore.Commit();
            }
            if ((force > 2) && allowSound == 1)
                StartCoroutine(playZombieSound());
        }
        else if (transform.tag != "PlatForm" && c.transform.tag != "ZombiePices" && c.transform.name != "p_PumpBox" && soundID != 21)
        {
            if (force > 3 && scr_MC_Play.Pause_active == 0)
                scr_MC_Play.playCommonSounds(soundID, force * 0.1f);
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
