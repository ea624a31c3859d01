/*
 * Drives a boss mortar attack. Each physics step it measures the distance to the player. Inside
 * the open range between minMortarDistance and maxMortarDistance, it stops FallowerEnemy movement
 * and starts one MortarShoot coroutine at a time. The coroutine spawns a mortar light at the
 * player's current position, waits for its animation to finish, then damages the player's Health
 * if a player-tagged collider overlaps the light. Outside the range, movement resumes and the
 * mortar animation flag clears.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class BossShooter : MonoBehaviour
{
    Animator animator;

    bool canShoot = true;

    [SerializeField]
    float damage;

    [SerializeField]
    GameObject mortarLight;

    [SerializeField]
    float mortarDistance;

    [SerializeField]
    float maxMortarDistance;
    [SerializeField]
    float minMortarDistance;


    /// <summary>
    /// This is non-null while a MortarShoot is running; it blocks new shots and is set back to null
    /// when the coroutine ends.
    /// </summary>
    Coroutine coroutineStatus;

    FallowerEnemy fallowerEnemy;
    ContactFilter2D contactFilter2D;

    Player player;

    Health playerHealth;


    private void Awake()
    {
        animator = GetComponent<Animator>();

        player = FindFirstObjectByType<Player>();
        fallowerEnemy = GetComponent<FallowerEnemy>();


        // Cached once, so damage always goes to the Health on the player found in Awake.
        playerHealth = player.gameObject.GetComponent<Health>();
    }

    private void Start()
    {
        contactFilter2D.useLayerMask = true;
        contactFilter2D.SetLayerMask(LayerMask.GetMask("player"));
    }
    private void FixedUpdate()
    {
        MortarTarget();
    }


    void setIscanRoadTp(bool status)
    {
        fallowerEnemy.isCanRoadTP = status;
    }

    float GetDistance(Vector2 a, Vector2 b)
    {
        return Vector2.Distance(a,b);
    }


    void MortarTarget()
    {
        float distance = GetDistance(transform.position ,player.transform.position);

        // Both bounds are exclusive: with min 3 and max 8, a distance of exactly 8 falls into the
        // else branch and movement resumes.
        if ((minMortarDistance < distance)&& (maxMortarDistance > distance))
        {
            if (coroutineStatus == null)
            {
                setIscanRoadTp(false);
                coroutineStatus = StartCoroutine(MortarShoot());
            }
        }
        else
        {
            setIscanRoadTp(true);
            animator.SetBool("isMortar", false);
        }
    }



    IEnumerator MortarShoot()
    {
        animator.SetBool("isMortar", true);

        GameObject mortarLightObject = Instantiate(mortarLight, player.transform.position, Quaternion.identity);

        Animator animatorMortarLight = mortarLightObject.GetComponent<Animator>();
        CircleCollider2D mortarLightCollider = mortarLightObject.GetComponent<CircleCollider2D>();
        // A normalizedTime above 1 means the light's current state on layer 0 has played through
        // once.
        yield return new WaitUntil(() => animatorMortarLight.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f);


        List<Collider2D> results = new List<Collider2D>();
        mortarLightCollider.Overlap(contactFilter2D, results);


        if (results != null)
        {
            foreach (Collider2D result in results)
            {
                if (result.CompareTag("Player"))
                {
                    playerHealth.TakeDamage(damage);

                    Destroy(mortarLightObject);
                }
            }

        }
        Destroy(mortarLightObject);
        // Clearing the handle lets MortarTarget start the next shot on a later physics step.
        coroutineStatus = null;
    }
}
