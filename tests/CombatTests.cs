/*
 * Each test opens a level through Play.Open with Random seeded and Params.DontSpawnEnemies set,
 * then places still, non-attacking enemies from the level's own prefabs and drops pickups from
 * Resources at the player's feet. It drives the on-screen controls with Play.Do scripts and
 * advances time with Runner.Step or Runner.Run, which defaults to 0.02 s frames. Assertions read
 * enemy Health against a baseline of 1000, the player's state, and counts of objects named
 * "X(Clone)", the suffix Runner.Clone adds to every instantiated copy. Params is static and shared
 * across tests, so Dispose restores it after each one.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CombatTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so this runs after
    /// every test and keeps a disabled-spawns setting from leaking into the next test.
    /// </summary>
    public void Dispose()
    {
        Params.DontSpawnEnemies = false;
    }

    static PlayerController OpenLevel(string level, bool enemies)
    {
        // This has to be set before Play.Open so that it already applies while the level is being
        // built.
        Params.DontSpawnEnemies = !enemies;
        // Seeding before the level opens makes whatever the level rolls with UnityEngine.Random
        // the same on every run.
        UnityEngine.Random.InitState(1);
        Play.Open(level);
        return PlayerController.Instance;
    }

    /// <summary>
    /// An enemy from the level's prefab that stands still and does not attack.
    /// </summary>
    static EnemyController Enemy(EnemyType type, float z)
    {
        // First throws if the level lists no prefab for this type, which fails the test early.
        GameObject prefab = SpawnSystem.Instance.EnemyPrefabs.First(x => x.Enemy == type).Prefab;
        EnemyController enemy = ((GameObject)Object.Instantiate(prefab, new Vector3(0, 0, z), Quaternion.identity)).GetComponent<EnemyController>();
        // Shoot and the asserts read damage as 1000 minus Health.
        enemy.MaxHealth = 1000;
        enemy.AttackDistance = -1;
        enemy.Moving.IsOnTower = true;
        // One frame lets Runner's Start broadcast reach the new enemy before the test acts on it.
        Runner.Step();
        return enemy;
    }

    static void Drop(string resource, float seconds = 0.6f)
    {
        // Spawning at the player's position means the player touches the pickup without moving.
        Object.Instantiate(Resources.Load(resource), PlayerController.Instance.transform.position, Quaternion.identity);
        // With FrameTime 0.02, the default 0.6 s is ceil(30 - 0.001) = 30 frames, and 0.05 s is
        // ceil(2.5 - 0.001) = 3 frames.
        Runner.Run(seconds);
    }

    static int Count(string name)
    {
        return Object.FindObjectsOfType<Transform>().Count(x => x.name == name);
    }

    static float JumpPeak()
    {
        Play.Do("tap ButtonJump");
        float peak = 0;
        // 120 frames of 0.02 s give 2.4 s, enough for a whole jump; the highest y reached is kept.
        for (int i = 0; i < 120; i++)
        {
            Runner.Step();
            peak = Math.Max(peak, PlayerController.Instance.transform.position.y);
        }
        return peak;
    }

    static float Shoot(Weapon weapon, float seconds)
    {
        // Each call reopens level 1, so the damage and blood counts it yields belong to one weapon
        // only.
        OpenLevel("1", false);
        Drop("Drops/" + weapon);
        EnemyController enemy = Enemy(EnemyType.Bomber, 4);
        Play.Do("drag JoystickShoot 100 0");
        Runner.Run(seconds);
        Play.Do("release JoystickShoot");
        // Because MaxHealth was set to 1000, this is the total damage dealt.
        return 1000 - enemy.Health;
    }

    [Fact]
    public void DirectionJoystickWalksAndJumpIsLowerUnderTheCeiling()
    {
        PlayerController player = OpenLevel("1", false);
        Play.Do("drag JoystickDirection 100 0", "wait 1", "release JoystickDirection");
        // One second of walking right ends near z 4, and x must stay 0 to two decimals.
        Assert.InRange(player.transform.position.z, 3.5f, 4.5f);
        Assert.Equal(0, player.transform.position.x, 2);

        float open = JumpPeak();
        // At z 6 the same jump has to peak lower, at about 2 instead of about 3.25.
        player.transform.position = new Vector3(0, 0, 6);
        float underCeiling = JumpPeak();

        Assert.InRange(open, 3.1f, 3.4f);
        Assert.InRange(underCeiling, 1.9f, 2.1f);
        Assert.Equal(0, player.transform.position.y, 2);

        // Shooting left turns the player around, and then the rotation joystick is dragged and
        // held for 0.2 s.
        Play.Do("drag JoystickShoot -100 0", "wait 0.2", "release JoystickShoot", "drag JoystickRotation 0 50", "wait 0.2");
        Assert.Equal(180, player.transform.localEulerAngles.y, 1);
    }

    [Fact]
    public void EachRangedWeaponDealsItsDamageAtItsCadenceWithBloodOnEveryHit()
    {
        // Each tuple holds the damage per shot and the number of shots that land in 1.15 s; for
        // example, the Gun gives 7.5 × 5 = 37.5.
        var weapons = new[]
        {
            (Weapon.Gun, 7.5f, 5), (Weapon.Revolver, 30f, 2), (Weapon.Uzi, 3.5f, 12),
            (Weapon.Rifle, 6.5f, 7), (Weapon.Machinegun, 4f, 18), (Weapon.Shotgun, 71.5f, 1),
        };
        foreach ((Weapon weapon, float damage, int shots) in weapons)
        {
            Assert.Equal(damage * shots, Shoot(weapon, 1.15f), 3);
            // Every hit leaves one blood clone, except the Shotgun, whose single shot leaves five.
            Assert.Equal(weapon == Weapon.Shotgun ? 5 : shots, Count("Blood(Clone)"));
        }
    }

    [Fact]
    public void TacticalShotgunFiresFiveShellsHalfASecondApartThenReloadsForThreeSeconds()
    {
        // 4.9 s covers the five shells, 5 × 60.5 = 302.5; 5.1 s also takes in the first shell
        // after the reload, 6 × 60.5 = 363.
        Assert.Equal(60.5f * 5, Shoot(Weapon.TacticalShotgun, 4.9f), 1);
        // 25 blood clones means five per shell.
        Assert.Equal(25, Count("Blood(Clone)"));
        Assert.Equal(60.5f * 6, Shoot(Weapon.TacticalShotgun, 5.1f), 1);
    }

    [Fact]
    public void RifleAndGunRaysHitOnlyTheNearestEnemyAndFollowTheRotationJoystick()
    {
        foreach (Weapon weapon in new[] { Weapon.Rifle, Weapon.Gun })
        {
            OpenLevel("1", false);
            Drop("Drops/" + weapon);
            EnemyController near = Enemy(EnemyType.Bomber, 4);
            EnemyController far = Enemy(EnemyType.Bomber, 6);
            Play.Do("drag JoystickShoot 100 0", "wait 0.5");
            Assert.True(near.Health < 1000);
            // The far enemy stands directly behind the near one, so a ray that went on past the
            // first hit would hurt it.
            Assert.Equal(1000, far.Health);

            // The 0.5 s wait lets hits already under way land before the reference health is
            // taken.
            Play.Do("drag JoystickRotation 0 -100", "wait 0.5");
            float health = near.Health;
            Play.Do("wait 1");
            Assert.Equal(health, near.Health);
            Assert.Equal(1000, far.Health);
        }
    }

    [Fact]
    public void PlankHitsOnlyTheClosestEnemyAndPipeHitsAllInReach()
    {
        OpenLevel("1", false);
        EnemyController closest = Enemy(EnemyType.Bomber, 1);
        EnemyController behind = Enemy(EnemyType.Bomber, 1.3f);
        EnemyController outOfReach = Enemy(EnemyType.Bomber, 3);
        // With no drop picked up, the default weapon hits only the closest enemy, for 15.
        Play.Do("drag JoystickShoot 100 0", "wait 0.2", "release JoystickShoot");
        Assert.Equal(985, closest.Health);
        Assert.Equal(1000, behind.Health);

        Drop("Drops/Pipe");
        Play.Do("drag JoystickShoot 100 0", "wait 0.7", "release JoystickShoot");
        // The Pipe hits both the enemy at z 1 and the one at z 1.3 for 25 each (985 to 960, 1000
        // to 975), but not the one at z 3.
        Assert.Equal(960, closest.Health);
        Assert.Equal(975, behind.Health);
        Assert.Equal(1000, outOfReach.Health);
    }

    [Fact]
    public void PickupsSwapTheWeaponHealOnlyWhenHurtAndCountGrenades()
    {
        PlayerController player = OpenLevel("1", false);
        Drop("Drops/Rifle");
        Assert.Equal(Weapon.Rifle, player.Weapon.WeaponType);
        Assert.True(Play.Active("Weapon_Rifle"));
        Assert.False(Play.Active("Weapon_Plank"));

        Drop("Drops/Health");
        Assert.Equal(100, player.Health);
        // At full health the pickup is left lying there, so one clone remains.
        Assert.Equal(1, Count("Drop_Health(Clone)"));
        player.Health = 40;
        Drop("Drops/Health");
        // From 40 health it heals by 15 and is used up; the clone counted here is the earlier one
        // still on the ground.
        Assert.Equal(55, player.Health);
        Assert.Equal(1, Count("Drop_Health(Clone)"));

        Drop("Drops/Grenade");
        Drop("Drops/Grenade");
        // Bracers add a collected star and do not change the weapon.
        Drop("Env/Bracers");
        Assert.Equal(2, player.GrenadesAmount);
        Assert.Equal(1, player.CollectedStars);
        Assert.Equal(Weapon.Rifle, player.Weapon.WeaponType);

        player.StartDropWeapon();
        Runner.Run(0.6f);
        Drop("Drops/Grenade");
        Drop("Env/Bracers");
        Assert.Equal(3, player.GrenadesAmount);
        // After StartDropWeapon, the Pipe pickup replaces the weapon.
        Drop("Drops/Pipe");
        Assert.Equal(Weapon.Pipe, player.Weapon.WeaponType);
    }

    [Fact]
    public void PickupTouchedWhilePickingIsRetriedUntilThePlayerLeaves()
    {
        PlayerController player = OpenLevel("1", false);
        // Three frames leave the rifle pickup still under way, so IsPicking stays true.
        Drop("Drops/Rifle", 0.05f);
        Assert.True(player.IsPicking);
        Drop("Drops/Grenade", 2);
        // The grenade touched during the pick is taken once the pick ends.
        Assert.Equal(1, player.GrenadesAmount);
        Assert.Equal(0, Count("Drop_Grenade(Clone)"));

        Drop("Drops/Pipe", 0.05f);
        Drop("Drops/Grenade", 0.05f);
        // Moving to z 3 takes the player away from the grenade before it can be retried, so it
        // stays in the level uncollected.
        player.transform.position = new Vector3(0, 0, 3);
        Runner.Run(2);
        Assert.Equal(1, player.GrenadesAmount);
        Assert.Equal(1, Count("Drop_Grenade(Clone)"));
    }

    [Fact]
    public void GrenadeIsHeldThenThrownAndExplodesOnAnEnemy()
    {
        PlayerController player = OpenLevel("1", false);
        Drop("Drops/Grenade");
        EnemyController enemy = Enemy(EnemyType.Bomber, 4);
        Play.Do("tap ButtonGrenade");
        // The held grenade hangs from GrenadePoint, and the count drops as soon as the button is
        // tapped.
        GameObject grenade = player.Grenade;
        Assert.Equal(player.GrenadePoint, grenade.transform.parent);
        Assert.Equal(0, player.GrenadesAmount);

        Runner.Run(0.4f);
        // After 0.4 s the grenade is thrown: it is unparented, and its Rigidbody is no longer
        // kinematic.
        Assert.Null(grenade.transform.parent);
        Assert.False(grenade.GetComponent<Rigidbody>().isKinematic);
        Runner.Run(1);
        Assert.Equal(940, enemy.Health);
        // This uses == rather than Assert.Null because it relies on the engine Object's ==
        // counting a destroyed object as null.
        Assert.True(grenade == null);
        Assert.Equal(1, Count("Grenade_Explosion(Clone)"));

        Play.Do("tap ButtonGrenade");
        // With no grenades left, the tap holds nothing.
        Assert.Null(player.Grenade);
    }

    [Fact]
    public void GrenadeExplodesOnItsTimerAndSetsOffABarrel()
    {
        PlayerController player = OpenLevel("1", false);
        Drop("Drops/Grenade");
        GameObject barrel = Play.Find("Barrel2");
        barrel.transform.position = new Vector3(0, 0, 8);
        // The grenade is still held at 2.8 s and gone by 3.1 s; the barrel at z 8 is still there
        // then and has been destroyed by 3.7 s.
        Play.Do("tap ButtonGrenade", "wait 2.8");
        Assert.NotNull(player.Grenade);
        Play.Do("wait 0.3");
        Assert.Null(player.Grenade);
        Assert.True(barrel != null);
        Play.Do("wait 0.6");
        Assert.True(barrel == null);
        Assert.Equal(2, Count("Grenade_Explosion(Clone)"));
    }

    [Fact]
    public void ShotBarrelBlastsChainsDropsTheBoxOnAnEnemyAndRuinsTheTower()
    {
        PlayerController player = OpenLevel("1", false);
        player.transform.position = new Vector3(0, 0, 13.2f);
        Drop("Drops/Gun");
        EnemyController blasted = Enemy(EnemyType.Bomber, 19.5f);
        EnemyController crushed = Enemy(EnemyType.Bomber, 22);
        // The shot is aimed slightly downward from z 13.2, and then 2 s pass so the chain can
        // finish.
        Play.Do("drag JoystickShoot 100 -20", "wait 0.3", "release JoystickShoot", "wait 2");

        Assert.Equal(0, Count("Asphalt(Clone)"));
        Assert.True(Play.Find("Barrel1") == null && Play.Find("Barrel2") == null);
        // The enemy at z 19.5 takes 100 from the blast, while the one at z 22 is killed.
        Assert.Equal(900, blasted.Health);
        Assert.True(crushed.IsDead);
        Assert.Equal(100, player.Health);
        Assert.True(Play.Find("Tower") == null);
        Assert.Equal(1, Count("TowerRuined(Clone)"));
        Assert.Equal(2, Count("TowerExplosion(Clone)"));
    }

    static void Kill(EnemyController enemy, int seed)
    {
        // Seeding just before the killing blow makes the drop rolls the ones Seed found.
        UnityEngine.Random.InitState(seed);
        enemy.ReceiveDamage(enemy.Health);
        Runner.Step();
    }

    /// <summary>
    /// A seed whose next four rolls out of 100 pass the test; a Bomber's drops roll Pipe,
    /// Revolver, Health and Grenade in that order.
    /// </summary>
    static int Seed(Func<int[], bool> rolls)
    {
        // The search starts at 0 and has no upper bound, so a predicate no seed satisfies would
        // loop forever.
        for (int seed = 0; ; seed++)
        {
            UnityEngine.Random.InitState(seed);
            // Range(0, 100) with ints yields 0 to 99.
            if (rolls(Enumerable.Range(0, 4).Select(x => UnityEngine.Random.Range(0, 100)).ToArray()))
            {
                return seed;
            }
        }
    }

    static int Drops()
    {
        return Object.FindObjectsOfType<DropItem>().Length;
    }

    [Fact]
    public void EnemiesChaseAndHitThePlayerDieDropLootAndTheLastNeededKillDropsTheKey()
    {
        PlayerController player = OpenLevel("1", true);
        Runner.Run(0.2f);
        EnemyController first = Object.FindObjectsOfType<EnemyController>().Single(x => x.ParentSpawnGroup == null && x.transform.position.z < 20);
        Assert.Equal(EnemyType.Bomber, first.Type);
        // At most 600 frames (12 s) are allowed for the first hit, which costs 25.
        for (int i = 0; i < 600 && player.Health == 100; i++)
        {
            Runner.Step();
        }
        Assert.Equal(75, player.Health);
        Assert.InRange(first.transform.position.z, 0.5f, 2);

        Play.Do("drag JoystickShoot 100 0", "wait 2");
        Assert.True(first.IsDead);
        Assert.Equal(1, GameplayController.Instance.EnemiesKilled);
        Play.Do("release JoystickShoot", "wait 1");
        // The first kill always drops the Pipe or the Revolver, and walking over it picks it up.
        Assert.Contains(player.Weapon.WeaponType, new[] { Weapon.Pipe, Weapon.Revolver });
        Assert.Equal(0, Count("Key(Clone)"));

        EnemyController second = Object.FindObjectsOfType<EnemyController>().First(x => !x.IsDead);
        second.transform.position = new Vector3(0, 0, 1.2f);
        Play.Do("drag JoystickShoot 100 0", "wait 1.5", "release JoystickShoot", "wait 0.5");
        Assert.True(second.IsDead);
        Assert.Equal(1, Count("Key(Clone)"));
        Play.Do("drag JoystickDirection 100 0", "wait 0.3");
        Assert.True(player.IsHoldingKey);
    }

    [Fact]
    public void DropsFollowTheFirstDropAndRarestItemRulesAndTheChanceBound()
    {
        OpenLevel("1", false);
        // The four rolls are compared with 30, 25, 10 and 5 for Pipe, Revolver, Health and
        // Grenade; for example, a roll of 30 fails the Pipe's chance, which is what atBound tests.
        int none = Seed(x => x[0] >= 30 && x[1] >= 25 && x[2] >= 10 && x[3] >= 5);
        int atBound = Seed(x => x[0] == 30 && x[1] >= 25 && x[2] >= 10 && x[3] >= 5);
        int pipeAndRevolver = Seed(x => x[0] < 30 && x[1] < 25 && x[2] >= 10 && x[3] >= 5);

        Kill(Enemy(EnemyType.Bomber, 30), none);
        int revolvers = Count("Drop_Revolver(Clone)");
        // Even with every roll failing, the first kill drops one weapon.
        Assert.Equal(1, Count("Drop_Pipe(Clone)") + revolvers);
        Kill(Enemy(EnemyType.Bomber, 30), none);
        Kill(Enemy(EnemyType.Bomber, 30), atBound);
        // The later kills with failing rolls add nothing; the enemies stand at z 30, so the first
        // drop is never picked up.
        Assert.Equal(1, Drops());
        Kill(Enemy(EnemyType.Bomber, 30), pipeAndRevolver);
        Assert.Equal(2, Drops());
        // When both weapons pass, only the rarer one, the Revolver, is dropped.
        Assert.Equal(revolvers + 1, Count("Drop_Revolver(Clone)"));
    }

    static SpawnGroup KillTheGroupAfterADifficultyTrigger(string level)
    {
        // The huge health keeps the player alive, and the trigger is moved to the origin so it
        // fires.
        OpenLevel(level, true).Health = 100000;
        Play.Find("DifficultyRaise").transform.position = Vector3.zero;
        Runner.Run(7);
        // The expected count grows with the game mode's numeric value.
        Assert.Equal(5 + (int)Params.GameMode, SpawnSystem.Instance.EnemiesSpawned);
        SpawnGroup group = Object.FindObjectOfType<SpawnGroup>();
        foreach (EnemyController enemy in Object.FindObjectsOfType<EnemyController>())
        {
            enemy.ReceiveDamage(1000);
        }
        Runner.Run(5);
        return group;
    }

    [Fact]
    public void ClassicGroupFillsAllButOnePointOnceAndIgnoresDifficultyTriggers()
    {
        SpawnGroup group = KillTheGroupAfterADifficultyTrigger("1");
        // Classic mode fills four points and does not refill them after the kills.
        Assert.Equal(4, group.SpawnCurrentAmount);
        Assert.Equal(5, SpawnSystem.Instance.EnemiesSpawned);
        Assert.Equal(0, SpawnSystem.Instance.Difficulty);
        // The difficulty trigger is left unused.
        Assert.NotNull(Play.Find("DifficultyRaise"));
    }

    [Fact]
    public void TimeModeGroupRefillsWithTheDifficultyUntilEightSpawnsInAll()
    {
        SpawnGroup group = KillTheGroupAfterADifficultyTrigger("3");
        // Time mode uses the trigger up and raises the difficulty to 1.
        Assert.Equal(1, SpawnSystem.Instance.Difficulty);
        Assert.Null(Play.Find("DifficultyRaise"));
        Assert.Equal(8, SpawnSystem.Instance.EnemiesSpawned);
        Assert.Equal(2, group.SpawnCurrentAmount);
        Runner.Run(12);
        Assert.Equal(8, SpawnSystem.Instance.EnemiesSpawned);
        // After 12 more seconds the total stays at 8, with three enemies left.
        Assert.Equal(3, Object.FindObjectsOfType<EnemyController>().Length);
    }
}
