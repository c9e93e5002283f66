/*
 * Spawn point that places pooled eggs through EggGenerator each time it is enabled. It uses its
 * own position and those of its direct children, and can hide all eggs first.
 */
using System.Collections.Generic;

using UnityEngine;

public class EggPointTrigger : MonoBehaviour {
	
	private EggGenerator eggGenerator;
	[Tooltip("If selected it will loaded only one Egg in a random position with the children ones")]
	public bool onlyOneEgg;
	[Tooltip("Hide all the eggs before generate these")]
	public bool hideAllEggs;
	public Vector2 randomRange=Vector2.zero;
	private List<Transform> multiPositions=new List<Transform>();

	
	private void Awake ()  {
		eggGenerator=GameObject.FindWithTag(TagNames.EggsGenerator).GetComponent<EggGenerator>();
		foreach (Transform item in transform){
			multiPositions.Add(item);
		}
		//Tambien añadimos la posicion del trigger como Egg
		multiPositions.Add(transform);
	}	
	
	/// <summary>
	/// With onlyOneEgg, one position is picked at random; otherwise every position asks for an egg.
	/// A position gets no egg once the pool has no inactive egg left.
	/// </summary>
	private void OnEnable (){
		if (hideAllEggs){
			eggGenerator.HideAllEggs();
		}
		if(onlyOneEgg){
			eggGenerator.SetEggPosition(multiPositions[Random.Range(0,multiPositions.Count)],randomRange);
		}else{
			//Recorremos todos los puntos agregados
			for (int i=0;i<multiPositions.Count;i++){
				eggGenerator.SetEggPosition(multiPositions[i],randomRange);
			}
		}
	}
	
}
