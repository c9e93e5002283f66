/*
 * Fills the stats panel from saved preferences each time it is enabled, truncating rather than
 * rounding every value. The next-level tip and the level name come from GlobalVariables tables
 * indexed by the saved PlayerExpLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsControl : MonoBehaviour
{
		public Text playerLevelText, tipNextLevel, bestDistance, bestSpeed, totalDistance, timeOver100, multiplayerPoints;

		void OnEnable ()
		{
				LoadStats ();
		}

		void LoadStats ()
		{
				bestDistance.text = "Best Distance: " + Mathf.FloorToInt (PreviewLabs.PlayerPrefs.GetFloat ("MaxDistance", 0.0f)).ToString () + " m";
				// Truncates to hundredths: 123.456 becomes 12345, then 123.45.
				bestSpeed.text = "Best Speed: " + (Mathf.FloorToInt (PreviewLabs.PlayerPrefs.GetFloat ("MaxSpeed", 0.0f) * 100) * 0.01).ToString ("0.00") + " Km/h";
				// Total distance is saved in metres and shown in km truncated to 100 m: 12345 m
				// gives floor(123.45) = 123, then 12.3 Km.
				totalDistance.text = "Total: " + (Mathf.FloorToInt (PreviewLabs.PlayerPrefs.GetFloat ("TotalDistance", 0.0f) * 0.01f) * 0.1).ToString ("0.0") + " Km";
				multiplayerPoints.text = "Multiplayer Points: " + PreviewLabs.PlayerPrefs.GetInt ("MultiplayerPoints", 0);
				float timer = PreviewLabs.PlayerPrefs.GetFloat ("SecondsOver100Kmh", 0);
				// "00" pads to two digits so Substring can always take the last two: 0.05 s gives
				// "05", and 12.345 s gives "1234" and shows 12.34s.
				string cents = Mathf.FloorToInt (timer * 100).ToString ("00");
				timeOver100.text = "Over 100 Km/h: " + Mathf.FloorToInt (timer) + "." + cents.Substring (cents.Length - 2) + "s";
				// Below level 10 the level indexes the next-level threshold tables (metres, shown
				// in km); from 10 up a closing message is shown.
				if (PreviewLabs.PlayerPrefs.GetInt ("PlayerExpLevel", 0) < 10) {
						tipNextLevel.text = "Next Level Up: Run more than " + (GlobalVariables.bestDistanceForNextLevelUp [PreviewLabs.PlayerPrefs.GetInt ("PlayerExpLevel", 0)] * 0.001).ToString () + " Km\nTotal Distance at least: " + (GlobalVariables.totalDistanceForNextLevelUp [PreviewLabs.PlayerPrefs.GetInt ("PlayerExpLevel", 0)] * 0.001).ToString () + " Km";
				} else {
						tipNextLevel.text = "Gongratulations!\nYou rule the game!";
				}
				// playerExpLevels is indexed by the saved level directly, including 10.
				playerLevelText.text = GlobalVariables.playerExpLevels [PreviewLabs.PlayerPrefs.GetInt ("PlayerExpLevel", 0)];
		}
}
