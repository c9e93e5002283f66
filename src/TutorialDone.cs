/*
 * When the player enters this trigger, flags the tutorial as completed for this round on the
 * GameController; nothing here clears the flag.
 */
using UnityEngine;

public class TutorialDone : MonoBehaviour
{
		private GameController gameController;

		void Awake ()
		{
				gameController = GameObject.FindWithTag (TagNames.GameController).GetComponent <GameController> ();
		}

		void OnTriggerEnter (Collider other)
		{
				if (other.CompareTag (TagNames.Player)) {
						gameController.tutorialCompletedThisRound = true;
				}
		}
}
