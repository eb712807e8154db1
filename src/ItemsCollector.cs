/*
 * Spawns bracer pickups at a random half of the configured points. It also exposes the
 * last-awakened instance through a static field.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemsCollector : MonoBehaviour
{
    [SerializeField]
    private GameObject prefab;

    public static ItemsCollector get;

    public LayerMask Mask;

    public List<Vector3> Points;

    public int SpawnedPoints;

    void Awake()
    {
        // Other code can reach this collector through the static field without a scene search.
        get = this;
        prefab = Resources.Load("Env/Bracers") as GameObject;
    }

    void Start ()
    {
        // Integer division rounds down, so 5 points give 2 pickups and 1 point gives none.
        SpawnedPoints = Points.Count/2;
        var spawnPointsList = new List<Vector3>(Helpers.PickRandom(Points, SpawnedPoints));
        for (int i = 0; i < spawnPointsList.Count; i++)
        {
            // Each pickup is raised one unit above its point.
            Instantiate(prefab, spawnPointsList[i] + Vector3.up, Quaternion.identity);
        }
	}
}
