/*
 * Shows the player's experience title and best distance from saved preferences, refreshed on start
 * and each time the object is re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class HomeShowRecords : MonoBehaviour {

    public Text experienceText;
    public Text distanceText;

    // Use this for initialization
    void Start()
    {
        LoadStats();
    }

    void OnEnable()
    {
        LoadStats();
    }

    private void LoadStats()
    {
        // The stored level indexes the title list, so it must lie within that list.
        experienceText.text = GlobalVariables.playerExpLevels[PlayerPrefs.GetInt("PlayerExpLevel", 0)];
        // Floors before printing, e.g. 1234.9 shows "1234 m".
        distanceText.text = Mathf.FloorToInt(PlayerPrefs.GetFloat("MaxDistance", 0)).ToString() + " m";
    }
}
