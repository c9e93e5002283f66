/*
 * Shows a 3-2-1 countdown on a canvas, then tells GameController it is done and destroys itself.
 * StartCountDown begins it, but on the Dashboard level it skips the countdown and reports done at
 * once. Update lowers the timer only while not paused and plays the attached sound whenever the
 * shown digit changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDownController : MonoBehaviour
{
	public GameController gameController;
	
	public Text countDownText;
	
	private bool enableCountDown;
	
	public AudioClip startRace;
	
	private bool gamePaused;
	
	private float timerCountDown = 3f;
	
	public GameObject otherPlayerMessage;
	
	void Awake()
	{
		NotificationCentre.AddObserver(this, "GameContinue");
		NotificationCentre.AddObserver(this, "GamePaused");
		if(GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Dashboard)
		{
			gameObject.GetComponent<Canvas>().enabled = false;
		}
	}
	
	public void ShowWaitingOtherPlayer()
	{
		otherPlayerMessage.SetActive(true);
		
		countDownText.text = string.Empty;
	}
	
	public void StartCountDown () 
	{
		otherPlayerMessage.SetActive(false);
	
		if(GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Dashboard)
		{
			gameController.CowntDownDone();
			Destroy(gameObject);
		}
		else
		{
			enableCountDown = true;
		}
	}
	
	void Update()
	{
		if(gamePaused)
		{
			return;
		}
		
		if(enableCountDown)
		{
			timerCountDown -= Time.deltaTime;
			
			// Ceiling clamped to 0..3: a timer of 2.4 shows "3", 1.0 shows "1", and -0.1 shows
			// "0". The tick plays only when this text differs from what is displayed.
			string formatedCount = Mathf.Clamp(Mathf.CeilToInt(timerCountDown),0,3).ToString();
			
			if(formatedCount != countDownText.text)
			{
				audio.Play();
				countDownText.text = formatedCount;
			}
				
			if(timerCountDown <= 0f)
			{
				countDownText.text = "GO!!!";
				gameController.CowntDownDone();
				enableCountDown = false;
				audio.clip = startRace;
				audio.Play();
				// The delay lets "GO!!!" and the start clip be seen and heard before the panel is
				// destroyed.
				Invoke("DestroyPanel",1.1f);
			}
		}
	}
	
	void DestroyPanel()
	{
		Destroy(gameObject);
	}
	
	public void GamePaused()
	{
		gamePaused = true;
	}
	
	public void GameContinue()
	{
		gamePaused = false;
	}
}
