/*
 * Types a string into a UI Text one character at a time, with letterPause seconds between letters.
 * A new typeText call clears the text and stops the previous typing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class ZalrefenAutoType : MonoBehaviour {
	private string message;
	public float letterPause = 0.2f;

	public void typeText(Text txt, string messg) {
		message = messg;

		txt.text = string.Empty;
		StopAllCoroutines ();
		StartCoroutine (TypeText (txt));
	}
	private IEnumerator TypeText(Text txt) {
		
		
		foreach (char letter in message.ToCharArray())
		{
			txt.text += letter;
			
			yield return 0;
			
			yield return new WaitForSeconds (letterPause);
		}
	}

}
