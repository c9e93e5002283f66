/*
 * Writes frame statistics to the attached GUIText about once per second.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(GUIText))]

public class ShowFPS : MonoBehaviour {

	private float timer = 0.0f;
	private int counter = 0;
	private int counterEOF = 0;
	int counterAverage = 0;
	float timerAverage = 0.0f;
	
	void Start () 
	{
		StartCoroutine(FrameRoutine());
	}
	
	private IEnumerator FrameRoutine()
	{
		while(true)
		{
			counterEOF++;
			yield return new WaitForEndOfFrame();
		}
	}
	
	void Update()
	{
		timer += Time.deltaTime;
		timerAverage += Time.deltaTime;
		counterAverage++;
		
		if(timer>1.0f)
		{
			// counter holds the Update calls in the current one-second window. The two averages
			// divide counts since start by the total elapsed time, and the EOF figure counts
			// end-of-frame coroutine ticks.
			guiText.text = ("FPS: "+counter)+ "\nAverage: "+(counterAverage/timerAverage).ToString("0") + "\nEOF Average: "+(counterEOF/timerAverage).ToString("0");
			counter = 0;
			timer = 0.0f;
		}
		else
		{
			counter++;
		}
	}
}
