using UnityEngine;

/// <summary>
/// The doors of the player's wheel, where the jetpack and the lasers come out. The logic is the
/// one of the other player's wheel, so it is inherited.
/// </summary>
public class WheelDoorsControl : MultiplayerWheelDoorsControl
{
	public enum DoorStates {Closed, Opening, Opened, Closing}
}
