/*
 * Picks this object's tk2dSprite by name, using a country-specific variant such as globalimageName
 * "_" CountryCode when SocialHandler reports a localized country code, and the plain name
 * otherwise.
 */
using UnityEngine;

public class imagelocalization : MonoBehaviour {

	
	
	public string globalimageName;
	
	public bool isImageScale;

	// Use this for initialization
	void Start () 
    {
		if(SocialHandler.isLocalized && SocialHandler.CountryCode != string.Empty)
		{
			transform.GetComponent<tk2dSprite>().spriteId = transform.GetComponent<tk2dSprite>().GetSpriteIdByName(globalimageName+"_"+SocialHandler.CountryCode);

			// The 1.3 scale is applied only to localized sprites.
			if(isImageScale)
			{
				transform.GetComponent<tk2dSprite>().scale = new Vector3(1.3f,1.3f,1.3f);
			}
		}
		else
		{
			transform.GetComponent<tk2dSprite>().spriteId = transform.GetComponent<tk2dSprite>().GetSpriteIdByName(globalimageName);
		}
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
