using UnityEngine;

/// <summary>
/// A fast wheel can cross a thin collider within one physics step. Each step a ray from the
/// previous position to the new one looks for a solid collider in between, and if there is one
/// the wheel is put back just before it.
/// </summary>
public class DontGoThroughThings : MonoBehaviour
{
	/// <summary>
	/// About the wheel's radius: shorter steps cannot cross anything, and the wheel is put back this
	/// far before the hit.
	/// </summary>
	public float minimumExtent = 0.5f;

	private Vector3 previousPosition;
	private bool positionKnown;

	void FixedUpdate()
	{
		Vector3 movementThisStep = transform.position - previousPosition;
		float movementMagnitude = movementThisStep.magnitude;

		if (positionKnown && movementMagnitude > minimumExtent)
		{
			RaycastHit hitInfo;
			// The wheel's own collider, already at the new position, must not stop the ray.
			collider.enabled = false;
			bool hit = Physics.Raycast(previousPosition, movementThisStep, out hitInfo);
			collider.enabled = true;

			if (hit && hitInfo.distance < movementMagnitude)
			{
				transform.position = hitInfo.point - movementThisStep * (minimumExtent / movementMagnitude);
			}
		}

		previousPosition = transform.position;
		positionKnown = true;
	}

	/// <summary>
	/// After a teleport the jump from the old position is not a pass through anything.
	/// </summary>
	public void WheelIsBeenMoved()
	{
		positionKnown = false;
	}
}
