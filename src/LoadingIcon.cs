using UnityEngine;

/**
 * Simple icon rotate to give a feedback to the player.
 */
public class LoadingIcon : MonoBehaviour {
	private RectTransform myTrans;

	void Awake()
	{
		myTrans = gameObject.GetComponent<RectTransform>();
	}

	void OnEnable()
	{
		// Steps 45 degrees every 0.08 seconds, a full turn in about 0.64 seconds, only while the
		// icon is enabled.
		InvokeRepeating("Rotate", 0.08f, 0.08f);
	}


	void OnDisable()
	{
		CancelInvoke();
	}

	void Rotate()
	{
		// Reads the current angle back each step, so rotation accumulates clockwise.
		myTrans.localRotation = Quaternion.Euler(0, 0, myTrans.localRotation.eulerAngles.z - 45 );
	}
}
