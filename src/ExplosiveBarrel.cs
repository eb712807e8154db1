/*
 * A barrel that, once triggered, explodes after half a second. It damages mobs within its radius
 * and sets off nearby barrels in a chain. It also fires its linked interactive elements, plays its
 * sound and then removes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ExplosiveBarrel : MonoBehaviour
{
    public List<InteractiveElement> Elements;

    public AudioClip Bum;

    private float radius = 3f;
    private float damage = 50f;

    // Use this for initialization
    private void Awake()
    {
        // The "Barrel" tag is how other barrels' blasts find this one and chain into it.
        tag = "Barrel";
        gameObject.layer = LayerMask.NameToLayer("Enemy");
    }

    public void TriggerExplosion()
    {
        StartCoroutine(DelayExplosion());
        
    }

    IEnumerator DelayExplosion()
    {
        // Each barrel waits 0.5 s, so a chain spreads outward one step at a time rather than all
        // in one frame.
        yield return new WaitForSeconds(0.5f);

        ParticlesController.CreateEffectByName("Grenade_Explosion", transform.position);

        // Every collider within 3 units is checked. Enemy- and Player-tagged ones take 50 damage,
        // but only if they have a BaseMobController.
        foreach (Collider _col in Physics.OverlapSphere(transform.position, radius))
        {
            if (_col.CompareTag("Enemy") || _col.CompareTag("Player"))
            {
                BaseMobController _mob = _col.GetComponent<BaseMobController>();
                if (_mob != null)
                {
                    _mob.ReceiveDamage(damage);
                }
            }
            else if (_col.CompareTag("Barrel"))
            {
                _col.GetComponent<ExplosiveBarrel>().TriggerExplosion();
            }
        }

        foreach (InteractiveElement element in Elements)
        {
            // Each linked element is fired once per explosion, for example to drop a box or
            // destroy a tower.
            element.TriggerInteraction();
        }

        if (Bum != null)
        {
            // The clip plays on the particle controller's audio source, not on this barrel, so the
            // sound goes on after the barrel is destroyed.
            MonoBehaviourSingleton<ParticlesController>.Instance.audio.PlayOneShot(Bum);
        }

        Destroy(gameObject);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(0.3f, 1, 1, 0.3f);
        // Shows the blast radius in the editor as a translucent cyan sphere.
        Gizmos.DrawSphere(transform.position, radius);
    }
}
