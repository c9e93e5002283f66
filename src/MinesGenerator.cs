using System.Collections.Generic;

using UnityEngine;

public class MinesGenerator : MonoBehaviour {

	public GameObject mineGM;
	private List<MineControl> myMines= new List<MineControl>();
	[System.NonSerialized]
	public float counter;

	private void Awake () {
		EventManager.TeleportedEvents+=Teleporting;
	}	

	private void OnDestroy () {
		EventManager.TeleportedEvents-=Teleporting;
	}
	
	///<summary>
	///	Se aplica desde script MinePointTrigger
	///</summary>
	public void HideAllMines () {
		// Hiding all mines also lowers the counter, which offsets the increase from the GetMines
		// call that follows.
		counter-=0.4f;
		for(int i=0; i<myMines.Count;i++){
			myMines[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The counter grows by 0.4 with each call, and its whole part is how many mines are placed.
	/// For example, the third call gives 1.2, which places one mine.
	/// </summary>
	public void GetMines(Transform minePoint,Vector2 randomRange){
		
		//generamos minas visibles o invisibles dependiendo de un contador, controlamos el máximo de minas y su frecuencia
		counter+=0.4f;
		// Above 15 the counter drops back to 5 and climbs again.
		if (counter>15) counter=5;
		int minesOnCounter=Mathf.FloorToInt(counter);

		if (minesOnCounter==0) return;
		//Recorremos todas las minas que ya se han generado para ver cuales estan desactivadas para activarlas en esta posicion
		for (int i=0;i<myMines.Count;i++){
			if (minesOnCounter==0) return;
			if (!myMines[i].gameObject.activeSelf){
				myMines[i].gameObject.SetActive(true);
				myMines[i].transform.position=minePoint.position   + (minePoint.forward* Random.Range(-randomRange.y, randomRange.y ) + minePoint.right* Random.Range(-randomRange.x, randomRange.x));
				myMines[i].transform.rotation=minePoint.rotation;
				// Reused mines get a full 360 degree turn, while new ones only get 0 to 120
				// degrees.
				myMines[i].transform.Rotate(0,Random.Range(0f,360f),0);
				minesOnCounter--;
			}
		}
		//cuando ya todas fueron acitvadas, añadimos minas a la escena mientras el puntoTrigger sea más visible
		while (minesOnCounter>0 && myMines.Count<20){
				GameObject currentMine=Instantiate(mineGM) as GameObject;
				currentMine.transform.parent=transform;
				myMines.Add(currentMine.GetComponent<MineControl>());
				currentMine.transform.position=minePoint.position   + (minePoint.forward* Random.Range(-randomRange.y, randomRange.y ) + minePoint.right* Random.Range(-randomRange.x, randomRange.x));
				currentMine.transform.rotation=minePoint.rotation;
				currentMine.transform.Rotate(0,Random.Range(0f,120f),0);
				minesOnCounter--;
		}
	}
	
	private void Teleporting(){
		for (int i=0;i<myMines.Count;i++){
			myMines[i].gameObject.SetActive(false);
		}
	}
}
