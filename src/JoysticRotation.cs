/*
 * Adds drag deltas to the player's Angle (vertical) and shoot direction (horizontal). Starting a
 * drag resets the shoot direction.
 */
using UnityEngine;

public class JoysticRotation : MonoBehaviour
{
	public void StartDrag ()
	{
		PlayerController.Instance.Moving.ShootDirection = 0;
	}

	public void StopDrag ()
	{
	}

	public void OnJoystickRotation (Vector2 _delta)
	{
		PlayerController.Instance.Angle += _delta.y;
		PlayerController.Instance.Moving.ShootDirection += _delta.x;
	}
}
