/*
 * Stops its Animator on startup and passes the WheelGotIn and WheelGotOut animation events on to
 * SplashScreen.
 */
using UnityEngine;

public class SplashScreenAnim : MonoBehaviour 
{	
	public SplashScreen splashScreen;

	void Awake () 
	{
		GetComponent<Animator>().speed = 0;
	}
	
	void WheelGotIn()
	{
		splashScreen.WheelReadyToGoOut();
	}
	
	void WheelGotOut()
	{
		splashScreen.WheelGotOut();
	}
}
