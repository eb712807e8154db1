/*
 * A key pickup. The first player contact flags the key as held, shows a message and then removes
 * the key.
 */
using UnityEngine;

public class Key : MonoBehaviour
{
    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Player"))
        {
            PlayerController.Instance.IsHoldingKey = true;
            PlayerController.Instance.PickItem();
            MonoBehaviourSingleton<UIMessage>.Instance.ShowMessage(true, true);
            // Removing the key makes sure the pickup runs only once.
            Destroy(gameObject);
        }
    }
}
