/*
 * Player character built on BaseMobController. Awake publishes the static Instance, and each frame
 * eases the health bar, steers the aim Target and animates the points counter. Item pickup is
 * split in two. PickItem records passedItem, turns aim IK and animator layer 1 off, and fires the
 * PickItem trigger. PickItemEnded turns them back on and applies the item, equipping weapons
 * through SetWeapon. Grenades go LaunchGrenade then ThrowGrenade, with GrenadeController clearing
 * Grenade on explosion; weapon drops go StartDropWeapon then DropWeapon.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : BaseMobController
{
    #region FIELDS

    public static PlayerController Instance;

    #region PUBLIC

    public Transform MainCamera;

    public delegate void OnSomethingChangedDelegate();

    /// <summary>
    /// Raised when a pickup or drop starts, and when PickItemEnded finishes.
    /// </summary>
    public OnSomethingChangedDelegate OnWeaponChangeStarted;
    public OnSomethingChangedDelegate OnWeaponChangeFinished;

    #region TARGET_MOVING

    public float Angle;
    public Transform WeaponAnchor;

    public float Angle2;
    public float TargetDamp;

    public float NeedAngle;
    public float OldAngle;

    public float MinAngle;
    public float MaxAngle;

    public float DistanceTarget;
    public float HeightTargetDelta;

    #endregion

    #region HEALTH

    public UIProgressBar HealthBar;
    /// <summary>
    /// Health value shown by the bar, trailing the real Health.
    /// </summary>
    public float TemporaryHealth;

    #endregion

    #region STARS

    public int CollectedStars;
    public int StarsOnLevel;
    public UILabel StarsText;
    public float Points;
    public float StartPoints;
    public float ShowPoints;
    public float DeltaTimeToShowPoints;
    public float TimeToShowPoints;
    public UILabel PointsText;
    public AudioSource Source;

    #endregion

    #region GRENADE_LAUNCHER

    public GameObject GrenadePrefab;
    public GameObject Grenade;
    public Transform GrenadePoint;

    /// <summary>
    /// Set to 0 in Start, raised by picking Grenade items, and spent by LaunchGrenade.
    /// </summary>
    public int GrenadesAmount;

    #endregion

    public List<WeaponObject> Weapons;
    public bool IsHoldingKey;

    public float ThrowForce;

    #endregion

    #region PRIVATE

    #endregion

    #endregion

    public bool IsShooting
    {
        get { return Weapon.IsShooting; }
        set { Weapon.IsShooting = value;  }
    }

    #region UNITY_METHODS

    public override void Awake()
    {
        base.Awake();
        Instance = this;
        IsPicking = false;
    }

    public override void Start()
    {
        base.Start();
        TemporaryHealth = Health;

        if (StarsText != null)
        {
            StarsText.text = string.Format("{0}/{1}", CollectedStars, StarsOnLevel);
        }
        GrenadesAmount = 0;

        SetWeapon(global::Weapon.Plank);
    }

    public override void Update()
    {
        // Runs before the dead and pause check, so the bar keeps settling. The factor deltaTime*5
        // closes about 8% of the gap per frame at 60 fps.
        TemporaryHealth = Mathf.Lerp(TemporaryHealth, Health, Time.deltaTime * 5);
        HealthBar.value = TemporaryHealth / MaxHealth;

        if (IsDead || GameplayController.Instance.Pause) return;

        base.Update();

        #region Rotate Shoot Target

        // Folds Angle into -90..90 by mirroring about ±90: 120 becomes 60 and -100 becomes -80.
        // The result is then clamped to MinAngle..MaxAngle.
        if ((Angle < -90) || (Angle > 90)) Angle = Angle - (Angle - Mathf.Sign(Angle) * 90) * 2;

        NeedAngle = Mathf.Clamp(Angle, MinAngle, MaxAngle);

        Quaternion AngleRotation = Quaternion.Euler(new Vector3(NeedAngle, CachedTransform.localEulerAngles.y, 0));

        // Target eases toward a point DistanceTarget ahead of WeaponAnchor, pitched by NeedAngle
        // and turned by the body's yaw.
        Target.position = Vector3.Lerp(Target.position, AngleRotation * (new Vector3(0, 0, DistanceTarget)) + WeaponAnchor.position, Time.deltaTime * TargetDamp);
        #endregion


        // AddPoints restarts this timer, and the counter glides from the shown value to Points
        // over TimeToShowPoints seconds.
        if (DeltaTimeToShowPoints < TimeToShowPoints)
        {
            DeltaTimeToShowPoints += Time.deltaTime;
            ShowPoints = Mathf.Lerp(StartPoints, Points, DeltaTimeToShowPoints / TimeToShowPoints);
        }
        if (PointsText != null) PointsText.text = "Points: " + ShowPoints.ToString("f0");
    }

    public override bool ReceiveDamage(float _damage)
    {
        return base.ReceiveDamage(_damage);
    }

    public void CollectStar()
    {
        CollectedStars++;        
        // A star only plays the pickup animation; no item is applied when it ends.
        PickItem(); //Picking star event
        AddPoints(1);
    }

    #endregion

    public void AddPoints(float _count)
    {
        DeltaTimeToShowPoints = 0;
        Points += _count;
        StartPoints = ShowPoints;
    }

    /// <summary>
    /// Launch a grenade
    /// </summary>
    public void LaunchGrenade()
    {
        // Only one grenade may be held or in flight; GrenadeController.Explode sets Grenade back
        // to null.
        if (Grenade != null) return;
        if (GrenadesAmount <= 0) return;
        GrenadesAmount--;
        Grenade = (GameObject)GameObject.Instantiate(GrenadePrefab, GrenadePoint.position, GrenadePoint.rotation);
        // Parented to GrenadePoint so it follows the hand until ThrowGrenade detaches it.
        Grenade.transform.parent = GrenadePoint;
        Grenade.GetComponent<GrenadeController>().Player = this;
        Moving.MobAnimator.SetTrigger("Grenade");
    }

    public void ThrowGrenade()
    {
        if (Grenade == null) return;
        Grenade.transform.parent = null;
        Grenade.rigidbody.isKinematic = false;
        // The offset is not normalised, so the impulse grows with the distance to Target: 4 units
        // and ThrowForce 2 give an impulse of 8.
        Grenade.rigidbody.AddForce((Target.position - Aim.solver.transform.position) * ThrowForce, ForceMode.Impulse);
    }

    void OnTriggerEnter(Collider other)
    {
		if (other.CompareTag ("YouDied")) 
		{
			ReceiveDamage(PlayerController.Instance.MaxHealth);
		}
		else if (other.CompareTag("DifficultyRaise"))
		{
			// Difficulty markers count only in Time mode and are destroyed so each one raises
			// difficulty once.
			if (Params.GameMode == Mode.Time)
			{
				Destroy(other.gameObject);
				SpawnSystem.Instance.Difficulty++;
			}
		}
		else if (other.CompareTag("Bracelet"))
		{
			CollectStar();
			GameplayController.Instance.ItemCollected();
			Destroy(other.gameObject);
		}
    }

	public void OnCollisionEnter(Collision collision)
	{
		if (collision.collider.CompareTag ("YouDied"))
		{
			ReceiveDamage(PlayerController.Instance.MaxHealth);
		}
	}

    #region PICK_GUN

    /// <summary>
    /// Item waiting to be applied by PickItemEnded, which resets it to None afterwards.
    /// </summary>
    Weapon passedItem;

    public void PickItem(Weapon item)
    {
		// A pickup during the animation is ignored; DropItem retries it once the animation is
		// over.
		if(IsPicking) return;
        if (item == global::Weapon.Health)
        {
            float _healAmount = PlayerController.Instance.MaxHealth - PlayerController.Instance.Health;
            // Health is restored at once, before the animation, by a quarter of what is missing:
            // MaxHealth 100 and Health 60 give 70.
            Health += _healAmount * 0.25f;
        }
        
        passedItem = item;
        PickItem();
    }

    public void PickItem()
    {
        if (OnWeaponChangeStarted != null)
        {
            OnWeaponChangeStarted();
        }
        // Aim IK and animator layer 1 are turned off so the pickup animation plays unblended;
        // PickItemEnded restores both.
        Aim.solver.IKPositionWeight = 0f;

        Moving.MobAnimator.SetLayerWeight(1, 0f);

        Moving.MobAnimator.SetTrigger("PickItem");
        IsPicking = true;
    }

    public void PickItemEnded()
    {
        if (IsDead) return;

        Aim.solver.IKPositionWeight = 1f;

        Moving.MobAnimator.SetLayerWeight(1, 1f);

        IsPicking = false;

        // Weapons are equipped. The other items only restore the current weapon's aim weight,
        // replacing the full weight set above, and Grenade also adds one to the stock.
        switch (passedItem)
        {
            case global::Weapon.Plank:
            case global::Weapon.Pipe:
            case global::Weapon.Gun:
            case global::Weapon.Revolver:
            case global::Weapon.Shotgun:
            case global::Weapon.TacticalShotgun:
            case global::Weapon.Uzi:
            case global::Weapon.Rifle:
            case global::Weapon.Machinegun:
                //On pick
                SetWeapon(passedItem);
                break;
            case global::Weapon.Health:
                if (Weapon != null) Aim.solver.SetIKPositionWeight(Weapon.AimWeight);
                break;
            case global::Weapon.Grenade:
                Instance.GrenadesAmount++;
                if (Weapon != null) Aim.solver.SetIKPositionWeight(Weapon.AimWeight);
                break;
            case global::Weapon.None:
                if (Weapon != null) Aim.solver.SetIKPositionWeight(Weapon.AimWeight);
                break;
        }
        passedItem = global::Weapon.None;

        if (OnWeaponChangeFinished != null)
        {
            OnWeaponChangeFinished();
        }
    }

    void SetWeapon(Weapon weapon)
    {
        // Shooting state is read before unsubscribing so it carries over to the new weapon.
        bool _isShooting = Weapon != null && Weapon.IsShooting;
        if (Weapon != null)
        {
            Weapon.IsShooting = false;
            UnsubscribeFromWeapon();
        }
        // Only the WeaponObject whose controller matches the type stays active and becomes Weapon;
        // all others are hidden.
        foreach (var weaponObj in Weapons)
        {
            if (weaponObj.Controller.WeaponType == weapon)
            {
                weaponObj.GameObject.SetActive(true);
                Weapon = weaponObj.Controller;
                Aim.solver.SetIKPositionWeight(weaponObj.Controller.AimWeight);
            }
            else
            {
                weaponObj.GameObject.SetActive(false);
            }
        }
        Weapon.IsShooting = _isShooting;
        Weapon.ResetTacticalShotgun();
        SubscribeToWeapon();
        SetIdleAnimation();
    }

    #endregion

    #region DROP_GUN

    public void StartDropWeapon()
    {
        if (OnWeaponChangeStarted != null)
        {
            OnWeaponChangeStarted();
        }

        // Movement is zeroed so the character stands still for the drop animation, and the
        // animator's WeaponType is set to 0.
        Aim.solver.IKPositionWeight = 0f;
        Moving.MovingDirection = Vector3.zero;
        Moving.Direction = Vector3.zero;

        Moving.MobAnimator.SetLayerWeight(1, 0f);

        Moving.MobAnimator.SetTrigger("DropItem");
        Moving.MobAnimator.SetInteger("WeaponType", 0);
    }

    public void DropWeapon()
    {
        if (Weapon != null)
        {
            WeaponController _weapon = Weapon;
            _weapon.transform.parent = null;
            // The weapon is detached and cleared, then given an enabled collider and a Rigidbody
            // so the dropped weapon falls freely.
            Weapon = null;

            _weapon.Collider.enabled = true;

            _weapon.Collider.gameObject.AddComponent<Rigidbody>();
        }
    }

    #endregion

    void SetIdleAnimation()
    {
        Moving.MobAnimator.SetInteger("WeaponType", (int)Weapon.MoveType);
    }

    /// <summary>
    /// Registers the grenade and jump UI buttons each time the component is enabled.
    /// </summary>
    void OnEnable()
    {
        UIElementsGame.Instance.ButtonGrenade.onClick.Add(new EventDelegate(LaunchGrenade));
        UIElementsGame.Instance.ButtonJump.GetComponent<UIEventTrigger>().onPress.Add(new EventDelegate(Moving.StartJump));
    }
}

/// <summary>
/// Pairs a weapon's scene object, which SetWeapon shows or hides, with its controller.
/// </summary>
[System.Serializable]
public class WeaponObject
{
    public GameObject GameObject;
    public WeaponController Controller;
}
