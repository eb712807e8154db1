/*
 * Gates that let the player end the level while holding the key. Entering marks the exit goal as
 * reached. If that completes victory at once, the gate animation and the end-of-level movement are
 * started.
 */
using UnityEngine;

public class Gates : MonoBehaviour
{
    public EndLevelMovement EndLevelMovement;

    public Animation Animation;

    // Use this for initialization
    void Start()
    {
        // The end movement stays off until the player gets through the gates.
        EndLevelMovement.enabled = false;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Player"))
        {
            if (PlayerController.Instance.IsHoldingKey)
            {
                MonoBehaviourSingleton<GameplayController>.Instance.ReachedExitArea(true);
                // CheckVictory sets Victory synchronously inside ReachedExitArea, so this check
                // sees the result of the call just made.
                if (MonoBehaviourSingleton<GameplayController>.Instance.Victory)
                {
                    if (EndLevelMovement != null && Animation != null)
                    {
                        EndLevelMovement.enabled = true;
                        Animation.Play();
                    }
                }
            }

        }
    }
}
