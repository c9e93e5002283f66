/*
 * Base class for the game's UI buttons: each Button click passes a shared lock and an optional
 * blink before it reaches the subclass's TouchPhaseClick override. The lock is the static
 * GlobalVariables.loading, and a click sets it, so each override must clear it again or every
 * button stays dead. Subclasses may run setup in TouchAwake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class ButtonClicksManager : MonoBehaviour {
	
	[System.NonSerialized]
	public GameController gameController;
	[System.NonSerialized]
	public MenuController menuController;

	AudioSource clickSound;
	Image blinkingImage;

	[System.NonSerialized]
	public bool clickEnabled = true;

	public bool blinkingButton = true;

	/// <summary>
	/// Needs objects tagged SoundClick and GameController in the scene; TouchAwake runs last so
	/// overrides can use the fields set here.
	/// </summary>
	void Awake(){

		clickSound = GameObject.FindWithTag(TagNames.SoundClick).GetComponent<AudioSource>();
		gameController = GameObject.FindWithTag(TagNames.GameController).GetComponent<GameController>();
		menuController = GameObject.FindWithTag(TagNames.GameController).GetComponent<MenuController>();

		blinkingImage = gameObject.GetComponent<Image>();

		gameObject.GetComponent<Button>().onClick.AddListener(() => {                                      
			OnClickButton();
		});

		TouchAwake ();
	
	}

	void OnClickButton(){

		if(!GlobalVariables.loading && clickEnabled){
			
			GlobalVariables.loading = true;
			
			// The blink path plays the sound itself and calls TouchPhaseClick 0.35 s later (0.2 +
			// 0.05 + 0.1), with the image hidden for the middle 0.05 s.
			if(blinkingButton){
				StartCoroutine(BlinkingButton());
			}else{

				if(clickSound.volume > 0) clickSound.Play();

				TouchPhaseClick();
			}
		}

	}

	IEnumerator BlinkingButton(){

		if(clickSound.volume > 0) clickSound.Play();

		yield return new WaitForSeconds(0.2f);

		blinkingImage.color = new Color(blinkingImage.color.r, blinkingImage.color.g, blinkingImage.color.b, 0);
		
		yield return new WaitForSeconds(0.05f);
		
		blinkingImage.color = new Color(blinkingImage.color.r, blinkingImage.color.g, blinkingImage.color.b, 1);
		
		yield return new WaitForSeconds(0.1f);

		TouchPhaseClick();

	}

	public virtual void TouchPhaseClick(){

	}

	public virtual void TouchAwake(){

	}


}
