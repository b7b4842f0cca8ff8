using UnityEngine;

//Attach this to a textmesh to wrap to multiple lines every so often.
//Add spaces between where you want it to wrap.
public class WrapTextMesh : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		Wrap ();
		
	}
		
	public void Wrap ()
	{
		TextMesh txt = GetComponent<TextMesh> ();
		string sentence = txt.text;
		// Splits only on single spaces, so double spaces produce empty words.
		string[] words = sentence.Split (new char[] { ' ' });

		string newSentence = string.Empty;
		string tempSentence = string.Empty;

		if (!sentence.Contains ("\n")) { // make sure we haven't broken this line or it'll be wrapped added again
			for (int wordIndex = 0; wordIndex < words.Length; wordIndex++) {
				tempSentence += words [wordIndex];
				txt.text = tempSentence;

				Quaternion tmp_rotation = txt.transform.rotation;
				// Measured unrotated, because the world bounds of a rotated mesh would be wider.
				// The rotation is restored right after.
				txt.transform.rotation = Quaternion.identity;

				float len = txt.GetComponent<Renderer> ().bounds.size.x;
				txt.transform.rotation = tmp_rotation;

				// desiredWidthOfMesh is in world units, since it is compared against
				// Renderer.bounds.
				if (len > desiredWidthOfMesh) {
					tempSentence = words [wordIndex] + " ";
					newSentence += "\n" + words [wordIndex] + " ";
				} else {
					newSentence += words [wordIndex] + " ";
				}
				
			}

			// remove the enter from the first sentence
			words = newSentence.Split (new char[] { '\n' });
			// If the first word alone overflowed, the text starts with "\n". Trim removes that
			// break and the trailing space; otherwise the trailing space stays.
			if (words [0] == "")
				newSentence = newSentence.Trim ();

			txt.text = newSentence;

		}
	}

	public float desiredWidthOfMesh = 20;

}
