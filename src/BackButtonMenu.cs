/*
 * Sends a back-button click to the game controller when one is set, otherwise to the menu
 * controller.
 */
using UnityEngine;


public class BackButtonMenu : ButtonClicksManager{
	
	public override void TouchAwake (){
		blinkingButton=false;
	}
	
	public override void TouchPhaseClick(){
		if(gameController){
			gameController.BackButton();
		}else if (menuController){
			menuController.BackButton();
		}
	}
	
}
