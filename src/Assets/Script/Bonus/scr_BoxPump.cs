using UnityEngine;
using System.Collections;

public class scr_BoxPump : MonoBehaviour 
{

	tk2dAnimatedSprite animatedSprite;
	
	public static int fallBoxesflag = 1;
	
	GameObject go_Box;

	void Start () 
	{
		transform.position = new Vector3(transform.position.x,transform.position.y,-2.4f);
		
		animatedSprite = ((GameObject)transform.gameObject).GetComponent<tk2dAnimatedSprite>();
		StartCoroutine(fallBoxes());
	}
	
	IEnumerator fallBoxes()
	{
		// One pooled box is reused every cycle rather than spawning a new one. A cycle is 0.3 s
		// hidden plus 1.0 s falling.
		go_Box = PoolManager.Spawn("p_PumpBox1");
		go_Box.name = "p_PumpBox";
		go_Box.renderer.enabled = false;
		go_Box.AddComponent<scr_PumpBox>();
		yield return new WaitForSeconds(1.0f);
		while (true)
		{
			
			// The box is made kinematic, hidden and without a collider so moving it back cannot
			// hit anything.
			go_Box.renderer.enabled = false;
			go_Box.rigidbody.isKinematic = true;
			go_Box.rigidbody.useGravity = false;
			go_Box.collider.enabled = false;
			// The int range is exclusive, so the box is box-1, box-2 or box-3.
			go_Box.GetComponent<tk2dSprite>().spriteId = go_Box.GetComponent<tk2dSprite>().GetSpriteIdByName("box-"+Random.Range(1,4));
			animatedSprite.Play(0);
			
			
			yield return new WaitForSeconds(0.3f);
			
			
			// The rotation left over from the last fall is cleared.
			go_Box.transform.eulerAngles = Vector3.zero;
			go_Box.transform.position = new Vector3(transform.position.x,transform.position.y,-2);
			
			
			go_Box.rigidbody.isKinematic = false;
			go_Box.rigidbody.useGravity = true;
			go_Box.renderer.enabled = true;
			go_Box.collider.enabled = true;
			
			go_Box.rigidbody.AddForce(0,-70,0,ForceMode.Impulse);
			
			yield return new WaitForSeconds(1.0f);
		}
	}
	void OnDestroy()
	{
		animatedSprite = null;
		
		// The box is not a child of this object, so it must be destroyed explicitly.
		Destroy(go_Box);
		go_Box = null;
	}
}
