using UnityEngine;

public class CameraRotation : MonoBehaviour {

	// Use this for initialization
	void Awake () {

		// Random start heading so each visit shows a different view.
		transform.Rotate (0, Random.Range(0f, 359f), 0);

	}
	
	// Update is called once per frame
	void Update () {

		// Half a degree per second, frame-rate independent.
		transform.Rotate (0, 0.5f * Time.deltaTime, 0);

	}
}
