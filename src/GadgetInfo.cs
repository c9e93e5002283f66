/*
 * Shows a gadget's details when its button is pressed: Start looks up the Gadget for gadgetType,
 * and each click rewrites descriptionText with name, slot count, description and a usage line.
 */
using UnityEngine;
using UnityEngine.UI;

public class GadgetInfo : ButtonClicksManager {

	public Text descriptionText;
	public Gadgets.GadgetTypes gadgetType;

	Gadget myGadgetInfo;

	Gadgets gadgets;

	void Start () {

		Gadgets gadgets = GameObject.FindWithTag(TagNames.Gadgets).GetComponent<Gadgets>();

		myGadgetInfo = gadgets.GetGadget(gadgetType);

	}

	public override void TouchPhaseClick(){
		
		descriptionText.text = "<b>" + myGadgetInfo.Name + "\nSlots required</b>: " + myGadgetInfo.Slots + "\n" + myGadgetInfo.Description;

		// An activation type not handled here adds no usage line.
		switch (myGadgetInfo.ActivationType) {

			case Gadget.ActivationTypes.Automatic:
			
				descriptionText.text += "\n<b>Use</b>: Automatic.";
			
				break;

			case Gadget.ActivationTypes.Manual:
			
				descriptionText.text += "\n<b>Use</b>: Press the Gadget Button.";
			
				break;

				case Gadget.ActivationTypes.Fire:
			
				descriptionText.text += "\n<b>Use</b>: Press the Fire Button.";
			
				break;


		}



		GlobalVariables.loading = false;

	}

}
