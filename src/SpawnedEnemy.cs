/*
 * Caches a spawned enemy's object, renderer and movement controller for time-mode bookkeeping.
 * DeathTime stays 0 until SpawnGroup records the death.
 */
using UnityEngine;

public class SpawnedEnemy
{
	public GameObject				GameObject;
	public SkinnedMeshRenderer		Renderer;
	public MovingController			MovingController;

	public float					DeathTime;

	public SpawnedEnemy (GameObject gameObject)
	{
		GameObject	= gameObject;
		Renderer	= gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		MovingController = gameObject.GetComponent<MovingController>();
	}
}
