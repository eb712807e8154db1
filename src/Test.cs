/*
 * After each frame's updates, draws a debug ray toward Target and logs every collider hit within 8
 * units along that direction.
 */
using UnityEngine;

public class TEST : MonoBehaviour
{
	public Transform Target;

	void LateUpdate ()
	{
		Debug.DrawRay(transform.position, Target.position - transform.position);
		RaycastHit[] hits = Physics.RaycastAll(transform.position, Target.position - transform.position, 8);
		foreach (RaycastHit hit in hits)
		{
			Debug.Log("Hit: " + hit.transform.name);
		}
	}
}
