/*
 * Spawn point that, each time it is enabled, can hide all mines first. It then asks MinesGenerator
 * for mines around one random position taken from its direct children and its own transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class MinePointTrigger : MonoBehaviour {
	
	private MinesGenerator mineGenerator;
	public bool hideAllMines;
	public Vector2 randomRange=Vector2.zero;
	private List<Transform> multiPositions=new List<Transform>();
	
	private void Awake (){
		mineGenerator=GameObject.FindWithTag(TagNames.PrefabsGenerators).GetComponent<MinesGenerator>();
		
		foreach (Transform item in transform){
			multiPositions.Add(item);
		}
		//Tambien añadimos la posicion del trigger como mina
		multiPositions.Add(transform);		
	}	
	
	private void OnEnable (){
		if (hideAllMines){
			mineGenerator.HideAllMines();
		}		
		mineGenerator.GetMines(multiPositions[Random.Range(0,multiPositions.Count)],randomRange);		
	}
	
}
