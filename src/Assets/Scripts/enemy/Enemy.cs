/*
 * Base behavior shared by enemy types. Awake caches the player, this Enemy component, the
 * Rigidbody2D and the Renderer. Each Update locks rotation and flips the sprite to face the
 * player. While touching the player, the enemy stops moving and deals enemyHITDamage at most once
 * per half second through a coroutine. dropXP spawns one random prefab from gameObjects.
 * Subclasses call base.Start and base.Update from their own methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
   
    [SerializeField]
    public List<GameObject> gameObjects;

    [SerializeField]
    public float enemyFIREDamage;

    [HideInInspector]
    public Rigidbody2D rigidbody2d;
    [HideInInspector]
    public Enemy enemy;
    [HideInInspector]
    public Player player;
    [SerializeField]
    bool isExplode;
    [SerializeField]
    public float enemySpeed = 3.6f;
    [SerializeField]
    public float enemyHITDamage = 3f;
    public bool isCanRoadTP = true;
    bool isCanHit = true;
    Health health;
    Renderer Renderer;    

    public void setIntensity()
    {
    }

    public void Awake()
    {
        player = FindAnyObjectByType<Player>();

        enemy = GetComponent<Enemy>();
        rigidbody2d = GetComponent<Rigidbody2D>();
        Renderer = GetComponent<Renderer>();

    }


    public void Start()
    {
    }
    public void Update()
    {

        setIntensity();
        zeroToVelocity();
        scaleEnemy(player.transform.position.x);
    }

    public void dropXP(Vector2 position)
    {
        if (gameObjects is null || gameObjects.Count == 0)
            return;

        System.Random r = new();
        // The upper bound is exclusive, so every entry in gameObjects can be chosen.
        int index = r.Next(0, gameObjects.Count);
        Instantiate(gameObjects[index],position,Quaternion.identity);
    }



    public void scaleEnemy(float scaleObjectX)
    {
        // Sign is 1 when the enemy is right of or level with the target x, and -1 when it is left.
        // For example, an enemy at 5 and a player at 2 gives an x scale of 1; any size on x
        // becomes 1.
        float sign = Mathf.Sign(transform.position.x - scaleObjectX);

        transform.localScale = new Vector3(sign, transform.localScale.y, transform.localScale.z);
    }
    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            rigidbody2d.linearVelocity = Vector3.zero;
            // Health is fetched again on every contact frame, so the coroutine damages whatever
            // player is touching now.
            health = collision.collider.GetComponent<Health>();

            if (isCanHit)
            {
                StartCoroutine(EnemyHitToPlayer());
            }
        }
    }

    public void zeroToVelocity()
    {
        rigidbody2d.angularVelocity = 0;
        rigidbody2d.angularDamping = 0;
        rigidbody2d.freezeRotation = true;
    }

    public System.Collections.IEnumerator EnemyHitToPlayer()
    {
        health.TakeDamage(enemyHITDamage);
        // isCanHit is cleared after the damage call, so OnCollisionStay2D starts no second hit
        // until 0.5 scaled seconds have passed.
        isCanHit = false;
        yield return new WaitForSeconds(.5f);
        isCanHit = true;
    }





    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.CompareTag("enemy"))
        {
            Vector2 normalized = other.GetContact(0).point - (Vector2)transform.position;
            normalized.Normalize();

        }
    }

    public bool getIsExplodeStatus()
    {
        return isExplode;   
    }
}
