/*
 * When an enemy with its explode flag set collides with this object, the enemy is destroyed and
 * four projectiles are fired from this position: up, down, left and right, at projectileSpeed.
 */
using UnityEngine;

public class ExploderTrigger : MonoBehaviour
{
    [SerializeField]
    float projectileSpeed;
    Vector2[] directions = { Vector2.up, Vector2.down, Vector2.left, Vector2.right };
    [SerializeField]
    GameObject prefabprojectile;


    private void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.CompareTag("enemy") && other.gameObject.GetComponent<Enemy>().getIsExplodeStatus() )
            {
            Destroy(other.gameObject);
            foreach (var item in directions)
                {
                // The velocity is set through GetComponent, so each spawned prefab needs a
                // Rigidbody2D on its root.
                Rigidbody2D rb = Instantiate(prefabprojectile, transform.position, Unity.Mathematics.quaternion.identity).GetComponent<Rigidbody2D>();
                    rb.linearVelocity = item * projectileSpeed;
                Debug.Log(item);
                }
            }
    }

}
