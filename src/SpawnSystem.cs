using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class SpawnSystem : MonoBehaviourSingleton<SpawnSystem> 
{
	[HideInInspector]
	public List<SpawnGroup>		SpawnGroups;
	[HideInInspector]
	public List<EnemyPrefab>	EnemyPrefabs;
	public SpawnPoint			FirstEnemy;

	public PlayerController		PlayerController;

	public Mode					GameMode;

	[HideInInspector]
	public List<GameObject>		DifficultyRaisePoints;			// time mode
	public int					Difficulty;						// time mode
	public int					EnemiesSpawned;
	
	public float				MininumSpawnDistance = 12;

	void Awake () 
	{
		SpawnGroups = new List<SpawnGroup>();
		// Runs in Awake so SpawnGroup.Start, which runs after every Awake, reads this scene's
		// mode.
		Params.GameMode = GameMode;

		if (GameMode == Mode.Time)
		{
			DifficultyRaisePoints = GameObject.FindGameObjectsWithTag("DifficultyRaise").ToList();
		}

		EnemiesSpawned = 0;
	}

	void Start () 
	{
		if (PlayerController == null)
		{
			PlayerController = FindObjectOfType<PlayerController>();
		}

		if (!Params.DontSpawnEnemies)						// if we are not in "Don't spawn enemies" mode
		{
			// The first enemy also adds to EnemiesSpawned, so it counts toward the time-mode cap
			// of 8.
			SpawnFirstEnemy();
		}
	}

	private void SpawnFirstEnemy ()
	{
		Spawn(FirstEnemy);
	}

	public GameObject Spawn (SpawnPoint point)
	{
		// Returns null so callers don't count the spawn.
		if (GameMode == Mode.Time && point.IsOnTower)						// if current game mode is time on spawned point placed on tower - don't spawn
		{
			return null;
		}

		// Takes the first entry listed for this enemy type.
		GameObject enemyPrefab = EnemyPrefabs.FirstOrDefault(x => x.Enemy == point.EnemyType).Prefab;		// get prefab

		// Placed one unit above the point.
		point.SpawnedEnemy = (GameObject)Instantiate(enemyPrefab, point.transform.position + Vector3.up, Quaternion.identity);					// spawn
		point.SkinnedMeshRenderer = point.SpawnedEnemy.GetComponentInChildren<SkinnedMeshRenderer>();
		point.MovingController = point.SpawnedEnemy.GetComponent<MovingController>();
		point.EnemyController = point.SpawnedEnemy.GetComponent<EnemyController>();

		point.MovingController.IsOnTower = point.IsOnTower;								// if enemy is on tower - he is not movable

		if (point.ParentGroup != null)													// if enemy is a part of group
		{
			point.EnemyController.ParentSpawnGroup = point.ParentGroup;						// set group
		}

		EnemiesSpawned++;

		return point.SpawnedEnemy;
	}
}

[Serializable]
public class EnemyPrefab														// wrapper for prefab
{
	public EnemyType		Enemy;
	public GameObject		Prefab;

	public EnemyPrefab (EnemyType type)
	{
		this.Enemy = type;
	}

	public EnemyPrefab (EnemyType type, GameObject prefab)
	{
		Prefab = prefab;
		this.Enemy = type;
	}
}
