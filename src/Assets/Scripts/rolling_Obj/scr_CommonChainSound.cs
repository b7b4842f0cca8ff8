/*
 * Plays common sound 0 when a "Zombie"-tagged collider enters this trigger. allowSound acts as a
 * cooldown, so the sound plays at most once per 1.5 s.
 */
using UnityEngine;
using System.Collections;

public class scr_CommonChainSound : MonoBehaviour
{
    private float force;
    private int allowSound = 1;
    // Use this for initialization
    void Start()
    {
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.transform.tag == "Zombie")
        {
            if (allowSound == 1)
                StartCoroutine(playZombieSound());
        }
    }

    IEnumerator playZombieSound()
    {
        allowSound = 0;
        scr_MC_Play.playCommonSounds(0, 1f);
        yield return new WaitForSeconds(1.5f);
        allowSound = 1;
    }
}
