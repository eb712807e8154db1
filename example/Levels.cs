/*
 * Builds each level scene in code. BuildLevel, which runs from the scene registered for that
 * number, creates the UI root and UI, the gameplay and spawn controllers with goals from
 * LevelGoals, the player, the enemy prefabs and spawn points, the environment, the item points and
 * the pickup prefabs. The builders hand each other the objects they need, so their order matters:
 * the player reads labels that BuildLevelUI made, and the spawner needs the player. Prefab objects
 * collect in the shared prefabs list, and MarkPrefabs hands them to the runner as the final step.
 */
using System.Collections.Generic;
using System.Reflection;
using RootMotion.FinalIK;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Each entry becomes one pickup prefab in BuildLevelPrefabs, named "Drop_" plus the weapon and
    /// registered under "Drops/" plus the weapon; for example, Weapon.Uzi gives Drop_Uzi at
    /// Drops/Uzi. Plank is not in this list, but Health and Grenade are.
    /// </summary>
    static readonly Weapon[] Drops = { Weapon.Pipe, Weapon.Gun, Weapon.Revolver, Weapon.Shotgun, Weapon.TacticalShotgun, Weapon.Uzi, Weapon.Rifle, Weapon.Machinegun, Weapon.Health, Weapon.Grenade };

    /// <summary>
    /// Order matters: BuildPlayer makes one weapon per entry in this order. Entry 0, Plank, becomes
    /// the starting weapon and is the only one left active.
    /// </summary>
    static readonly Weapon[] PlayerWeapons = { Weapon.Plank, Weapon.Pipe, Weapon.Gun, Weapon.Revolver, Weapon.Shotgun, Weapon.TacticalShotgun, Weapon.Uzi, Weapon.Rifle, Weapon.Machinegun };

    /// <summary>
    /// Levels cycle through five setups by number: 1 kill and reach the exit, 2 kill of a type,
    /// 3 survive in time mode, 4 collect bracelets, 5 kill and survive in time mode (time mode's
    /// spawner reads the survival goal).
    /// </summary>
    public static void LevelGoals(int level, GameplayController gameplay, SpawnSystem spawn)
    {
        // Classic is set first so that only the cases that need time mode switch to it; every
        // other case keeps Classic.
        spawn.GameMode = Mode.Classic;
        // Levels 1 to 30 map to cases 1 to 4 and 0, so every fifth level takes the default branch.
        // Level 7 gives 2 (kill bombers) and level 10 gives 0 (kill and survive). A negative level
        // would also reach the default, since % keeps the sign.
        switch (level % 5)
        {
            case 1:
                gameplay.Goals = Goal.KillEnemies | Goal.ReachExit;
                gameplay.EnemiesToKill = 2;
                break;
            case 2:
                gameplay.Goals = Goal.KillEnemiesOfType;
                gameplay.EnemiesOfTypeToKill = EnemyType.Bomber;
                gameplay.EnemiesToKill = 2;
                break;
            case 3:
                gameplay.Goals = Goal.SurviveTime;
                gameplay.TimeToSurvive = 30;
                spawn.GameMode = Mode.Time;
                break;
            case 4:
                gameplay.Goals = Goal.CollectItem;
                gameplay.NeedToCollect = 2;
                break;
            default:
                // The default branch combines a kill count of 3 with a survival time of 20, and,
                // like case 3, puts the spawner in time mode.
                gameplay.Goals = Goal.KillEnemies | Goal.SurviveTime;
                gameplay.EnemiesToKill = 3;
                gameplay.TimeToSurvive = 20;
                spawn.GameMode = Mode.Time;
                break;
        }
    }

    /// <summary>
    /// Writes a non-public instance field by name through reflection. The lookup searches the
    /// object's runtime type and does not find private fields declared on base classes. If the name
    /// is missing, GetField returns null and SetValue then throws NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    /// <summary>
    /// The order of the steps matters. The UI comes before the player because BuildPlayer reads the
    /// slider and two labels from it. The player must exist before the spawner is given it.
    /// MarkPrefabs runs last so that every prefab made along the way, including the enemy, grenade,
    /// effect and pickup objects, is handed to the runner.
    /// </summary>
    static void BuildLevel(int level)
    {
        Transform root = Make("UIRoot").transform;
        // The layer is set before any child is made, because Make copies the parent's layer to
        // each child; this puts the whole UI tree on the UI layer.
        root.gameObject.layer = LayerMask.NameToLayer("UI");
        // With UIScale at 1/300, a widget 300 UI units from the root sits one world unit away.
        root.localScale = Vector3.one * UIScale;

        GameplayController gameplay = Make("GameplayController").AddComponent<GameplayController>();
        SpawnSystem spawn = Make("SpawnSystem").AddComponent<SpawnSystem>();
        // Sets the goals and, for levels where level % 5 is 3 or 0, switches the spawner to time
        // mode.
        LevelGoals(level, gameplay, spawn);

        UIElementsGame ui = BuildLevelUI(root);
        BuildMessage(root);
        Make("Everyplay").AddComponent<EveryplayController>();
        Make("Drops").AddComponent<DropController>();

        ParticlesController particles = Make("Particles").AddComponent<ParticlesController>();
        particles.gameObject.AddComponent<AudioSource>();
        List<GameObject> effects = new List<GameObject>();
        // One empty object per effect name goes to the particles controller. Each is also added to
        // the prefabs list, so MarkPrefabs hands it to the runner along with the other prefabs.
        foreach (string effect in new[] { "Grenade_Explosion", "TowerExplosion", "Blood", "Metal", "Asphalt" })
        {
            effects.Add(new GameObject(effect));
        }
        particles.InitEffects = effects.ToArray();
        prefabs.AddRange(effects);

        // Built after the UI, because the player's health bar and its stars and points labels come
        // from it.
        PlayerController player = BuildPlayer(ui);
        spawn.PlayerController = player;
        BuildEnemies(spawn, level);
        // BuildEnvironment returns the 2 by 4 by 2 gate trigger at z 16, so that trigger serves as
        // the exit.
        gameplay.ExitArea = BuildEnvironment().transform;

        ItemsCollector items = Make("Items").AddComponent<ItemsCollector>();
        // Six item points lie along the path at z 4, 8, 12, 16, 20 and 24.
        for (int i = 1; i <= 6; i++)
        {
            items.Points.Add(new Vector3(0, 0, 4 * i));
        }
        // Half of the item points count as stars, so 6 points give 3. Integer division rounds an
        // odd count down; 7 would also give 3.
        player.StarsOnLevel = items.Points.Count / 2;

        BuildLevelPrefabs();
        // This call must be the final step. Anything added to the static prefabs list after it
        // would stay in the list and be handed over during the next scene's build.
        MarkPrefabs();
    }

    /// <summary>
    /// Creates the five panels under the root and fills the gameplay, pause, victory and defeat
    /// panels, storing each control on UIElementsGame. The object names matter elsewhere:
    /// BuildPlayer finds StarsText and PointsText by name, and the console host finds buttons and
    /// joysticks by name for tap, drag and show.
    /// </summary>
    static UIElementsGame BuildLevelUI(Transform root)
    {
        UIElementsGame ui = Make("UI", root).AddComponent<UIElementsGame>();
        ui.PanelGameplay = Panel("PanelGameplay", root);
        ui.PanelPause = Panel("PanelPause", root);
        ui.PanelVictory = Panel("PanelVictory", root);
        ui.PanelDefeat = Panel("PanelDefeat", root);
        ui.PanelLoading = Panel("PanelLoading", root);
        Label("LoadingLabel", ui.PanelLoading.transform, "Loading...");

        Transform gameplay = ui.PanelGameplay.transform;
        ui.ButtonSoundControl = Button("ButtonSound", gameplay);
        ui.ButtonPause = Button("ButtonPause", gameplay);
        ui.ButtonGrenade = Button("ButtonGrenade", gameplay);
        ui.ButtonJump = Button("ButtonJump", gameplay);
        ui.ButtonJump.gameObject.AddComponent<UIEventTrigger>();
        ui.SliderHitPoints = Make("HealthBar", gameplay).AddComponent<UISlider>();
        // These two labels are not stored on ui; BuildPlayer looks them up by name under
        // PanelGameplay, so renaming them breaks that lookup.
        Label("StarsText", gameplay);
        Label("PointsText", gameplay);
        // Positions are in UI units relative to the gameplay panel. An x of -400 and 400 with a y
        // of -200 puts the direction joystick low on the left and the shoot joystick low on the
        // right.
        ui.JoystickDirection = Joystick<JoysticDirection>("JoystickDirection", gameplay, new Vector3(-400, -200, 0)).gameObject;
        ui.JoystickShoot = Joystick<JoysticShoot>("JoystickShoot", gameplay, new Vector3(400, -200, 0)).gameObject;
        // The rotation joystick is not stored on ui, and Joystick sets no Root or Center for its
        // type.
        Joystick<JoysticRotation>("JoystickRotation", gameplay, new Vector3(400, 0, 0));

        Transform pause = ui.PanelPause.transform;
        ui.ButtonMainMenuPause = Button("ButtonMainMenuPause", pause);
        ui.ButtonRestartPause = Button("ButtonRestartPause", pause);
        ui.ButtonContinue = Button("ButtonContinue", pause);

        Transform victory = ui.PanelVictory.transform;
        // Three star sprites, all starting with the sprite name level_star0, are added to
        // SpritesStars in order, from Star1 to Star3.
        for (int i = 1; i <= 3; i++)
        {
            UISprite star = Make("Star" + i, victory).AddComponent<UISprite>();
            star.spriteName = "level_star0";
            ui.SpritesStars.Add(star);
        }
        ui.LabelLife = Label("LabelLife", victory);
        ui.LabelTime = Label("LabelTime", victory);
        ui.LabelBonus = Label("LabelBonus", victory);
        ui.LabelBracelet = Label("LabelBracelet", victory);
        ui.ButtonEveryplayVictory = Button("ButtonEveryplayVictory", victory);
        ui.ButtonFacebookVictory = Button("ButtonFacebookVictory", victory);
        ui.ButtonMainMenuVictory = Button("ButtonMainMenuVictory", victory);
        ui.ButtonRestartVictory = Button("ButtonRestartVictory", victory);
        ui.ButtonNext = Button("ButtonNext", victory);
        ui.EndGamePanel = Make("EndGamePanel", victory);
        Label("EndGameLabel", ui.EndGamePanel.transform, "You escaped!");
        // The end-game panel and the play-again button start hidden inside the victory panel.
        ui.EndGamePanel.SetActive(false);
        ui.ButtonPlayAgain = Button("ButtonPlayAgain", victory);
        ui.ButtonPlayAgain.gameObject.SetActive(false);

        Transform defeat = ui.PanelDefeat.transform;
        ui.ButtonEveryplayDefeat = Button("ButtonEveryplayDefeat", defeat);
        ui.ButtonFacebookDefeat = Button("ButtonFacebookDefeat", defeat);
        ui.ButtonSelectLevel = Button("ButtonSelectLevel", defeat);
        ui.ButtonMainMenuDefeat = Button("ButtonMainMenuDefeat", defeat);
        ui.ButtonRestartDefeat = Button("ButtonRestartDefeat", defeat);
        return ui;
    }

    /// <summary>
    /// Makes the joystick object with a child named Knob, then adds the component. Each cast is
    /// tried in turn, and only the direction and shoot types get Root and Center set; any other
    /// type, such as the rotation joystick, is returned without them. The console host's drag and
    /// release commands move the child named Knob, so that name must stay.
    /// </summary>
    static T Joystick<T>(string name, Transform parent, Vector3 position) where T : MonoBehaviour
    {
        GameObject joystick = Make(name, parent, position);
        Transform knob = Make("Knob", joystick.transform).transform;
        T component = joystick.AddComponent<T>();
        JoysticDirection direction = component as JoysticDirection;
        if (direction != null)
        {
            direction.Root = joystick.transform;
            direction.Center = knob;
        }
        JoysticShoot shoot = component as JoysticShoot;
        if (shoot != null)
        {
            shoot.Root = joystick.transform;
            shoot.Center = knob;
        }
        return component;
    }

    static void BuildMessage(Transform root)
    {
        UIMessage message = Make("Message", root).AddComponent<UIMessage>();
        UIPanel panel = Panel("MessagePanel", message.transform);
        // UIMessage's panel field is non-public, so it is set through reflection by its exact
        // name. The panel has to exist before this call.
        Set(message, "panel", panel);
        message.Sprite = Make("MessageArrow", panel.transform);
        message.Label1 = Label("MessageText1", panel.transform, "You have the key!");
        message.Label2 = Label("MessageText2", panel.transform, "Take it to the gate.");
    }

    #region Mobs

    /// <summary>
    /// Every mob gets the same four clips, because Mob calls this for the player and for each
    /// enemy.
    /// </summary>
    static Animator MobAnimator(GameObject mob)
    {
        Animator animator = mob.AddComponent<Animator>();
        animator.AddClip("Hit", 3, "HitLayer.Hit", 0.3f);
        animator.AddClip("PickItem", 1, "PickLayer.PickItem", 0.5f, "PickItemEnded");
        animator.AddClip("DropItem", 1, "PickLayer.DropItem", 0.5f, "DropWeapon");
        animator.AddClip("Grenade", 2, "ShootLayer.Grenade", 0.3f, "ThrowGrenade");
        return animator;
    }

    /// <summary>
    /// The parts every mob has: controller, animator, aim IK with a hand, aim target, sound.
    /// </summary>
    static T Mob<T>(GameObject mob, float speed) where T : BaseMobController
    {
        // The CharacterController and AudioSource come first: the controller is read back with
        // GetComponent a few lines below, and BuildPlayer fetches the AudioSource the same way.
        mob.AddComponent<CharacterController>();
        mob.AddComponent<AudioSource>();
        MovingController moving = mob.AddComponent<MovingController>();
        moving.MobAnimator = MobAnimator(mob);
        moving.Controller = mob.GetComponent<CharacterController>();
        moving.Speed = speed;
        moving.JumpPower = 8;
        moving.ThresholdX = 0.1f;
        // Covers the Default, Enemy and Ground layers; Player is not among them.
        moving.NonPlayerMask = LayerMask.GetMask("Default", "Enemy", "Ground");

        T controller = mob.AddComponent<T>();
        controller.Moving = moving;
        controller.Aim = mob.AddComponent<AimIK>();
        // A Hand child 1.5 units up becomes the aim solver's transform. The player uses it as the
        // weapon anchor, and each enemy's weapon is parented to it.
        controller.Aim.solver.transform = Make("Hand", mob.transform, new Vector3(0, 1.5f, 0)).transform;
        return controller;
    }

    /// <summary>
    /// Makes a weapon 1.5 up and 0.3 forward of its parent and chooses its move type from the
    /// weapon type.
    /// </summary>
    static WeaponController MobWeapon(Transform parent, Weapon type)
    {
        WeaponController weapon = Make("Weapon_" + type, parent, new Vector3(0, 1.5f, 0.3f)).AddComponent<WeaponController>();
        weapon.WeaponType = type;
        // Plank gives Melee, Pipe gives MeleeSlow, and Gun, Revolver and Uzi give Guns. Anything
        // else, such as Shotgun, Rifle or Machinegun, falls through to Rifles.
        weapon.MoveType = type == Weapon.Plank ? MoveType.Melee : type == Weapon.Pipe ? MoveType.MeleeSlow : type == Weapon.Gun || type == Weapon.Revolver || type == Weapon.Uzi ? MoveType.Guns : MoveType.Rifles;
        weapon.ShootSound = new AudioClip { name = "Shot" };
        weapon.MissSound = new AudioClip { name = "Miss" };
        return weapon;
    }

    /// <summary>
    /// Builds the player at the origin with speed 4, along with its camera, aim target, weapons and
    /// grenade prefab, and links it to the gameplay UI passed in.
    /// </summary>
    static PlayerController BuildPlayer(UIElementsGame ui)
    {
        GameObject go = Make("Player", null, Vector3.zero);
        go.tag = "Player";
        go.layer = LayerMask.NameToLayer("Player");
        PlayerController player = Mob<PlayerController>(go, 4);
        player.ShootMask = LayerMask.GetMask("Default", "Enemy", "Ground");
        player.MeleeMask = LayerMask.GetMask("Enemy");
        player.WeaponAnchor = player.Aim.solver.transform;
        player.Target = Make("PlayerTarget", null, new Vector3(0, 1.5f, 5)).transform;
        player.MainCamera = Make("Camera", null, new Vector3(-10, 2, 0)).transform;
        player.DistanceTarget = 5;
        player.TargetDamp = 10;
        player.MinAngle = -80;
        player.MaxAngle = 60;
        player.TimeToShowPoints = 1;
        player.ThrowForce = 2;
        player.HealthBar = ui.SliderHitPoints;
        // FindChild works by name, so these lines depend on the labels BuildLevelUI made under
        // PanelGameplay.
        player.StarsText = ui.PanelGameplay.transform.FindChild("StarsText").GetComponent<UILabel>();
        player.PointsText = ui.PanelGameplay.transform.FindChild("PointsText").GetComponent<UILabel>();
        // Mob already added this AudioSource.
        player.Source = go.GetComponent<AudioSource>();
        player.GrenadePoint = Make("GrenadePoint", go.transform, new Vector3(0, 1.8f, 0)).transform;

        // Each weapon is parented to the hand, gets a 0.2 by 0.2 by 0.8 collider and is stored
        // with its object. Only the Plank starts active.
        foreach (Weapon type in PlayerWeapons)
        {
            WeaponController weapon = MobWeapon(player.WeaponAnchor, type);
            weapon.Collider = Box(weapon.gameObject, new Vector3(0.2f, 0.2f, 0.8f));
            weapon.gameObject.SetActive(type == Weapon.Plank);
            player.Weapons.Add(new WeaponObject { GameObject = weapon.gameObject, Controller = weapon });
        }
        // Weapons[0] is the Plank, the first entry of PlayerWeapons, which matches the one weapon
        // left active.
        player.Weapon = player.Weapons[0].Controller;

        // Made through Prefab, so the grenade joins the prefabs list and leaves the scene at
        // MarkPrefabs; the player only holds it as GrenadePrefab.
        GrenadeController grenade = Prefab<GrenadeController>("Grenade");
        grenade.TimeToExplode = 3;
        grenade.ExplosionRadius = 3;
        grenade.Damage = 60;
        grenade.Bum = new AudioClip { name = "Bum" };
        grenade.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        Box(grenade.gameObject, Vector3.one * 0.3f);
        player.GrenadePrefab = grenade.gameObject;

        go.AddComponent<InputImitation>().Moving = player.Moving;
        return player;
    }

    /// <summary>
    /// Uses new GameObject rather than Make, so the enemy sits at the origin with no parent, and it
    /// is added to the prefabs list directly. Its aim target is 2 units ahead at hand height, and
    /// its weapon is parented to the hand.
    /// </summary>
    static GameObject EnemyPrefab(EnemyType type, Weapon weapon, float health, float attackDistance, float speed)
    {
        GameObject go = new GameObject("Enemy_" + type);
        go.tag = "Enemy";
        go.layer = LayerMask.NameToLayer("Enemy");
        EnemyController enemy = Mob<EnemyController>(go, speed);
        prefabs.Add(go);
        enemy.Type = type;
        enemy.MaxHealth = health;
        enemy.AttackDistance = attackDistance;
        // Enemies shoot at the Default and Player layers and melee only Player, mirroring the
        // player's masks.
        enemy.ShootMask = LayerMask.GetMask("Default", "Player");
        enemy.MeleeMask = LayerMask.GetMask("Player");
        enemy.Target = Make("Target", go.transform, new Vector3(0, 1.5f, 2)).transform;
        enemy.Weapon = MobWeapon(enemy.Aim.solver.transform, weapon);
        return go;
    }

    static void BuildEnemies(SpawnSystem spawn, int level)
    {
        // The arguments after the type are weapon, health, attack distance and speed. For example,
        // the Sniper has health 30, attack distance 12 and speed 1, and the Runner has 25, 6 and
        // 3.
        spawn.EnemyPrefabs = new List<EnemyPrefab>
        {
            new EnemyPrefab(EnemyType.Bomber, EnemyPrefab(EnemyType.Bomber, Weapon.Pipe, 40, 1, 2)),
            new EnemyPrefab(EnemyType.Grenadier, EnemyPrefab(EnemyType.Grenadier, Weapon.Plank, 30, 1, 2)),
            new EnemyPrefab(EnemyType.ButtonHusk, EnemyPrefab(EnemyType.ButtonHusk, Weapon.Gun, 30, 8, 2)),
            new EnemyPrefab(EnemyType.Cowboy, EnemyPrefab(EnemyType.Cowboy, Weapon.Revolver, 40, 8, 2)),
            new EnemyPrefab(EnemyType.Marksman, EnemyPrefab(EnemyType.Marksman, Weapon.Rifle, 30, 10, 2)),
            new EnemyPrefab(EnemyType.Runner, EnemyPrefab(EnemyType.Runner, Weapon.Uzi, 25, 6, 3)),
            new EnemyPrefab(EnemyType.Sniper, EnemyPrefab(EnemyType.Sniper, Weapon.Rifle, 30, 12, 1)),
        };
        // The first enemy point is a Bomber at z 14, outside the spawn group.
        spawn.FirstEnemy = SpawnPointAt("FirstEnemyPoint", null, 14, EnemyType.Bomber);

        SpawnGroup group = Make("SpawnGroup").AddComponent<SpawnGroup>();
        // The fifth type is the enum value 2 + level % 5, so it changes with the level. Level 3
        // gives 5, level 5 gives 2, and positive levels give values from 2 to 6.
        EnemyType[] types = { EnemyType.Bomber, EnemyType.Grenadier, EnemyType.Bomber, EnemyType.Grenadier, (EnemyType)(2 + level % 5) };
        for (int i = 0; i < types.Length; i++)
        {
            // Makes five points, SpawnPoint1 to SpawnPoint5, at z 22, 28, 34, 40 and 46.
            group.SpawnPoints.Add(SpawnPointAt("SpawnPoint" + (i + 1), group.transform, 22 + 6 * i, types[i]));
        }
    }

    static SpawnPoint SpawnPointAt(string name, Transform parent, float z, EnemyType type)
    {
        // The point lies on the path at x 0 and the given z.
        SpawnPoint point = Make(name, parent, new Vector3(0, 0, z)).AddComponent<SpawnPoint>();
        point.EnemyType = type;
        return point;
    }

    #endregion

    #region Environment

    /// <summary>
    /// Makes a tagged trigger on the Ignore Raycast layer. The box is raised by half its height so
    /// it stands on the ground; a height of 4 gives a centre at 2 and spans y 0 to 4 above the
    /// object.
    /// </summary>
    static GameObject Trigger(string name, string tag, Vector3 position, Vector3 size)
    {
        GameObject go = Make(name, null, position);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer("Ignore Raycast");
        Box(go, size, true).center = new Vector3(0, size.y / 2, 0);
        return go;
    }

    /// <summary>
    /// Barrels linked to a falling box over a spawn point and to a tower, the gate, a death zone,
    /// a difficulty trigger, a low ceiling, a floating item, the sky, screenshots and the test ray
    /// across the path.
    /// Returns the gate.
    /// </summary>
    static GameObject BuildEnvironment()
    {
        // The box hangs at y 6 over z 22, the same z as SpawnPoint1. A FixedJoint on a separate
        // object 1 unit above it holds the box.
        FallingBox box = Make("Box", null, new Vector3(0, 6, 22)).AddComponent<FallingBox>();
        Box(box.gameObject, new Vector3(1.5f, 1, 1.5f));
        box.gameObject.AddComponent<Rigidbody>();
        box.Joint = Make("BoxJoint", null, new Vector3(0, 7, 22));
        box.Joint.AddComponent<FixedJoint>().connectedBody = box.GetComponent<Rigidbody>();

        DestroyableObject tower = Make("Tower", null, new Vector3(5, 0, 20)).AddComponent<DestroyableObject>();
        tower.IsTower = true;
        // A height of 6 with its centre at 3 makes the tower's collider run from its base up to 6.
        Box(tower.gameObject, new Vector3(2, 6, 2)).center = new Vector3(0, 3, 0);

        for (int i = 1; i <= 2; i++)
        {
            // Two barrels stand at z 18 and z 20; only Barrel1 is linked to the box and the tower.
            ExplosiveBarrel barrel = Make("Barrel" + i, null, new Vector3(0, 0, 16 + 2 * i)).AddComponent<ExplosiveBarrel>();
            Box(barrel.gameObject, Vector3.one).center = new Vector3(0, 0.5f, 0);
            barrel.Bum = new AudioClip { name = "Bum" };
            if (i == 1)
            {
                barrel.Elements.Add(box);
                barrel.Elements.Add(tower);
            }
        }

        // The gate is a 2 by 4 by 2 trigger at z 16 tagged Untagged, and it is the object this
        // method returns.
        GameObject gate = Trigger("Gate", "Untagged", new Vector3(0, 0, 16), new Vector3(2, 4, 2));
        Gates gates = gate.AddComponent<Gates>();
        gates.EndLevelMovement = gate.AddComponent<EndLevelMovement>();
        gates.Animation = gate.AddComponent<Animation>();

        // The death zone lies behind the start at z -8, and the difficulty trigger is at z 10.
        Trigger("DeathZone", "YouDied", new Vector3(0, 0, -8), new Vector3(2, 4, 2));
        Trigger("DifficultyRaise", "DifficultyRaise", new Vector3(0, 0, 10), new Vector3(2, 4, 2));
        // The ceiling collider spans y 2.75 to 3.25, low over the path at z 6.
        Box(Make("Ceiling", null, new Vector3(0, 2.75f, 6)), new Vector3(2, 0.5f, 2)).center = new Vector3(0, 0.25f, 0);

        FloatingItem floating = Make("FloatingStar", null, new Vector3(0, 1, 2)).AddComponent<FloatingItem>();
        // All three motions are switched on here, whereas Pickup switches on only RotatingY.
        floating.RotatingY = floating.PulsatingScale = floating.PulsatingPositionY = true;

        GameObject sky = Make("Sky", null, new Vector3(0, 20, 0));
        Mesh mesh = new Mesh { normals = new[] { Vector3.up, Vector3.up, Vector3.up, Vector3.up } };
        mesh.SetTriangles(new[] { 0, 1, 2, 2, 3, 0 }, 0);
        sky.AddComponent<MeshFilter>().sharedMesh = mesh;
        sky.AddComponent<ReverseNormals>();

        Make("Screens").AddComponent<Screens>();
        // The TEST object and its target face each other across the path at z 10, at x -4 and x 4.
        Make("TEST", null, new Vector3(-4, 1, 10)).AddComponent<TEST>().Target = Make("TestTarget", null, new Vector3(4, 1, 10)).transform;
        return gate;
    }

    /// <summary>
    /// A floating item with a trigger, for the prefabs that Resources.Load serves.
    /// </summary>
    static GameObject Pickup(string name)
    {
        // Made through Prefab, so the object joins the prefabs list.
        GameObject go = Prefab<FloatingItem>(name).gameObject;
        go.GetComponent<FloatingItem>().RotatingY = true;
        go.layer = LayerMask.NameToLayer("Item");
        // A 1 by 1 by 1 trigger raised by 0.5, so it spans y 0 to 1.
        Box(go, Vector3.one, true).center = new Vector3(0, 0.5f, 0);
        return go;
    }

    /// <summary>
    /// Registers each pickup prefab under a resource path: one per Drops entry, then the key, the
    /// bracers and the ruined tower. All of them go through Prefab, so the MarkPrefabs call that
    /// follows collects them.
    /// </summary>
    static void BuildLevelPrefabs()
    {
        foreach (Weapon item in Drops)
        {
            GameObject drop = Pickup("Drop_" + item);
            drop.AddComponent<DropItem>().ItemType = item;
            Resources.Register("Drops/" + item, drop);
        }
        GameObject key = Pickup("Key");
        key.AddComponent<Key>();
        Resources.Register("Env/Key", key);
        GameObject bracelet = Pickup("Bracers");
        // The bracers carry the Bracelet tag but get no extra script, unlike the key and the
        // drops.
        bracelet.tag = "Bracelet";
        Resources.Register("Env/Bracers", bracelet);
        // The ruined tower prefab is only a BoxCollider, with no size set.
        Resources.Register("Env/TowerRuined", Prefab<BoxCollider>("TowerRuined").gameObject);
    }

    #endregion
}
