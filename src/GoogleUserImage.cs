/*
 * Shows the signed-in user's picture: while loadNewIcon is set, enabling starts LoadingIcon, which
 * spins a loading image and polls MyGooglePlay.UserIcon every 0.1 s until it exists. GoogleLogout
 * sets the flag again so the next enable reloads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GoogleUserImage : MonoBehaviour {

	public GoogleControl googleControl;
	
	public RectTransform loadingImage;
	public Sprite emptyImage;

	Image myIcon;

	[System.NonSerialized]
	public bool loadNewIcon = true;

	void Awake () {

		myIcon = gameObject.GetComponent<Image>();
		
	}

	void Update () {

		if(loadNewIcon){
			loadingImage.Rotate(0,0,Time.deltaTime * -300);
		}

	}

	void OnEnable(){

		if(loadNewIcon){
			// Started by name so OnDisable can stop it by name.
			StartCoroutine("LoadingIcon");
		}

	}

	void OnDisable(){
	
		if(loadNewIcon){
			StopCoroutine("LoadingIcon");
		}

	}

	IEnumerator LoadingIcon(){
		
		loadingImage.gameObject.SetActive(true);
		myIcon.sprite = emptyImage;

		yield return new WaitForSeconds(0.5f);

		while(googleControl.myGooglePlay.UserIcon == null){
			yield return new WaitForSeconds(0.1f);
		}
	
		loadNewIcon = false;

		loadingImage.gameObject.SetActive(false);
		// Icons 10 pixels wide or less leave the empty sprite in place.
		if(googleControl.myGooglePlay.UserIcon.width > 10){
			myIcon.sprite = Sprite.Create(googleControl.myGooglePlay.UserIcon, new Rect(0,0,googleControl.myGooglePlay.UserIcon.width, googleControl.myGooglePlay.UserIcon.height), new Vector2(0.5f, 0.5f));	
		}

	}

}
