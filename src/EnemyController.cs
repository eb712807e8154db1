using UnityEngine;

/// <summary>
/// Every enemy type fights alike: it walks at the player until within AttackDistance along z, then
/// shoots. Its prefab decides the weapon and numbers.
/// </summary>
public class EnemyController : BaseMobController
{
    #region FIELDS

    public EnemyType Type;
    public SpawnGroup ParentSpawnGroup;
    public float AttackDistance = 8;

    #endregion

    #region UNITY_METHODS

    public override void Awake()
    {
        base.Awake();
        OnCharacterDeath += OnDeath;
    }

    public override void Update()
    {
        base.Update();

        if (IsDead) return;

        if (PlayerController.Instance.IsDead || GameplayController.Instance.Pause || GameplayController.Instance.Victory)
        {
            Moving.Direction = Vector3.zero;
            Weapon.IsShooting = false;
            return;
        }

        Vector3 playerPosition = PlayerController.Instance.CachedTransform.position;
        float distance = playerPosition.z - CachedTransform.position.z;
        float side = distance > 0 ? 1 : -1;
        bool inReach = Mathf.Abs(distance) <= AttackDistance;

        Target.position = playerPosition + Vector3.up;
        Moving.ShootDirection = side;
        // MovingController walks Direction.x along world z.
        Moving.Direction = !inReach && !Moving.IsOnTower ? new Vector3(side, 0, 0) : Vector3.zero;
        Weapon.IsShooting = inReach;
    }

    #endregion

    #region DEATH

    void OnDeath()
    {
        if (ParentSpawnGroup != null)
        {
            // Frees a place in the group, so time mode spawns again.
            ParentSpawnGroup.SpawnCurrentAmount--;
        }

        Vector3 position = CachedTransform.position;
        MonoBehaviourSingleton<DropController>.Instance.TriggerDrop(position, Type);

        // The kill that completes the kill goal drops the key for the gate.
        bool wasComplete = IsKillGoalComplete();
        GameplayController.Instance.EnemyKilled(Type);
        if (!wasComplete && IsKillGoalComplete())
        {
            MonoBehaviourSingleton<DropController>.Instance.DropKey(position);
        }
    }

    bool IsKillGoalComplete()
    {
        bool killed;
        bool killedOfType;
        GameplayController.Instance.Completion.TryGetValue(Goal.KillEnemies, out killed);
        GameplayController.Instance.Completion.TryGetValue(Goal.KillEnemiesOfType, out killedOfType);
        return killed || killedOfType;
    }

    #endregion
}
