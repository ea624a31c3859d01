/*
 * An XP pickup. When a "Player"-tagged object enters its trigger, it credits XP_point at once and
 * disables its collider so it cannot fire again. It then flies toward the player at their move
 * speed plus 2 while spinning 90 degrees a second, and destroys itself on arrival.
 */
using System.Collections;
using UnityEngine;

public class pickXP : MonoBehaviour
{
    [SerializeField] private int XP_point;

    private Player player;
    BoxCollider2D boxCollider2D;
    void Start()
    {
        player = FindFirstObjectByType<Player>();
        boxCollider2D = GetComponent<BoxCollider2D>();
    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            StartCoroutine(deleteXP());
        }
    }

    IEnumerator deleteXP()
    {
        player
        .increaseXP(XP_point);
        boxCollider2D.enabled = false;

        Vector2 playerLocation;

        // MoveTowards lands exactly on the target once within one step, so the exact equality
        // check ends the loop on arrival.
        do
        {
            playerLocation = player.playerLocation();
            transform.position = Vector2.MoveTowards(transform.position, player.playerLocation(), Time.deltaTime * (player.moveSpeed + 2f));
            transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + Time.deltaTime * 90);
            yield return null;
        }
        while ((Vector2)transform.position != playerLocation);

        Destroy(gameObject);


    }

}
