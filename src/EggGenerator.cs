using UnityEngine;

/// <summary>
/// Keeps a fixed pool of eggs. An inactive egg counts as free to reuse.
/// </summary>
public class EggGenerator : MonoBehaviour {
	
	public EggControl [] eggsAvailable;
	
	private void Start () {
		EventManager.TeleportedEvents+=Teleporting;	
	}
	
	//Se aplica des del script EggPointTrigger
	public void HideAllEggs () {
		foreach (EggControl item in eggsAvailable){
			item.gameObject.SetActive(false);
		}
	}
	
	//Se aplica des del script EggPointTrigger
	public void SetEggPosition(Transform eggPosition, Vector2 randomDistance){

		foreach (EggControl item in eggsAvailable){
			//Buscando un huevo no activado para utilizarlo en esta posicion
			if (!item.gameObject.activeSelf){
				item.gameObject.SetActive(true);
				item.SetEgg(eggPosition,randomDistance.x,randomDistance.y);
				break;
			}
			
		}
	}
	
	private void Teleporting(){
		foreach (EggControl item in eggsAvailable){
			item.gameObject.SetActive(false);
		}
	}

}
