/*
 * A box hanging from a joint object. Triggering it disables the joint so the box falls. For the
 * next two seconds any enemy it hits takes 1000 damage. After that the script removes itself, so
 * later contacts do no harm.
 */
using UnityEngine;
using System.Collections;

public class FallingBox : InteractiveElement {
    public GameObject Joint;

    public override void TriggerInteraction()
    {
        Joint.SetActive(false);
        StartCoroutine(DestroyScript());
    }

    void OnCollisionEnter(Collision collision)
    {
        Collider collider = collision.collider;
        if (collider.CompareTag("Enemy"))
        {
            // The damage is far above normal hits, so a falling box is meant to kill outright.
            collider.GetComponent<EnemyController>().ReceiveDamage(1000f);
        }
    }

    IEnumerator DestroyScript()
    {
        yield return new WaitForSeconds(2f);
        // Only this component is destroyed, not the box, so the box stays in the scene as a prop.
        Destroy(this);
    }
}
