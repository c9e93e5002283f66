/*
 * Persistent loading screen that fades in over the current scene, loads the next scene or quits,
 * and fades out when the new scene calls FadeOut. QuitApplication, StartGame and GoMenu call SetUp
 * and start FadingIn, and Update then blends alpha, soundtrack volume and street position.
 * WheelReadyToGoOut and FadeOut may come in either order, each storing a flag when the other has
 * not arrived yet, and the fade-out moves only after WheelGotOut. At the end it clears
 * GlobalVariables.loading, notifies the GameController if one is set, and destroys itself.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour 
{
	[System.NonSerialized]
	public GameController gameController;
	
	public GameObject backGroundGM;
	
	public SpriteRenderer ImageSprite;
	
	private AudioSource soundTrack;
	
	private SplashScreenStates splashScreenState;
	
	public Animator wheelAnim;
	
	public Transform streetTrans;
	
	private bool _quitApplication;
	private bool _startGame;
	private float soundtrackVolume;
	private bool loadNewScene;
	
	private bool wheelReadyToGoOut;
	private bool readyToFadeOut;
	private bool wheelGotOut;
	
	private float timerFading;
	private float fadingAlpha;

	public void WheelReadyToGoOut()
	{
		backGroundGM.gameObject.SetActive(true);
		
		// If FadeOut already asked for it, start fading out now; otherwise remember that the wheel
		// is ready.
		if(readyToFadeOut)
		{
			splashScreenState = SplashScreenStates.FadingOut;
			readyToFadeOut = false;
			wheelAnim.SetBool("LevelLoaded",true);
		}
		else
		{
			wheelReadyToGoOut = true;
		}

	}
	
	public void WheelGotOut()
	{	
		wheelGotOut = true;
	}

	void Awake () 
	{
		// Survives the scene load it triggers, so it can fade out in the new scene.
		DontDestroyOnLoad(gameObject);
		
		GlobalVariables.loading = true;
	}
	
	private enum SplashScreenStates
	{
		Hidden,
		FadingIn,
		FadingOut,
		Showed
	}
	
	void Update () 
	{
		switch(splashScreenState)
		{
		case SplashScreenStates.FadingIn:
			
			// timerFading also serves as the Lerp factor, so the approach speeds up. Growing by
			// deltaTime/2 from 0, it reaches 1 within two seconds, and alpha is then exactly 1.
			timerFading += Time.deltaTime*0.5f;
			
			fadingAlpha = Mathf.Lerp(fadingAlpha,1f,timerFading);
			
			ImageSprite.color = new Color(ImageSprite.color.r,ImageSprite.color.g,ImageSprite.color.b,fadingAlpha);
			
			// The soundtrack fades down as the image fades in: volume = (1 - alpha) * max.
			soundTrack.volume = (1f-fadingAlpha)*soundtrackVolume;
			
			streetTrans.localPosition = new Vector3(Mathf.Lerp(-132f,-40.9f,fadingAlpha),0f,40f);
			
			if(fadingAlpha > 0.98f)
			{
				backGroundGM.gameObject.SetActive(true);
			}
			
			// Loads or quits only once the screen is nearly opaque and the wheel has signalled;
			// until then this is re-checked every frame.
			if(fadingAlpha > 0.98f && wheelReadyToGoOut)
			{
				soundTrack.volume = 0f;
				fadingAlpha = 1f;
				ImageSprite.color = new Color(ImageSprite.color.r,ImageSprite.color.g,ImageSprite.color.b,1f);
				streetTrans.localPosition = new Vector3(-40.9f,0f,40f);
				
				EventManager.CleanEvents();
	
				if(_quitApplication)
				{
					// When quitting, the wheel leaves first, and Application.Quit runs on a later
					// frame once WheelGotOut is set.
					wheelAnim.SetBool("LevelLoaded",true);
					
					if(wheelGotOut)
					{
						Application.Quit();
					}
				}
				else if(_startGame)
				{
					_startGame = false;
					splashScreenState = SplashScreenStates.Showed;
					NotificationCentre.CleanObservers();
					Application.LoadLevel("Game");
				}
				else
				{
					splashScreenState = SplashScreenStates.Showed;
					NotificationCentre.CleanObservers();
					Application.LoadLevel("Menu");
				}
			}
			
			else if(fadingAlpha > 0.5f && wheelAnim.speed == 0)
			{
				// Starts the wheel animator, which SplashScreenAnim stopped on Awake, once the
				// screen is over half faded in.
				wheelAnim.speed = 1f;
			}
			
			break;
			
		case SplashScreenStates.FadingOut:
		
			if (wheelGotOut)
			{
				if(!soundTrack.isPlaying && soundtrackVolume > 0f)
				{
					soundTrack.Play();
				}
				
				timerFading += Time.deltaTime*0.5f;
			
				fadingAlpha = Mathf.Lerp(fadingAlpha,0f,timerFading);
				
				backGroundGM.gameObject.SetActive(false);
				
				ImageSprite.color = new Color(ImageSprite.color.r,ImageSprite.color.g,ImageSprite.color.b,fadingAlpha);
				
				// Volume rises as alpha falls and is set back to soundtrackVolume at the end.
				soundTrack.volume = (1-fadingAlpha)*soundtrackVolume;
				
				streetTrans.localPosition = new Vector3(Mathf.Lerp(52f,-40.9f,fadingAlpha),0f,40f);
				
				if(fadingAlpha < 0.04f)
				{
					soundTrack.volume = soundtrackVolume;
					splashScreenState = SplashScreenStates.Hidden;
					fadingAlpha = 0f;
					streetTrans.localPosition = new Vector3(52f,0f,40f);
					GlobalVariables.loading = false;
					
					if(gameController)
					{
						gameController.SplashScreenDone();
					}
					
					Destroy(gameObject);
				}
			}
		
			break;
		}
	}

	public void SetUp(AudioSource audioSource = null, float maxVolume = 0f, bool showSplashScreen = false)
	{
		timerFading = 0f;
		
		// Shows the screen at once at full opacity, but not during a load started by this object.
		if(showSplashScreen && !loadNewScene)
		{
			wheelAnim.SetTrigger("GoIdle");
			wheelAnim.speed = 1f;
			fadingAlpha = 1f;
			backGroundGM.gameObject.SetActive(true);
			ImageSprite.color = new Color(ImageSprite.color.r,ImageSprite.color.g,ImageSprite.color.b,1f);
			streetTrans.localPosition = new Vector3(-40.9f,0f,40f);
		}
		
		// Without an explicit source, it uses the AudioSource on the object tagged GameController,
		// with its current volume as the maximum.
		if(audioSource != null)
		{
			soundTrack = audioSource;
			soundtrackVolume = maxVolume;
		}
		else
		{
			soundTrack = GameObject.FindWithTag(TagNames.GameController).GetComponent<AudioSource>();
			soundtrackVolume = soundTrack.volume;
		} 
	}
	
	public void QuitApplication()
	{
		SetUp();
		
		_quitApplication = true;
		
		splashScreenState = SplashScreenStates.FadingIn;
	}
	
	public void StartGame()
	{
		SetUp();
		
		loadNewScene = true;
		
		_startGame = true;
		
		splashScreenState = SplashScreenStates.FadingIn;
	}
	
	public void GoMenu()
	{
		SetUp();
		
		loadNewScene = true;
		
		splashScreenState = SplashScreenStates.FadingIn;
	}
	
	public void FadeOut()
	{
		// LateFadeOut runs half a second later.
		Invoke("LateFadeOut",0.5f);
	}
	
	private void LateFadeOut()
	{
		if(wheelReadyToGoOut)
		{
			splashScreenState = SplashScreenStates.FadingOut;
			wheelReadyToGoOut = false;
			wheelAnim.SetBool("LevelLoaded",true);
		}
		else
		{
			readyToFadeOut = true;
		}
	}
		
}
