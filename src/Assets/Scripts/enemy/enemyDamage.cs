/*
 * An enemy projectile that damages the player's Health on contact and destroys itself; any other
 * collision schedules its removal 15 seconds later.
 */
using UnityEngine;

public class enemyDamage : MonoBehaviour
{
    [SerializeField]
    float damage = 5;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            if (collision.collider.GetComponent<Health>() is Health health)
            {
                health.TakeDamage(damage);
                Destroy(gameObject);
            }
        }
        Destroy(gameObject, 15f);
    }
}
