/*
 * Runs a zombie's removal. The destroyBall coroutine waits, clears the children, plays a virus
 * effect and sound, then destroys the zombie and may advance a goal. The visibility and destroy
 * callbacks write zombieActive, and the coroutines re-check it after each wait, so a destroyed or
 * reappearing zombie stops them.
 */
using UnityEngine;
using System.Collections;

public class scr_Zombi : MonoBehaviour {
	
	private GameObject goBlastAnim;
	public Vector3 SleepVelocity = new Vector3(0f, 0f, 0f);
	/// <summary>
	/// 0 means off screen, 1 visible or exploding, and 3 destroyed; any value but 3 lets
	/// destroyBall go on.
	/// </summary>
	private int zombieActive = 0;
	public AudioClip a_ZombieGone;

    private void Start()
    {
        gameObject.AddComponent<GamePlayObject>();

    }

	private void stopZombieCoroutine(){
		StopCoroutine("destroyBall");
	}

	private void startZombieCoroutine(){
		StartCoroutine("destroyBall", 0);
	}

	public IEnumerator destroyBall(int quickDestroy)
	{
		// 0 selects the 5-second wait; any other value selects 2 seconds.
		if(quickDestroy == 0)
			yield return new WaitForSeconds(5f);
		else
			yield return new WaitForSeconds(2f);

		if(zombieActive != 3){
			foreach(Transform t in transform)
				Destroy(t.gameObject);

			zombieActive = 1;
			goBlastAnim = (GameObject)PoolManager.Spawn("CFXM_Virus");
			goBlastAnim.transform.parent = transform;
			goBlastAnim.transform.position = transform.position;
			if(s_SettingScreen.sound_status==1) audio.PlayOneShot(a_ZombieGone);
			yield return new WaitForSeconds(1f);

			if(zombieActive != 3){
				
				Destroy(gameObject);
				if(tag == "Zombie")
				{	
					// Exists stops at the first match, so only one GP_SaveZ_Weapons_75 goal is
					// incremented, and it is reported once its count reaches the limit.
					if(s_mainCamera.mlist_notCompletedGoals.Exists(
						delegate (goals goal){
							if(goal.shortName == "GP_SaveZ_Weapons_75") {
								goal.currentValue++;	
								if(goal.currentValue >= goal.limit){
									Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
								}
								return true;
							}
							return false;
						}
					)){
					}
				}
			}
		}
	}
	
    void OnBecameVisible()
    {
		zombieActive = 1;
    }
    
    void OnDestroy()
    {
		zombieActive = 3;
    }

    //destroy zombi if he becomes invisible
    IEnumerator OnBecameInvisible()
    {
		zombieActive = 0;
        yield return new WaitForSeconds(1.5f);

        // This is still 0 only if OnBecameVisible did not fire during the wait.
        if (zombieActive == 0)
        {
			Destroy(gameObject);
        }
    }

}
