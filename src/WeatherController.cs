/*
 * Switches the scene between five sky presets, each a skybox material plus light, fog and ambient
 * colours set in the inspector. ChangeRandom moves to a different preset on every fourth call, and
 * a multiplayer level takes its starting preset from the network manager in Awake.
 * ChangeWeatherState then writes the chosen preset into RenderSettings and the main light, and
 * turns the speedometer's night mode on only for Dark.
 */
using UnityEngine;

public class WeatherController : MonoBehaviour {

	/// <summary>
	/// Explicit values 0 to 4 let plain integers, whether random or received from the network
	/// manager, be cast straight to a preset.
	/// </summary>
	public enum SkyEnvs { Blue = 0, Green = 1, Red = 2, Dark = 3, Violet = 4 }
	
	//Skies
	public Light mainLight;
	public Material blueSky;
	public Color blueLight,
				 blueFog,
				 blueAmbient;
	
	public Material violetSky;
	public Color violetLight,
				 violetFog,
				 violetAmbient;
	
	public Material darkSky;
	public Color darkLight,
				 darkFog,
				 darkAmbient;
	
	public Material redSky;
	public Color redLight,
				 redFog,
				 redAmbient;
	
	public Material greenSky;
	public Color greenLight,
				 greenFog,
				 greenAmbient;
	//Skies end
	
	private SkyEnvs weatherState;
	private int changingCounter;
	private Speedometer speedometer;
	
	void Awake () {
		speedometer = GameObject.FindWithTag(TagNames.Speedometer).GetComponent<Speedometer>();
		
		if (GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer) {
			// A value outside 0 to 4 matches no case in ChangeWeatherState, so the current sky is
			// left unchanged.
			weatherState = (SkyEnvs)GlobalVariables.NetworkManager.WeatherState;
			ChangeWeatherState();
		}
	}
	
	public void ChangeRandom () {
		changingCounter++;
		if (changingCounter < 4) {
			return;
		}
		changingCounter = 0;
		
		// Rerolls until the result differs from the saved preset; Random.Range excludes its upper
		// bound here, so values 0 to 4 are drawn.
		SkyEnvs savedState = weatherState;
		while (weatherState == savedState) {
			weatherState = (SkyEnvs)Random.Range(0, System.Enum.GetValues(typeof(SkyEnvs)).Length);
		}
		
		ChangeWeatherState();
	}
	
	private void ChangeWeatherState () {
		switch (weatherState) {
			case SkyEnvs.Blue:
				RenderSettings.skybox = blueSky;
				RenderSettings.fogColor = blueFog;
				RenderSettings.ambientLight = blueAmbient;
				mainLight.color = blueLight;
				speedometer.SetNightMode(false);
				break;
			case SkyEnvs.Dark:
				RenderSettings.skybox = darkSky;
				RenderSettings.fogColor = darkFog;
				RenderSettings.ambientLight = darkAmbient;
				mainLight.color = darkLight;
				speedometer.SetNightMode(true);
				break;
			case SkyEnvs.Red:
				RenderSettings.skybox = redSky;
				RenderSettings.fogColor = redFog;
				RenderSettings.ambientLight = redAmbient;
				mainLight.color = redLight;
				speedometer.SetNightMode(false);
				break;
			case SkyEnvs.Green:
				RenderSettings.skybox = greenSky;
				RenderSettings.fogColor = greenFog;
				RenderSettings.ambientLight = greenAmbient;
				mainLight.color = greenLight;
				speedometer.SetNightMode(false);
				break;
			case SkyEnvs.Violet:
				RenderSettings.skybox = violetSky;
				RenderSettings.fogColor = violetFog;
				RenderSettings.ambientLight = violetAmbient;
				mainLight.color = violetLight;
				speedometer.SetNightMode(false);
				break;
		}
	}
}
