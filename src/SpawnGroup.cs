/*
 * Keeps a set of spawn points supplied with enemies in the current game mode, starting from Start
 * unless enemy spawning is turned off. In classic mode, a per-frame coroutine spawns at unoccupied
 * points the player cannot see, until victory. In time mode, the group makes itself each point's
 * parent, spawns near the lowest-Z valid points under a global cap and a difficulty-based cap, and
 * destroys each enemy ten seconds after it dies. All spawning goes through the SpawnSystem
 * singleton, which counts every enemy it creates.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class SpawnGroup : MonoBehaviour
{
	public List<SpawnPoint>			SpawnPoints;

	public int						SpawnNeededAmount;
	public int						SpawnCurrentAmount;

	public Vector3					AverageSpawnPosition;

	[HideInInspector]
	public List<SpawnedEnemy>		SpawnedEnemies;

	[SerializeField]
	private bool					ShowLog;

	void Start ()
	{
		if (Params.DontSpawnEnemies)			// If in game in "Don't spawn enemies" mode
		{
			return;
		}

		// The target is one fewer than the number of points, but never below 1. For example, 4
		// points give 3 and 1 point gives 1.
		SpawnNeededAmount = Mathf.Clamp(SpawnPoints.Count - 1, 1, SpawnPoints.Count);

		switch (Params.GameMode)
		{
			case Mode.Classic:
				AverageSpawnPosition = Vector3.zero;
				foreach (SpawnPoint point in SpawnPoints)
				{
					AverageSpawnPosition += point.transform.position;
				}
				AverageSpawnPosition /= SpawnPoints.Count;

				StartCoroutine(PointsHandlerClassic());
				break;

			case Mode.Time:
				foreach (SpawnPoint point in SpawnPoints)
				{
					// Points need this back-reference before IsPointValid reads
					// ParentGroup.SpawnedEnemies, and SpawnSystem passes it on to each enemy's
					// controller.
					point.ParentGroup = this;
				}
				SpawnedEnemies = new List<SpawnedEnemy>();

				StartCoroutine(PointsHandlerTime());
				break;

			default:
				return;
		}
	}

	private IEnumerator PointsHandlerClassic ()					// main coroutine which handles logic of group
	{
		while (true)
		{
			if (SpawnCurrentAmount < SpawnNeededAmount)
			{
				// Only points with no spawned enemy qualify. If the randomly chosen point is seen,
				// this frame passes without spawning.
				List<SpawnPoint> points = SpawnPoints.Where(x => x.SpawnedEnemy == null).ToList();
				if (points != null && points.Count > 0)
				{
					SpawnPoint point = points.PickRandom();
					if (point != null)
					{
						if (!IsPointSeenByCamera(point))
						{
							GameObject enemy = MonoBehaviourSingleton<SpawnSystem>.Instance.Spawn(point);
							if (enemy != null)							// if enemy was spawned
							{
								SpawnCurrentAmount++;
							}
						}
					}
				}
			}

			if (MonoBehaviourSingleton<GameplayController>.Instance.Victory)		// if we won
			{
				break;
			}
			yield return null;
		}
	}

	private IEnumerator PointsHandlerTime ()
	{
		int i;
		while (true)
		{
			if (MonoBehaviourSingleton<SpawnSystem>.Instance.GameMode == Mode.Time)
			{
				if (MonoBehaviourSingleton<SpawnSystem>.Instance.EnemiesSpawned < 8)
				{
					// The cap grows with Difficulty: 4 points and Difficulty 2 allow 5 enemies.
					// Spawning also requires fewer than 8 enemies created in total.
					if (SpawnCurrentAmount < SpawnNeededAmount + MonoBehaviourSingleton<SpawnSystem>.Instance.Difficulty)
					{
						List<SpawnPoint> points = SpawnPoints.Where(x => x.IsPointValid()).ToList();
						if (points != null && points.Count > 0)
						{
							// Points are sorted by ascending world Z, and one of the first five is
							// picked at random. For example, 7 valid points give a choice among 5,
							// and 3 give a choice among all 3.
							SpawnPoint point = points.OrderBy(x => x.transform.position.z).Take(points.Count >= 5 ? 5 : points.Count).PickRandom();
							if (point != null)
							{
								GameObject enemy = MonoBehaviourSingleton<SpawnSystem>.Instance.Spawn(point);
								if (enemy != null)							// if enemy was spawned
								{
									SpawnedEnemies.Add(new SpawnedEnemy(enemy));
									SpawnCurrentAmount++;
								}
								yield return null;
							}
						}
					}
				}
				// the end of this if
				for (i = 0; i < SpawnedEnemies.Count; )
				{
					// A DeathTime of 0 means the death has not been recorded yet, so the time is
					// stamped only once. Ten seconds later, the object is destroyed.
					if (SpawnedEnemies[i].MovingController.IsDead && SpawnedEnemies[i].DeathTime == 0)
					{
						SpawnedEnemies[i].DeathTime = Time.time;
					}

					if (SpawnedEnemies[i].DeathTime != 0 && Time.time - SpawnedEnemies[i].DeathTime > 10)
					{
						Destroy(SpawnedEnemies[i].GameObject);
						SpawnedEnemies.Remove(SpawnedEnemies[i]);
					}
					else
					{
						// i advances only when nothing was removed, because a removal shifts the
						// next enemy into slot i. Each step yields, so the sweep spreads across
						// frames.
						i++;
					}
					yield return null;
				}
				yield return new WaitForSeconds(1);
			}
			// The coroutine ends when the player dies or wins, or, in time mode, once the
			// SurviveTime goal is complete.
			if (PlayerController.Instance.IsDead || MonoBehaviourSingleton<GameplayController>.Instance.Victory)		// if we won
			{
				break;
			}
			else if (MonoBehaviourSingleton<SpawnSystem>.Instance.GameMode == Mode.Time && MonoBehaviourSingleton<GameplayController>.Instance.Completion[Goal.SurviveTime])
			{
				break;
			}
		}
	}

	private bool IsGroupSeenByCamera ()
	{
		foreach (SpawnPoint point in SpawnPoints)
		{
			if (IsPointSeenByCamera(point))
			{
				return true;
			}
		}
		return false;
	}

	private bool IsPointSeenByCamera (SpawnPoint point)
	{
		// SpawnSystem stores the spawned enemy's renderer here, so its visibility decides. Before
		// anything has spawned, the point counts as seen when it is closer to the player than
		// MininumSpawnDistance.
		if (point.SkinnedMeshRenderer != null)
		{
			return point.SkinnedMeshRenderer.isVisible;
		}

		return Vector3.Distance(point.transform.position, PlayerController.Instance.CachedTransform.position) < MonoBehaviourSingleton<SpawnSystem>.Instance.MininumSpawnDistance;
	}

	private void Log (string message)
	{
		if (ShowLog)
		{
		}
	}
}
