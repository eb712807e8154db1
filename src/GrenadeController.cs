/*
 * Live grenade: counts TimeToExplode down each frame and explodes when it reaches zero or when it
 * touches an Enemy-tagged collider. Explode spawns the effect, damages every Enemy in
 * ExplosionRadius that has a BaseMobController, sets off Barrel-tagged objects, then destroys
 * itself.
 */
using UnityEngine;

public class GrenadeController : MonoBehaviour
{
    public float TimeToExplode;
    public float ExplosionRadius;
    public float Damage;
    public PlayerController Player;
	public AudioClip Bum;

    public void OnCollisionEnter(Collision _col)
    {
        if (_col.gameObject.CompareTag("Enemy"))
        {
            Explode();
        }
    }

    public void Update()
    {
        TimeToExplode -= Time.deltaTime;
        if (TimeToExplode <= 0)
        {
            Explode();
        }
    }

    public void Explode()
    {
        ParticlesController.CreateEffectByName("Grenade_Explosion", transform.position);
        var _targets = Physics.OverlapSphere(transform.position, ExplosionRadius);
        foreach (var _target in _targets)
        {
            if (_target.CompareTag("Enemy"))
            {
                BaseMobController _mob = _target.GetComponent<BaseMobController>();
                if (_mob != null)
                {
                    _mob.ReceiveDamage(Damage);
                }
            }            
            else if (_target.CompareTag("Barrel"))
            {
                // Barrel-tagged colliders are expected to carry an ExplosiveBarrel.
                _target.GetComponent<ExplosiveBarrel>().TriggerExplosion();
            }
        }
        // Player is assigned by LaunchGrenade; clearing its Grenade reference lets the player
        // launch the next one.
        if (Player != null)
        {
            ParticlesController.Instance.audio.PlayOneShot(Bum);
            Player.Grenade = null;
        }
        Destroy(gameObject);
    }
}
