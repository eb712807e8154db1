/*
 * Runs one mob's weapon: firing cadence, hit detection and animator flags for ranged and melee
 * weapons. Start fills in damage and seconds per shot from WeaponType. PostUpdate counts the
 * cooldown down and, while IsShooting, calls the OnShoot delegate. Shoot dispatches by weapon to a
 * single ray, several spread rays or a delayed sphere check, and each of these deals damage
 * through BaseMobController.ReceiveDamage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Returns true when a shot was fired, which restarts the cooldown in PostUpdate.
/// </summary>
public delegate bool ShootDelegate();

public class WeaponController : MonoBehaviour 
{
	public Weapon WeaponType;
    public MoveType MoveType;
	
	public float Damage;

	public GameObject FlashPrefab;

    public float TimeToShoot;

    /// <summary>
    /// Seconds left until the next shot; it can drop below zero, and that overshoot is carried into
    /// the next cooldown.
    /// </summary>
    public float DeltaTimeToShoot;

    public AudioClip ShootSound;

    public AudioClip MissSound;

    public ShootDelegate OnShoot;

    protected BaseMobController MobController;

    public BoxCollider Collider;

    public Transform LaserSightOutput;

    public Transform MacePoint;

    [SerializeField]
    private bool isShooting = false;

    private Vector3 raycastSource;

    public float AimWeight = 1f;

    /// <summary>
    /// Rounds left in the tactical shotgun's current burst, refilled to tacticalShotgunPatronsMax
    /// when it reaches zero.
    /// </summary>
    public int tacticalShotgunPatronsCurrent = 5;

    public int tacticalShotgunPatronsMax = 5;

    /// <summary>
    /// Pellets per shotgun blast; it also divides the total shotgun damage in Start.
    /// </summary>
    private float shotgunShots = 5f;

	public bool IsShooting 
	{
		get
		{
			return isShooting;
		}

		// Turning shooting off clears every shoot flag on the owner's animator.
		set
		{
			isShooting = value;

			if(!isShooting && MobController)
			{
				MobController.Moving.MobAnimator.SetBool("Shoot_Rifles", false);
                MobController.Moving.MobAnimator.SetBool("Shoot_Guns", false);
                MobController.Moving.MobAnimator.SetBool("Shoot_Melee", false);
                MobController.Moving.MobAnimator.SetBool("Shoot_Melee_Slow", false);
			}
		}
	}

	// Use this for initialization
	void Awake () 
	{
        if (Collider != null)
        {
            Collider.enabled = false;
        }

	    isShooting = false;
	}

    protected void Start()
    {
        // Per-weapon stats are applied only while MobController is still unset, that is, on the
        // first Start.
        if (MobController == null)
        {
            MobController = GetComponentInParent<BaseMobController>();

            // TimeToShoot is seconds per shot, written as one over shots per second, so the Uzi's
            // 1/10 gives 0.1 s. Shotgun Damage is per pellet: 71.5 / 5 = 14.3 each, or 71.5 if all
            // five hit.
            switch (WeaponType)
            {
                case Weapon.Plank:
                    Damage = 15;
                    TimeToShoot = 1f / 3;
                    break;
                case Weapon.Pipe:
                    Damage = 25;
                    TimeToShoot = 1f / 1;
                    break;
                case Weapon.Gun:
                    Damage = 7.5f;
                    TimeToShoot = 1f / 4;
                    break;
                case Weapon.Revolver:
                    Damage = 30;
                    TimeToShoot = 1f/1;
                    break;
                case Weapon.Shotgun:
                    Damage = 71.5f / shotgunShots;
                    TimeToShoot = 1f / 0.7f;
                    break;
                case Weapon.TacticalShotgun:
                    Damage = 60.5f / shotgunShots;
                    // After the first blast, UpdateTacticalShotgunTimeToShoot replaces this value.
                    TimeToShoot = 1f / 0.33f;
                    break;
                case Weapon.Uzi:
                    Damage = 3.5f;
                    TimeToShoot = 1f / 10;
                    break;
                case Weapon.Rifle:
                    Damage = 6.5f;
                    TimeToShoot = 1f / 6f;
                    break;
                case Weapon.Machinegun:
                    Damage = 4;
                    TimeToShoot = 1f / 15;
                    break;
            }

            MobController.Moving.MobAnimator.SetInteger("WeaponType", (int)MoveType);
        }
    }

    /// <summary>
    /// Unity does not call a method of this name by itself, so the cooldown only advances when this
    /// is invoked each frame; paused frames neither count down nor fire.
    /// </summary>
    public void PostUpdate()
    {
        if (MonoBehaviourSingleton<GameplayController>.Instance.Pause)
        {
            return;
        }
        
        if(DeltaTimeToShoot > 0)
        {
            DeltaTimeToShoot -= Time.deltaTime;
        }

        // While not shooting, the cooldown still runs down to zero or below, so the first shot
        // after resuming fires at once.
        if(!IsShooting)
        {
            return;
        }

        if (DeltaTimeToShoot <= 0)
        {
            if (OnShoot != null && OnShoot())
            {
                // Adding the leftover keeps the rate steady: TimeToShoot 0.25 with
                // DeltaTimeToShoot at -0.02 gives 0.23. A false return leaves the cooldown spent,
                // so the delegate is tried again next frame.
                DeltaTimeToShoot = TimeToShoot + DeltaTimeToShoot;
            }
        }
        else
        {
            // Between shots the weapon's shoot flag is cleared; each Shoot method sets it again
            // when it fires.
            SetShootWeaponStateInAnimator(false);
        }
    }

    protected virtual void SetShootWeaponStateInAnimator(bool state)
    {
        switch (WeaponType)
        {
            case Weapon.Plank:
                MobController.Moving.MobAnimator.SetBool("Shoot_Melee", state);
                break;
            case Weapon.Pipe:
                MobController.Moving.MobAnimator.SetBool("Shoot_Melee_Slow", state);
                break;
            case Weapon.Gun:
            case Weapon.Revolver:
            case Weapon.Uzi:
                MobController.Moving.MobAnimator.SetBool("Shoot_Guns", state);
                break;
            case Weapon.Shotgun:
            case Weapon.TacticalShotgun:
            case Weapon.Rifle:
            case Weapon.Machinegun:
                MobController.Moving.MobAnimator.SetBool("Shoot_Rifles", state);
                break;
        } 
    }

	public bool Shoot () 
	{
        // Nothing fires without an owner, while the owner's IsHit is set, or when the game is
        // paused or won.
        if (MobController == null || MobController.Moving.IsHit || MonoBehaviourSingleton<GameplayController>.Instance.Pause || MonoBehaviourSingleton<GameplayController>.Instance.Victory)
        {
            return false;
        }

        raycastSource = MobController.transform.position + Vector3.up;

        switch (WeaponType)
        {
            case Weapon.Rifle:
            case Weapon.Machinegun:
                return ShootRifle();
            case Weapon.Shotgun:
            case Weapon.TacticalShotgun:
                return ShootShotgun();
            case Weapon.Gun:
            case Weapon.Revolver:
            case Weapon.Uzi:
                return ShootGun();
            case Weapon.Plank:
                return ShootMelee(false);
            case Weapon.Pipe:
                return ShootMelee(true);
                
        }

        return false;
	}

    public virtual bool ShootRifle()
    {
        if (FlashPrefab != null)
        {
            // The flash is cloned at the prefab's own pose and under its parent, so the prefab
            // serves as a positioned template.
            GameObject flash = (GameObject)Instantiate(FlashPrefab, FlashPrefab.transform.position, FlashPrefab.transform.rotation);
            flash.transform.parent = FlashPrefab.transform.parent;
            flash.SetActive(true);
        }

        RaycastHit hit;

        // The ray starts at raycastSource, but its direction runs from the aim solver's position
        // to the target; only the first collider within GlobalShootRange on ShootMask counts.
        if (Physics.Raycast(raycastSource, MobController.Target.position - MobController.Aim.solver.transform.position, out hit, Params.GlobalShootRange, MobController.ShootMask))
        {
           OnShootHitSuccess(hit);
        }

        if (Params.SoundEnabled)
        {
            PlayerController.Instance.Source.PlayOneShot(ShootSound);
        }

        if (!MobController.Moving.MobAnimator.GetBool("Shoot_Rifles"))
        {
            MobController.Moving.MobAnimator.SetBool("Shoot_Rifles", true);
        }

        return true;
    }
    public bool ShootShotgun()
    {
        if (FlashPrefab != null)
        {
            GameObject flash = (GameObject)Instantiate(FlashPrefab, FlashPrefab.transform.position, FlashPrefab.transform.rotation);
            flash.transform.parent = FlashPrefab.transform.parent;
            flash.SetActive(true);
        }

        RaycastHit hit;

        Vector3 aimDirection = (MobController.Target.position - raycastSource).normalized;

        // Each pellet casts its own ray, so one blast can hit several targets, or one target up to
        // five times.
        for (int counter = 0; counter < shotgunShots; counter++)
        {
            // Spread adds at most variance units sideways to an aim vector GlobalShootRange long,
            // so the cone is narrow: at a range of 50, a 1-unit offset is about 1.1 degrees.
            Vector3 direction = Spread(aimDirection, Params.GlobalShootRange, 1f);

            Debug.DrawRay(raycastSource, direction, Color.red, 0.1f);

            if (Physics.Raycast(raycastSource, direction.normalized, out hit, Params.GlobalShootRange, MobController.ShootMask))
            {
                OnShootHitSuccess(hit);
            }
        }

        if (WeaponType == Weapon.TacticalShotgun)
        {
            UpdateTacticalShotgunTimeToShoot();
        }

        if (Params.SoundEnabled)
        {
            PlayerController.Instance.Source.PlayOneShot(ShootSound);
        }

        MobController.Moving.MobAnimator.SetBool("Shoot_Rifles", true);

        return true;
    }
    public bool ShootGun()
    {
        if (FlashPrefab != null)
        {
            GameObject flash = (GameObject)Instantiate(FlashPrefab, FlashPrefab.transform.position, FlashPrefab.transform.rotation);
            flash.transform.parent = FlashPrefab.transform.parent;
            flash.SetActive(true);
        }

        RaycastHit hit;

        // Same ray rule as ShootRifle, but here the Shoot_Guns flag is set on every shot.
        if (Physics.Raycast(raycastSource, MobController.Target.position - MobController.Aim.solver.transform.position, out hit, Params.GlobalShootRange, MobController.ShootMask))
        {
            OnShootHitSuccess(hit);
        }

        if (Params.SoundEnabled)
        {
            PlayerController.Instance.Source.PlayOneShot(ShootSound);
        }

        MobController.Moving.MobAnimator.SetBool("Shoot_Guns", true);

        return true;
    }
    public bool ShootMelee(bool aoe)
    {
        // A melee swing happens only when the owner's height is within one unit of
        // PlayerController.Instance's, whoever the owner is.
        if (Mathf.Abs(MobController.CachedTransform.position.y - PlayerController.Instance.CachedTransform.position.y) > 1)
        {
            return false;
        }

        MobController.Moving.MobAnimator.SetBool(aoe ? "Shoot_Melee_Slow" : "Shoot_Melee", true);

        StartCoroutine(ShootMeleeDelayed(aoe));

        // Returning true starts the cooldown at once, even though the coroutine deals the damage
        // later.
        return true;
    }

    private IEnumerator ShootMeleeDelayed(bool aoe)
    {
        // The area swing (Pipe) waits 0.55 s before checking for hits, and the single-target swing
        // (Plank) waits 0.1 s.
        yield return new WaitForSeconds(aoe ? 0.55f : 0.1f);

        // The hit sphere sits half of ShootDirection along world z from the aim solver and has
        // radius 0.5 on MeleeMask.
        Vector3 forward = MobController.Aim.solver.transform.position +
                          new Vector3(0f, 0f, MobController.Moving.ShootDirection / 2);

        Collider[] colliders = Physics.OverlapSphere(forward, 0.5f, MobController.MeleeMask);

        if (colliders.Length == 0)
        {
            PlaySound(MissSound);

            yield break;
        }

        PlaySound(ShootSound);

        if (MacePoint != null)
        {
            ParticlesController.CreateEffectByName("Blood", MacePoint.position);
        }

        if (aoe)
        {

            for (int i = 0; i < colliders.Length; i++)
            {
                // Barrels are skipped; every other collider in range is expected to carry a
                // BaseMobController.
                if (!colliders[i].CompareTag("Barrel"))
                {
                    colliders[i].GetComponent<BaseMobController>().ReceiveDamage(this.Damage);
                }
            }
        }
        else
        {

            // The single-target swing hits only the nearest collider that is not a barrel.
            BaseMobController mob = FindClosestEnemy(colliders);

            if (mob != null)
            {
                mob.ReceiveDamage(this.Damage);
            }
        }

        
    }

    /// <summary>
    /// Distances are measured from the owner's position; a tie keeps the earlier collider, and null
    /// comes back when only barrels were found.
    /// </summary>
    private BaseMobController FindClosestEnemy(Collider[] colliders)
    {
        List<Vector3> positions = new List<Vector3>();
        List<Collider> candidates = new List<Collider>();
        
        Vector3 playerPosition = MobController.CachedTransform.position;

        foreach (var col in colliders)
        {
            if (col.CompareTag("Barrel"))
                continue;

            positions.Add(col.transform.position);
            candidates.Add(col);
        }

        if (positions.Count == 0)
        {
            return null;
        }

        int closestIndex = 0;
        float closestDistance = Vector3.Distance(playerPosition, positions[closestIndex]);

        for (int i = 1; i < positions.Count; i++)
        {
            float newDistance = Vector3.Distance(playerPosition, positions[i]);

            if (newDistance < closestDistance)
            {
                closestDistance = newDistance;
                closestIndex = i;
            }
        }

        return candidates[closestIndex].GetComponent<BaseMobController>();
    }

    private void PlaySound(AudioClip clip)
    {
        if (Params.SoundEnabled)
        {
            // Melee sounds play on the owner's AudioSource, while ranged shots use the player's
            // Source.
            MobController.audio.PlayOneShot(clip);
        }
    }

    public void OnShootHitSuccess(RaycastHit _hit)
    {
        Transform obj = _hit.transform;
        // Enemies and the player take damage whichever side fired.
        if (obj.CompareTag("Enemy") || obj.CompareTag("Player"))
        {
            obj.GetComponent<BaseMobController>().ReceiveDamage(Damage);
            ParticlesController.CreateEffectByPoint(_hit, true);
        }
        else if (obj.CompareTag("Barrel") && (MobController.GetType() == typeof(PlayerController)))
        {
            // Reached only when the shooter's exact type is PlayerController; a barrel hit by any
            // other mob falls through to the Asphalt effect.
            obj.GetComponent<ExplosiveBarrel>().TriggerExplosion();
            ParticlesController.CreateEffectByName("Metal", _hit.point);
        }
        else if (obj.CompareTag("Metal"))
        {
            ParticlesController.CreateEffectByName("Metal", _hit.point);
        }
        else
        {
            ParticlesController.CreateEffectByName("Asphalt", _hit.point);
        }
    }

    /// <summary>
    /// With the default five rounds, blasts one to four set a 0.5 s cooldown, and the fifth sets 3
    /// s and refills the count.
    /// </summary>
    private void UpdateTacticalShotgunTimeToShoot()
    {
        tacticalShotgunPatronsCurrent--;

        if (tacticalShotgunPatronsCurrent == 0)
        {
            TimeToShoot = 3f;

            ResetTacticalShotgun();
        }
        else
        {
            TimeToShoot = 0.5f;
        }
    }
    /// <summary>
    /// Crossing aim with a random unit vector gives a perpendicular vector of length up to 1, which
    /// is scaled by a random factor in 0..variance and added to aim stretched to distance.
    /// </summary>
    private Vector3 Spread(Vector3 aim, float distance, float variance)
    {
        aim.Normalize();
        Vector3 v;
        v = UnityEngine.Random.insideUnitSphere;
        v.Normalize();
        v = Vector3.Cross(aim, v);
        v *= UnityEngine.Random.Range(0f, variance);
        return aim * distance + v;
    }
    public void ResetTacticalShotgun()
    {
        tacticalShotgunPatronsCurrent = tacticalShotgunPatronsMax;
    }
}
