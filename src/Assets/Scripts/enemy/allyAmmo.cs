/*
 * An ally bullet that destroys itself after 15 seconds, or earlier when it hits an enemy-tagged
 * collider with Health and applies its damage.
 */
using UnityEngine;

public class allyAmmo : MonoBehaviour
{
    ForceMode2D forceMode2D;

    Collider2D selfCollider;
    Collider2D targetCollisin;
    [SerializeField]
    public float damage = 5;


    private void Start()
    {
        Destroy(gameObject, 15f);
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("enemy"))
        {
            targetCollisin = collision.collider;

            // A hit on an enemy without Health leaves the bullet in place.
            if (collision.collider.GetComponent<Health>() is Health health)
            {
                health.TakeDamage(damage);
                Destroy(gameObject);
            }
        }
    }

}
