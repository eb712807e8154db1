/*
 * Tracks the level's goals and decides victory or defeat. Awake builds a completion table with one
 * false entry for each flag set in Goals. Events feed it while playing: kills, pickups, the exit
 * and a survival countdown. Each sets its entry and calls CheckVictory, which needs every entry to
 * be true. Victory is latched once, then weapons are dropped, controls are disabled and the
 * victory panel shows two seconds later. The player's death event leads to defeat unless victory
 * already happened.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GameplayController : MonoBehaviourSingleton<GameplayController>
{
    #region Public variables

    public bool Pause;

    public Goal Goals;
    /// <summary>
    /// Holds only the goals selected in Goals. CheckVictory needs all of them true, and an empty
    /// table counts as complete.
    /// </summary>
    public Dictionary<Goal, bool> Completion = new Dictionary<Goal, bool>();

    public bool Victory;

    public Transform ExitArea;
    public Vector3 ExitAreaPosition;

    // Kill examples
    public int EnemiesToKill;
    public int EnemiesKilled;

    public EnemyType EnemiesOfTypeToKill;
    /// <summary>
    /// Remaining kills per enemy type. Only the chosen type starts above zero.
    /// </summary>
    public Dictionary<EnemyType, int> EnemiesOfTypeToKillNeedAmount;

    // Time to survive
    public float TimeToSurvive;

    // Find item
    public int NeedToCollect;
    public int CollectedItems;

    public float Playtime;

    #endregion

    #region Unity callbacks

    void Awake()
    {
        // This runs in Awake so the table exists before Start checks it for the survival goal.
        InitializeCompletionGoals();

        if (ExitArea != null)
        {
            ExitAreaPosition = ExitArea.transform.position;
        }
    }

    private void Start()
    {
        MonoBehaviourSingleton<UIElementsGame>.Instance.Unpause();

        CollectedItems = 0;
        Playtime = 0f;

        PlayerController.Instance.OnCharacterDeath += OnPlayerDeath;

        // The countdown runs only when survival is one of the selected goals.
        if (Completion.ContainsKey(Goal.SurviveTime))
            StartCoroutine(SurvivalTimer());

    }

    private void Update()
    {
        if (!Pause && !Victory)
        {
            // Playtime stops counting while paused or after victory.
            Playtime += Time.deltaTime;
        }
    }
    #endregion

    #region Methods
    public void InitializeCompletionGoals()
    {
        foreach (Goal goal in Enum.GetValues(typeof(Goal)))
        {
            // Keeps each enum value whose bits are all set in the Goals mask.
            if ((goal & Goals) == goal)
            {
                Completion.Add(goal, false);
            }
        }

        EnemiesOfTypeToKillNeedAmount = new Dictionary<EnemyType, int>();
        foreach (EnemyType type in Enum.GetValues(typeof(EnemyType)))
        {
            // For example, with EnemiesToKill 5 and type A chosen, A starts at 5 and every other
            // type at 0.
            EnemiesOfTypeToKillNeedAmount.Add(type, type == EnemiesOfTypeToKill ? EnemiesToKill : 0);
        }
    }
    #endregion

    #region Check for victory

    IEnumerator SurvivalTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            // The time goes down in 0.5 s ticks, so a TimeToSurvive of 10 finishes after 20 ticks.
            TimeToSurvive -= 0.5f;
            if (TimeToSurvive <= 0)
            {
                Completion[Goal.SurviveTime] = true;
                CheckVictory();
                yield break;
            }
        }
    }

    public void ReachedExitArea(bool state)
    {
        Completion[Goal.ReachExit] = state;
        CheckVictory();
    }

    #region Kill-related

    public void EnemyKilled(EnemyType type)
    {
        // When both kill goals are set, only the plain kill count is updated, because the first
        // check wins.
        if ((Goals & Goal.KillEnemies) == Goal.KillEnemies)
            EnemyKilledSingle();
        else if ((Goals & Goal.KillEnemiesOfType) == Goal.KillEnemiesOfType)
            EnemyKilledOfType(type);
    }

    void EnemyKilledSingle()
    {
        EnemiesKilled++;
        if (EnemiesKilled >= EnemiesToKill)
        {
            Completion[Goal.KillEnemies] = true;
            CheckVictory();
        }
    }

    void EnemyKilledOfType(EnemyType type)
    {
        // Kills of types that were not chosen go below zero. Only values above zero block
        // completion, so those kills have no effect.
        EnemiesOfTypeToKillNeedAmount[type]--;
        foreach (var entry in EnemiesOfTypeToKillNeedAmount)
        {
            if (entry.Value > 0)
            {
                return;
            }
        }
        Completion[Goal.KillEnemiesOfType] = true;
        CheckVictory();
    }
    #endregion

    #region Item-collection-related
    public void ItemCollected()
    {
        // Pickups are ignored unless collecting is a goal, so CollectedItems stays 0 then.
        if ((Goals & Goal.CollectItem) != Goal.CollectItem)
            return;

        CollectedItems++;
        if (CollectedItems >= NeedToCollect)
        {
            Completion[Goal.CollectItem] = true;
            CheckVictory();
        }
    }
    #endregion

    void CheckVictory()
    {
        bool complete = true;
        foreach (var condition in Completion)
        {
            if (condition.Value == false)
                complete = false;
        }

        // The !Victory check makes the victory steps run only once, even when several goals finish
        // later.
        if (complete && !Victory)
        {
            Victory = complete;

            PlayerController.Instance.StartDropWeapon();

            MonoBehaviourSingleton<UIElementsGame>.Instance.DisableControls();
            StartCoroutine(ShowVictoryPanelWithDelay());
        }
    }

    IEnumerator ShowVictoryPanelWithDelay()
    {
        yield return new WaitForSeconds(2);
        MonoBehaviourSingleton<UIElementsGame>.Instance.Victory();
    }
    #endregion

    #region Lose

    void OnPlayerDeath()
    {
        // A death after victory, for example during the end sequence, does not show the defeat
        // screen.
        if (Victory)
            return;
        MonoBehaviourSingleton<UIElementsGame>.Instance.Defeat();
    }

    #endregion
}
