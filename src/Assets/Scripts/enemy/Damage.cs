/*
 * A player projectile: when it hits an enemy-tagged collider that has Health, it applies the
 * player's damage and destroys itself.
 */
using UnityEngine;

public class Damage : MonoBehaviour
{
    Player playerScript;

    float damage;
    Enemy enemy;
    private void Awake()
    {
        playerScript = FindAnyObjectByType<Player>();
        // This is read once in Awake, so later changes to playerDamage do not affect this
        // projectile.
        damage = playerScript.playerDamage;

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("enemy"))
        {
            if (collision.collider.GetComponent<Health>() is Health health)
            {
                health.TakeDamage(damage);
                Destroy(gameObject);
            }
        }
    }




}
