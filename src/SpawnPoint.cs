/*
 * Marks a place where SpawnSystem creates an enemy of EnemyType. It keeps references to that enemy
 * and its components, and in time mode it reports whether spawning here is allowed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnPoint : MonoBehaviour
{
	public EnemyType				EnemyType;				// type of spawning enemy

	public GameObject				SpawnedEnemy;			// spawned enemy now

	public EnemyController			EnemyController;
	public MovingController			MovingController;

	public SkinnedMeshRenderer		SkinnedMeshRenderer;

	public SpawnGroup				ParentGroup;

	public bool						IsOnTower;

	void Start ()
	{
		if (Params.GameMode == Mode.Time)
		{
		}
	}

	public IEnumerator PointHandler ()
	{
		yield return null;
	}

	/// <summary>
	/// Returns false if any enemy tracked by the parent group is within 2 units. Otherwise it
	/// returns true only when the point lies more than MininumSpawnDistance (12 by default) ahead
	/// of the player along Z.
	/// </summary>
	public bool IsPointValid ()
	{
		// Check near enemies
		foreach (SpawnedEnemy enemy in ParentGroup.SpawnedEnemies)
		{
			if (Vector3.Distance(enemy.GameObject.transform.position, transform.position) < 2)
			{
				return false;
			}
		}

		// Check player distance
		return transform.position.z - PlayerController.Instance.CachedTransform.position.z > MonoBehaviourSingleton<SpawnSystem>.Instance.MininumSpawnDistance;
	}
}
