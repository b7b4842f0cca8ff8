using UnityEngine;

/// <summary>
/// attatch script to the container sc roll list items so objects i.e text and icons only appear when the goal container is visible
/// </summary>
public class s_goalContainers : MonoBehaviour 
{

	public s_goalContainers()
	{
	}
	
	//objects remain active when scroll list item is visible
	void OnBecameVisible()
	{
		// Only direct children are toggled; this object stays active, so its renderer keeps
		// sending these callbacks.
		foreach(Transform child in transform) child.gameObject.SetActive(true);	
	}
	
	//objects become deactive when scroll list item is nolonger visible
	void OnBecameInvisible()
	{
		foreach(Transform child in transform) child.gameObject.SetActive(false);	
	}
		
}
