/// <summary>
/// Named values the game switches on: weapons and pickups, enemy kinds, level goals, play modes,
/// the animator's weapon types and window types.
/// </summary>
public enum Weapon
{
    None,
    Plank,
    Pipe,
    Gun,
    Revolver,
    Shotgun,
    TacticalShotgun,
    Uzi,
    Rifle,
    Machinegun,
    Health,
    Grenade
}

public enum EnemyType
{
    Bomber,
    Grenadier,
    ButtonHusk,
    Cowboy,
    Marksman,
    Runner,
    Sniper
}

/// <summary>
/// Each goal is its own bit, so goals can be combined: KillEnemies | ReachExit is 17.
/// </summary>
[System.Flags]
public enum Goal
{
    KillEnemies = 1,
    KillEnemiesOfType = 2,
    SurviveTime = 4,
    CollectItem = 8,
    ReachExit = 16
}

public enum Mode
{
    Classic,
    Time
}

/// <summary>
/// The animator's "WeaponType" values; None is the empty hand.
/// </summary>
public enum MoveType
{
    None = 0,
    Melee,
    MeleeSlow,
    Guns,
    Rifles
}

public enum EWindowType
{
    NONE,
    MAIN_MENU,
    GAME
}
