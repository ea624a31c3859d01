/*
 * Sits on a child of a base-attacking enemy. While it overlaps a baseElement, it stops the walk
 * animation, marks the parent as near the base, and deals the parent's damage to that building on
 * each physics step. When the overlap ends, walking resumes.
 */
using UnityEngine;

public class bossTrigger : MonoBehaviour
{
    Animator walkAnimator;
    BaseAttackEnemy enemySelf;
    private void Start()
    {
        enemySelf = GetComponentInParent<BaseAttackEnemy>();
        walkAnimator = GetComponentInParent<Animator>();
    }



    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("baseElement"))
        {
            enemySelf.isNearToBase = true;
            walkAnimator.SetBool("walk", false);

            other.gameObject.GetComponent<BuildingHealth>().TakeDamage(enemySelf.damage);
         
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("baseElement"))
        {
            enemySelf.isNearToBase = false;
            walkAnimator.SetBool("walk", true);
        }
    }







}
