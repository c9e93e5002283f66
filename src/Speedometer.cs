using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the current speed and the run distance, and raises a one-off notification when this run
/// beats a stored record.
/// </summary>
public class Speedometer : MonoBehaviour
{
		public Text speedText;
		public Text distanceText; // Numeros antes de la , (en Km)
		public Text distanceDecimalText; // Numeros despues de la , (en Km) por ejemplo, si distanceText es "13" y distanceDecimalText es "67", la distancia total es de 13.67 Km.
		public Text speedBG, distanceBG, distanceDecimalBG, distanceDot, kphText;
		private float currentSpeed, totalDistance, playedTime, mySecondsOver100, recordSecondsOver100, recordMaxSpeed, myMaxSpeed, recordMaxDistance;
		private bool showRecordSpeed, showRecordDistance, showRecordSecondsOver100;
		private NotificationsControl notifications;

		public float CurrentSpeed {
				get {
						return currentSpeed;
				}
		}

		public float GetSecondsOver100 {
				get {
						return mySecondsOver100;
				}
		}

		public float GetMaxSpeed {
				get {
						return myMaxSpeed;
				}
		}

		public float GetDistance { // Metros reales
				get {
						return totalDistance;
				}
		}

		public float GetPlayedTime { // Tiempo en segundos
				get {
						return playedTime;
				}
		}

		void Awake ()
		{
				NotificationCentre.AddObserver (this, "GameContinue");
				NotificationCentre.AddObserver (this, "GamePaused");
				recordMaxSpeed = PreviewLabs.PlayerPrefs.GetFloat ("MaxSpeed", 0.0f);
				recordMaxDistance = PreviewLabs.PlayerPrefs.GetFloat ("MaxDistance", 0.0f);
				recordSecondsOver100 = PreviewLabs.PlayerPrefs.GetFloat ("SecondsOver100Kmh", 0.0f);
				// Record flags are armed only in regular levels and only when a record already
				// exists, so a first run or the menu never announces a record.
				if (GlobalVariables.levelLoaded != GlobalVariables.LevelsList.Menu && GlobalVariables.levelLoaded != GlobalVariables.LevelsList.Multiplayer) {
						// si no es el nivel del Menu, desbanderar el chequeo de record pasado
						if (recordMaxSpeed > 0.0f) {
								showRecordSpeed = true;
						}
						if (recordMaxDistance > 0.0f) {
								showRecordDistance = true;
						}
						if (recordSecondsOver100 > 0.0f) {
								showRecordSecondsOver100 = true;
						}
				}
				notifications = GameObject.FindWithTag (TagNames.Notifications).GetComponent <NotificationsControl> ();
				// The speed label refreshes on a timer, not every frame; pausing cancels it and
				// continuing restarts it.
				InvokeRepeating ("UpdateSpeed", 0.1f, 0.08f);
		}

		public void SetNightMode (bool nightMode)
		{
				Color myColor;
				if (nightMode) {
						myColor = (new Color (1, 1, 1, 1));
						speedText.color = distanceText.color = distanceDecimalText.color = distanceDot.color = kphText.color = myColor;
						myColor = (new Color (1, 1, 1, 0.05f));
						distanceDecimalBG.color = distanceBG.color = speedBG.color = myColor;
				} else {
						myColor = (new Color (0, 0, 0, 1));
						speedText.color = distanceText.color = distanceDecimalText.color = distanceDot.color = kphText.color = myColor;
						myColor = (new Color (0, 0, 0, 0.1f));
						distanceDecimalBG.color = distanceBG.color = speedBG.color = myColor;
				}
		}

		public void SetTimeOver100KmH (float timeOver100)
		{
				this.mySecondsOver100 = timeOver100;
				// Check for record
				if (showRecordSecondsOver100 && mySecondsOver100 > recordSecondsOver100) {
						showRecordSecondsOver100 = false;
						notifications.ShowNotification ("New Record: Time Over 100 Km/h!", false, false);
				}
		}

		private void UpdateSpeed ()
		{
				speedText.text = Mathf.FloorToInt (currentSpeed).ToString ();
		}

		/// <summary>
		/// Tracks the run's max speed, and raises the record notice once while it is pending.
		/// </summary>
		private void SetCurrentSpeed (float curSpeed, float deltaTime)
		{
				if (curSpeed > myMaxSpeed) {
						myMaxSpeed = curSpeed;
				}
				if (showRecordSpeed) {
						if (curSpeed > recordMaxSpeed) {
								showRecordSpeed = false;
								notifications.ShowNotification ("New Record: Max Speed!", false, false);
								recordMaxSpeed = curSpeed;
						}
				}
				currentSpeed = curSpeed;
		}

		public void AddDistance (float velocity, float deltaTime)
		{
				playedTime += deltaTime;
				// Time still counts while stopped, but no distance is added.
				if (velocity <= 0) { // avoid negative speed caused by 2 intersecting colliders
						currentSpeed = 0;
						return;
				}
				SetCurrentSpeed (velocity, deltaTime);
				totalDistance += velocity * deltaTime;
				// Example: 1367 m gives floor(13.67) = 13, shown as "1" and "3", read as 1.3 Km.
				// The "00" format keeps at least two digits, so the substrings never get an empty
				// string.
				string distanceDigits = Mathf.FloorToInt (totalDistance * 0.01f).ToString ("00"); // en vez de un decimal, aprovcho el segundo elemento entero, y la , decimal está en la escena visible
				// despues le saco el ultimo caracter que es el decimal
				distanceText.text = distanceDigits.Substring (0, distanceDigits.Length - 1);
				distanceDecimalText.text = distanceDigits.Substring (distanceDigits.Length - 1, 1);
				// Check for record
				if (showRecordDistance && totalDistance > recordMaxDistance) {
						showRecordDistance = false;
						notifications.ShowNotification ("New Record: Max Distance!", false, false);
				}
		}

		public void GamePaused ()
		{
				// CancelInvoke without arguments stops every invoke on this component, not only
				// UpdateSpeed.
				CancelInvoke ();
		}

		public void GameContinue ()
		{
				InvokeRepeating ("UpdateSpeed", 0.1f, 0.08f);
		}
}
