using UnityEngine;
using RootMotion.FinalIK;

/// <summary>
/// A character that fights: health, the weapon it holds, and death.
/// </summary>
public class BaseMobController : MonoBehaviour
{
    #region FIELDS

    public float Health;
    public float MaxHealth = 100;
    public bool IsDead;
    public bool IsPicking;

    public MovingController Moving;
    public AimIK Aim;
    public Transform Target;

    public LayerMask ShootMask;
    public LayerMask MeleeMask;

    public WeaponController Weapon;

    public System.Action OnCharacterDeath;

    [HideInInspector]
    public Transform CachedTransform;

    #endregion

    #region UNITY_METHODS

    public virtual void Awake()
    {
        CachedTransform = transform;
    }

    public virtual void Start()
    {
        Health = MaxHealth;
        SubscribeToWeapon();
    }

    public virtual void Update()
    {
        // WeaponController.PostUpdate is not a Unity message, so the holder drives it.
        if (Weapon != null)
        {
            Weapon.PostUpdate();
        }
    }

    #endregion

    #region HEALTH

    /// <summary>
    /// Returns whether the mob is dead. A dead mob takes no more damage and dies only once.
    /// </summary>
    public virtual bool ReceiveDamage(float damage)
    {
        if (IsDead) return true;

        Health -= damage;
        Moving.PlayHit();

        if (Health <= 0)
        {
            IsDead = true;
            Moving.IsDead = true;
            // The body no longer blocks shots, blasts or triggers.
            Moving.Controller.enabled = false;
            if (Weapon != null)
            {
                Weapon.IsShooting = false;
            }
            if (OnCharacterDeath != null)
            {
                OnCharacterDeath();
            }
        }

        return IsDead;
    }

    #endregion

    #region WEAPON

    public void SubscribeToWeapon()
    {
        Weapon.OnShoot += Weapon.Shoot;
    }

    public void UnsubscribeFromWeapon()
    {
        Weapon.OnShoot -= Weapon.Shoot;
    }

    #endregion
}
