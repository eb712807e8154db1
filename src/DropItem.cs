/*
 * Pickup trigger for a dropped item. When the player touches it, the item is handed to
 * PlayerController.PickItem and the object is destroyed, except that Health stays on the ground
 * while the player is at full health. If the player is already in a pickup animation, a coroutine
 * retries once per second, and OnTriggerExit stops it.
 */
using UnityEngine;
using System.Collections;

public class DropItem : MonoBehaviour
{
    public Weapon ItemType;

    private bool isChecking;

    private IEnumerator checkPlayerRoutine;

    void OnTriggerEnter(Collider collider)
    {
        if (!collider.CompareTag("Player")) return;

        if (PlayerController.Instance.IsPicking)
        {
            // The routine is stored so OnTriggerExit can stop this exact instance.
            checkPlayerRoutine = CheckPlayer(collider);
            StartCoroutine(checkPlayerRoutine);
            return;
        }

        if (ItemType != Weapon.None)
        {

            if (ItemType == Weapon.Health)
            {
                // A full-health player leaves the health pack in place; a running retry coroutine
                // keeps polling meanwhile.
                if (PlayerController.Instance.Health < PlayerController.Instance.MaxHealth)
                {
                    PlayerController.Instance.PickItem(ItemType);
                    Destroy(gameObject);
                }
            }
            else
            {
                PlayerController.Instance.PickItem(ItemType);
                Destroy(gameObject);
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (!collider.CompareTag("Player") || checkPlayerRoutine == null) return;

        StopCoroutine(checkPlayerRoutine);
        isChecking = false;
    }

    /// <summary>
    /// Re-enters OnTriggerEnter with the player's collider whenever picking has ended, until the
    /// object is destroyed or the player leaves.
    /// </summary>
    IEnumerator CheckPlayer(Collider playerCollider)
    {
        isChecking = true;
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (!PlayerController.Instance.IsPicking)
            {
                OnTriggerEnter(playerCollider);
                continue;
            }
        }
    }
}
