/*
 * Destroys a scene object when something triggers it, with an explosion effect. A plain object
 * vanishes at once. A tower gets a two-stage blast and is replaced by a ruined-tower prefab.
 */
using UnityEngine;
using System.Collections;

public class DestroyableObject : InteractiveElement
{
    public bool IsTower;

    public override void TriggerInteraction()
    {
        if (IsTower)
        {
            StartCoroutine(DestroyTower());
        }
        else
        {
            DestroyDefault();
        }
    }

    void DestroyDefault()
    {
        ParticlesController.CreateEffectByName("Grenade_Explosion", transform.position);
        Destroy(gameObject);
    }

    /// <summary>
    /// The position is read before the destroy so it stays valid for the second blast and for
    /// placing the ruin.
    /// </summary>
    IEnumerator DestroyTower()
    {
        Vector3 pos = transform.position;

        ParticlesController.CreateEffectByName("TowerExplosion", pos);
        yield return new WaitForSeconds(0.2f);
        // The second blast is 0.2 s later and 3 units lower, so it spreads down the tower's
        // height.
        ParticlesController.CreateEffectByName("TowerExplosion", pos - Vector3.up * 3f);
        Destroy(gameObject);

        // Destroy takes effect only at the end of the frame, so this coroutine still runs on. It
        // places the ruin 2.4 units below the tower, tilted -90 degrees on X.
        Instantiate(Resources.Load("Env/TowerRuined"), pos - new Vector3(0f, 2.4f, 0f), Quaternion.Euler(-90f, 0f, 0f));

        yield return null;
    }
}
