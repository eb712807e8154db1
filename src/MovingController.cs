/*
 * Moves a character through a CharacterController from the input vector Direction and turns its
 * body by the sign of ShootDirection. Update first runs MovingHandling unless dead; it turns input
 * into velocity, applies jump and gravity, and calls Move. The facing and animator-blend step is
 * skipped after victory or while the controller is disabled. PlayHit starts the hit animation and
 * sets IsHit, which blocks StartJump until LateUpdate sees animator layer 3 leave its Hit state.
 */
using UnityEngine;

public class MovingController : MonoBehaviour
{
    public Animator MobAnimator;
    public CharacterController Controller;
	[HideInInspector]
	Transform CachedTransform;

    /// <summary>
    /// Dead zone on the world X velocity: values strictly between -ThresholdX and ThresholdX become
    /// zero.
    /// </summary>
    public float ThresholdX;
    public Vector3 Direction;
    public Vector3 MovingDirection;
    public float Speed;

    public float ShootDirection;

    public float AirTime;
    public float JumpPower;

    public bool IsJump = false;
    public bool IsHit = false;
    public bool IsDead = false;

    public Vector3 DeltaAngle;

    /// <summary>
    /// Vertical velocity divided by Speed, so the airborne branch can rebuild the vector and
    /// multiply by Speed again. With Speed 5, a y of -2 is stored as -0.4 and comes back as -2 the
    /// next frame.
    /// </summary>
    public float OldDirectionY;
    public float OldPositionY;
    public bool IsGrounded;
    public LayerMask NonPlayerMask;
    public bool IsOnTower;

    public static int HitLayer_Hit = Animator.StringToHash("HitLayer.Hit");
    public static int ShootLayer_Grenade = Animator.StringToHash("ShootLayer.Grenade");

    #region PUBLIC_METHODS

    public void Awake()
    {
        CachedTransform = transform;
    }

    public void StartJump()
    {
        if (!IsHit)
        {
            IsJump = true;
        }
    }

    #endregion

    #region UNITY_METHODS

    public void Update()
    {
        if (!IsDead)
        {
            MovingHandling();
        }

        if (GameplayController.Instance.Victory || !Controller.enabled) return;

        if (!IsDead)
        {
            ShootingMovingDirection();
        }
    }

    void ShootingMovingDirection()
    {
        if ((Direction.x != 0) || (Direction.z != 0))
        {
            if (ShootDirection > 0.1f)
            {
                CachedTransform.localEulerAngles = new Vector3(0, 0, 0) + DeltaAngle;
                MobAnimator.SetFloat("Horizontal", -Direction.z);
                MobAnimator.SetFloat("Vertical", Direction.x);
            }
            else if (ShootDirection < -0.1f)
            {
                // Facing 180 mirrors the local frame, so the blend values flip sign to keep the
                // animation matched to the movement.
                CachedTransform.localEulerAngles = new Vector3(0, 180, 0) + DeltaAngle;
                MobAnimator.SetFloat("Horizontal", Direction.z);
                MobAnimator.SetFloat("Vertical", -Direction.x);
            }
            else
            {
                CachedTransform.localEulerAngles = new Vector3(0, 0, 0) + DeltaAngle;
                MobAnimator.SetFloat("Horizontal", -Direction.z);
                MobAnimator.SetFloat("Vertical", Direction.x);
            }
        }
        else
        {
            if (ShootDirection > 0.1f)
            {
                CachedTransform.localEulerAngles = new Vector3(0, 0, 0) + DeltaAngle;
            }
            else if (ShootDirection < -0.1f)
            {
                CachedTransform.localEulerAngles = new Vector3(0, 180, 0) + DeltaAngle;
            }
            MobAnimator.SetFloat("Horizontal", 0);
            MobAnimator.SetFloat("Vertical", 0);
        }

    }

    void MovingHandling()
    {
        if (Controller.isGrounded)
        {
            // Input is rotated into world axes: D (x 1) moves along +Z, and W (z 1) moves along
            // -X.
            MovingDirection = new Vector3(-Direction.z, 0, Direction.x);
            MovingDirection *= Speed;

            // AirTime is still positive on the landing frame, so a jump queued in the air is
            // cleared below instead of firing.
            if (IsJump && AirTime <= 0)
            {
                RaycastHit hit;
                float jumpPower = JumpPower;

                // A ceiling within 3.5 units scales the jump linearly; a hit at 1.75 gives half of
                // JumpPower.
                float gap = 3.5f;
                if (Physics.Raycast(CachedTransform.position, Vector3.up, out hit, 100, NonPlayerMask))
                {
                    if (hit.distance < gap)
                    {
                        jumpPower *= hit.distance / gap;
                    }
                }
                MovingDirection.y += jumpPower;
                MobAnimator.SetBool("Jump", true);
            }

            if (AirTime > 0)
            {
                AirTime = 0;
                MobAnimator.SetBool("Jump", false);
                IsJump = false;
            }
        }
        else
        {
            MovingDirection = new Vector3(-Direction.z, OldDirectionY, Direction.x);
            MovingDirection *= Speed;

            AirTime += Time.deltaTime;
        }

        // Gravity is added in both branches, so a grounded character keeps a small downward move
        // each frame.
        MovingDirection.y += Physics.gravity.y * Time.deltaTime;
        OldDirectionY = MovingDirection.y / Speed;

        if (MovingDirection.x < ThresholdX)
        {
            if (MovingDirection.x > -ThresholdX)
            {
                MovingDirection = new Vector3(0, MovingDirection.y, MovingDirection.z);
            }
        }

        Controller.Move(MovingDirection * Time.deltaTime);    
    }

    public void LateUpdate()
    {
        if (IsDead) return;

        if (IsHit)
        {
            if (MobAnimator.GetCurrentAnimatorStateInfo(3).nameHash != HitLayer_Hit)
            {
                IsHit = false;
            }
            return;
        }

    }
    #endregion

    public void PlayHit()
    {
        if (MobAnimator.GetCurrentAnimatorStateInfo(3).nameHash != HitLayer_Hit)
        {
            MobAnimator.SetTrigger("Hit");
            IsHit = true;
        }
    }
}
