/*
 * Lets an enemy fire at the player. Within fireRange, it stops the parent Enemy's movement, sets
 * the parent animator's isFire flag and, when it is not cooling down, fires a projectile aimed at
 * the player's current position. Outside the range, movement resumes and isFire clears.
 */
using System.Collections;
using UnityEngine;

public class enemyShooter : MonoBehaviour
{
    [SerializeField]
    GameObject firePrefab;
    [SerializeField]
    float fireSpeed = 5f;
    [SerializeField]
    float timeToNextFire;
    [SerializeField]
    float fireRange;


    Player player;
    bool canFire = true;
    Enemy enemySelf;
    Animator animatorParent;

    private void Start()
    {
        player = FindFirstObjectByType<Player>();
        enemySelf = GetComponentInParent<Enemy>();
        animatorParent = GetComponentInParent<Animator>();
    }
    float setRandomFireRange(float minfireRange , float maxfireRange)
    { 

       return Random.Range(minfireRange, maxfireRange);

    }



    void Update()
    {
        shootPlayer();
    }

    void shootPlayer()
    {

       
      
            if (Vector2.Distance(player.transform.position, transform.position) <= fireRange)
            {
                enemySelf.isCanRoadTP = false;
                animatorParent.SetBool("isFire", true);

                // canFire goes false inside fire, so only one shot starts per timeToNextFire
                // interval.
                if (canFire)
                { 
                    StartCoroutine(fire());
                }
            }
            else if (Vector2.Distance(player.transform.position, transform.position) > fireRange)
            {
                enemySelf.isCanRoadTP = true;
                animatorParent.SetBool("isFire", false);
            }
        }


    IEnumerator fire()
    {
        GameObject instance = Instantiate(firePrefab, transform.position, Quaternion.identity);
        Rigidbody2D rb = instance.GetComponent<Rigidbody2D>();

        // The direction is normalized, so every shot travels at fireSpeed whatever the distance.
        Vector2 destination = (player.transform.position - transform.position).normalized;

        rb.linearVelocity = destination * fireSpeed;
  
        canFire = false;
        yield return new WaitForSeconds(timeToNextFire);
        canFire = true;

        // The projectile is removed when the cooldown ends, so it lasts at most timeToNextFire
        // seconds unless something destroys it sooner.
        Destroy(instance);
    }





}
