using UnityEngine;

/// <summary>
/// Long-range detection that only applies to level 5 eggs. Chase stops when the wheel leaves the
/// trigger or becomes invisible.
/// </summary>
public class EggRadarTrigger : MonoBehaviour {

	private EggControl eggControl;
	private EggMotion eggMotion;
	private Wheel wheelScript;

	private void Awake ()  {
		// Expects to sit two levels below EggControl and one level below EggMotion.
		eggControl=transform.parent.parent.GetComponent<EggControl>();
		eggMotion=transform.parent.GetComponent<EggMotion>();
		wheelScript=GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>();
	}
	
	private void OnTriggerStay(Collider other){
		//Se utiliza este metodo porque aunque la rueda se detecte antes de que el objeto esté visible, aun asi se necesita un onTrigger para recordar si el objeto sigue en rango
		if (other.CompareTag(TagNames.Player) && !wheelScript.WheelInvisible && eggControl.eggLevel==5 && !eggMotion.PlayerInRange){
			eggMotion.PlayerInRange=true;
			return;
		}
		
		// This check runs for any collider, so an invisible wheel ends the chase even when the
		// stay event comes from another object.
		if (eggMotion.PlayerInRange && wheelScript.WheelInvisible){
			eggMotion.PlayerInRange=false;
		}
	}
	
	//Cuando el egg ya ha detectado la rueda (nivel 5) y esta en rango, si la rueda desaparece por ejemplo por rebuild world
	//se tiene que detectar cuando la rueda no esta en rango o que abandona el trigger
	
	//Detectar cuando el objeto abandona el trigger cuando el egg esta en rango alrededor de la rueda
	private void OnTriggerExit(Collider other){
		if (other.CompareTag(TagNames.Player) && eggControl.eggLevel==5 && eggMotion.PlayerInRange){
			eggMotion.PlayerInRange=false;
			return;
		}
	}
	
}
