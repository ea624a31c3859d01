/*
 * A pickup projectile that, on hitting a "Player"-tagged object with Health, heals it by that
 * Health's healthDiskHealth and destroys itself.
 */
using UnityEngine;

public class HealAmmo : allyAmmo
{
    void Start()
    {

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            Health health = collision.collider.GetComponent<Health>();
            if (health != null)
            {
                health.getHeal(health.healthDiskHealth);
                Destroy(gameObject);
            }
        }
    }
}
