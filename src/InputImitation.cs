using UnityEngine;

public class InputImitation : MonoBehaviour
{
    public MovingController Moving;

    #region UNITY_METHODS

    void Awake()
    {
        // Destroy(this) removes only this component, not its GameObject.
        Destroy(this);
    }

    void Start()
    {
        // Overwrites any inspector value with the player's MovingController;
        // PlayerController.Instance is set in that class's Awake.
        Moving = PlayerController.Instance.Moving;
    }

    public void Update()
    {
        if (GameplayController.Instance.Pause)  return;

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Moving.StartJump();
        }
        if (Input.GetKeyDown(KeyCode.LeftAlt))
        {
            PlayerController.Instance.PickItem(Weapon.Health);
        }
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D))
        {
            // Each axis is the difference of two keys, so opposite keys cancel. W+D gives (1,0,1),
            // while A+D gives x 0. MovingController later turns this vector into world movement.
            Moving.Direction = new Vector3((Input.GetKey(KeyCode.D) ? 1 : 0) - (Input.GetKey(KeyCode.A) ? 1 : 0), 0, (Input.GetKey(KeyCode.W) ? 1 : 0) - (Input.GetKey(KeyCode.S) ? 1 : 0));
        }

        if (Input.GetKeyDown(KeyCode.Minus))
        {
            PlayerController.Instance.ReceiveDamage(PlayerController.Instance.MaxHealth);
        }

        if (Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.S) || Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.D))
        {
            // Releasing any one of the keys zeroes Direction even if another is still held; the
            // held key restores it on the next frame through the branch above.
            Moving.Direction = Vector3.zero;
        }

        // The else-if chain handles at most one digit per frame, lower keys first.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            PlayerController.Instance.PickItem(Weapon.Plank);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            PlayerController.Instance.PickItem(Weapon.Pipe);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            PlayerController.Instance.PickItem(Weapon.Gun);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            PlayerController.Instance.PickItem(Weapon.Revolver);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            PlayerController.Instance.PickItem(Weapon.Shotgun);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            PlayerController.Instance.PickItem(Weapon.TacticalShotgun);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            PlayerController.Instance.PickItem(Weapon.Uzi);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            PlayerController.Instance.PickItem(Weapon.Rifle);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            PlayerController.Instance.PickItem(Weapon.Machinegun);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            PlayerController.Instance.StartDropWeapon();
        }
    }

    void OnGUI()
    {

    }

    #endregion
}
