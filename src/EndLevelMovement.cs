using UnityEngine;

/// <summary>
/// On the gate: while enabled it walks the player out through it.
/// </summary>
public class EndLevelMovement : MonoBehaviour
{
    public Vector3 Direction = new Vector3(1, 0, 0);

    void Update()
    {
        PlayerController.Instance.Moving.Direction = Direction;
    }
}
