/*
 * While dragged, sets the player's shoot direction from the stick's horizontal offset and its aim
 * angle from the stick's vertical position, and keeps shooting switched on for the length of the
 * drag.
 */
using UnityEngine;

public class JoysticShoot : MonoBehaviour
{
	public bool IsDrag;
	public Transform Root;
	public Transform Center;
	public float     MinMagnitude;
	public Vector3   _direction;
	public void OnDrag (Vector2 _delta)
	{
		if (!IsDrag) 
			return;
		_direction = Root.position - Center.position;
		_direction *= 3;

		PlayerController.Instance.Moving.ShootDirection = -_direction.x;
		// The angle scales linearly with localPosition.y. A y of 150 gives -40, and a y of -300
		// gives 80, which is clamped to 60.
		PlayerController.Instance.Angle = Mathf.Clamp(-80 * Center.localPosition.y / 300, -80, 60);
	}
	
	public void StartDrag ()
	{
    IsDrag = true;
    PlayerController.Instance.Angle = 0;
    PlayerController.Instance.IsShooting = true;
	}

	public void StopDrag ()
	{
    IsDrag = false;
    PlayerController.Instance.IsShooting = false;
    PlayerController.Instance.OldAngle = PlayerController.Instance.NeedAngle;
    PlayerController.Instance.IsShooting = false;
    PlayerController.Instance.Angle = 0;
	}
}
