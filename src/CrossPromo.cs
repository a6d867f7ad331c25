/*
 * Shows a full-screen promotion for another game. Start hides the panel, lifts its parent canvas
 * above every other canvas and downloads a per-platform XML list of games. ProcessGames picks one
 * game at random, keeps its text, thumbnail URL and link, and starts the thumbnail download into
 * the shared www field. showZalrefenAds reveals the panel only after both downloads have finished,
 * then types the text letter by letter. Closing the panel, or following its link, runs Start again
 * to load the next game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;
public class CrossPromo : MonoBehaviour  {
	private int id;
	private string promoText;
	private string thumbURL;
	private string link;
	/// <summary>
	/// Holds the thumbnail request from setThumb, which showZalrefenAds checks; Start's local
	/// variable of the same name leaves this field alone.
	/// </summary>
	private WWW www;
	private Canvas thisCanv;
	public GameObject btnClose;
	private bool wasPaused =false;
	private bool network =false;

	[Header ("Zalrefen Cross Promo v1.5")]
	public string crossPromoXMLUrlIOS="http://domain.com/CrossPromoiOS.xml";
	public string crossPromoXMLUrlWeb="http://domain.com/CrossPromoWeb.xml";
	public string crossPromoXMLUrlAndroid="http://domian.com/CrossPromoAndroid.xml";

	
	IEnumerator Start() 
	{
		thisCanv = transform.parent.GetComponent<Canvas> ();
			
		if (!btnClose) {
			btnClose = GameObject.Find ("_btn _close");
		}
		
		btnClose.SetActive (false);
		
		
		Canvas[] canvases = FindObjectsOfType <Canvas> ();
		// Own canvas included, so the order always rises at least once: with others at 0 and 5 it
		// ends at 6 or above.
		foreach (Canvas c in canvases) {
			if (thisCanv.sortingOrder <= c.sortingOrder) {
				thisCanv.sortingOrder = c.sortingOrder+1;
			}
		}
		thisCanv.enabled = false;
		GetComponent<CanvasGroup> ().alpha = 0;
		
		WWW www;
		if (Application.platform == RuntimePlatform.Android) {
			www = new WWW (crossPromoXMLUrlAndroid);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			www = new WWW (crossPromoXMLUrlIOS);
		} else {
			www = new WWW (crossPromoXMLUrlWeb);
		}
		yield return www;
		if (www.error == null) {
			Debug.Log ("Loaded following XML " + www.text);			
			XmlDocument xmlDoc = new XmlDocument ();
			// With no resolver set, external references in the document are not fetched.
			xmlDoc.XmlResolver = null;
			
			xmlDoc.LoadXml (www.text);
			ProcessGames (xmlDoc.SelectNodes ("games/game"));
			network = true;
		} else {
			Debug.Log ("ERROR: " + www.error);
		}

	}
		
	
	private void ProcessGames(XmlNodeList nodes) 
	{
		// Flooring a value in 1.0 to 3.99 gives 1, 2 or 3; for example, 2.7 becomes 2.
		double id = Math.Floor(UnityEngine.Random.Range(1.0f,3.99f));
		foreach (XmlNode node in nodes) {
		
			if (id ==  Convert.ToInt16(node.Attributes.GetNamedItem("id").Value)) {
				this.promoText = node.SelectSingleNode("promoText").InnerText;
				this.thumbURL = node.SelectSingleNode("thumbURL").InnerText;
				this.link = node.SelectSingleNode("Link").InnerText;
				
				// If the chosen game matches the product name, Start runs again to pick another,
				// and this game's thumbnail download still starts.
				if (promoText == FindObjectOfType <ZalrefenSdk> ().productName) {
					Debug.Log ("name matched");
					requestZalrefenAds();
				} 
				StartCoroutine("setThumb");
			}
		}
		
	}
	
	IEnumerator setThumb(){
		Debug.Log("setting thumb image");
		this.www = new WWW (thumbURL);
		Debug.Log("loading thumb image "+this.www.progress);
		yield return this.www;
		Debug.Log("Ad loaded successfuly");
	}
	/// <summary>
	/// Call this to request Advertisements.
	/// </summary>
	public void requestZalrefenAds ()
	{
		StartCoroutine (Start());
	}
	
	public void showZalrefenAds ()
	{
		if(network == false) {
			return;
		}
		// The panel waits for the thumbnail as well as the XML.
		if (this.www == null || !this.www.isDone) {	
			Debug.Log("no ads available");
			return;
		} 
		thisCanv.enabled = true;
		// WaitForSeconds stops advancing at time scale 0, so the game is unpaused for the typing,
		// and TypeText pauses it again afterwards.
		if (Time.timeScale == 0) {
			wasPaused = true;
			Time.timeScale = 1;
		}
		Debug.Log("thumb done loading.. setting now");
		GameObject.Find ("PromoImage").GetComponent<RawImage>().texture = this.www.texture;
		// This stops any pending reload or thumbnail coroutine before typing begins.
		StopAllCoroutines ();
		StartCoroutine ("startTyping");

		GetComponent<CanvasGroup> ().alpha = 1;
		btnClose.SetActive (true);
	}
	
	IEnumerator startTyping(){
		yield return new WaitForSeconds (0.5f);
		StartCoroutine (TypeText (GameObject.Find ("PromoText").GetComponent<Text> (), promoText));
		yield return new WaitForSeconds (2f);
		btnClose.SetActive (true);
		
	}
	
	private IEnumerator TypeText(Text txt, string message) {
		
		txt.text = string.Empty;
		foreach (char letter in message.ToCharArray())
		{
			txt.text += letter;
			
			// Each letter waits one frame and then 0.2 seconds.
			yield return 0;
			
			yield return new WaitForSeconds (0.2f);
		}
		
		Debug.Log ("end");
		if (wasPaused) {
			Time.timeScale = 0;
			wasPaused = false;
		}
	}

	public void goPromoGame() {
		Debug.Log ("Going to promoted game.");
		Application.OpenURL (link);
		closePromoGame ();
	}
	
	public void closePromoGame() {
		GetComponent<CanvasGroup> ().alpha = 0;
		thisCanv.enabled = false;
		Debug.Log ("Going to close ads.");
		requestZalrefenAds ();
	}
	
}
