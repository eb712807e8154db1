/*
 * While a drag is active, turns the stick's offset from its center into the player's movement
 * direction; starting or stopping a drag resets that direction to zero.
 */
using UnityEngine;

public class JoysticDirection : MonoBehaviour
{
	public bool 		IsDrag;	
	public Transform	Root;
	public Transform	Center;
	public float		MinMagnitude;

	public void OnDrag (Vector2 _delta)
	{
		if (!IsDrag) 
			return;
		// The screen X/Y offset, tripled and negated, becomes the world X/Z direction.
		var _direction = Root.position - Center.position;
		_direction *= 3;

		PlayerController.Instance.Moving.Direction = new Vector3(-_direction.x, 0, -_direction.y);
	}

	public void StartDrag ()
	{
		IsDrag = true;
		PlayerController.Instance.Moving.Direction = Vector3.zero;
	}

	public void StopDrag ()
	{
		IsDrag = false;
		PlayerController.Instance.Moving.Direction = Vector3.zero;
	}
}
