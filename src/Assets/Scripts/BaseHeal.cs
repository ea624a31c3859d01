/*
 * A healing base that, while it is neither loading nor down, checks each frame for colliders on
 * the player layer inside its circle collider and fires a heal item at each one. It then glows the
 * loading color for 20 real seconds before it returns to ready. HealDown is called when the
 * building's health runs out; it marks the base down for 30 real seconds. The glow color, set
 * through Status, always shows the current state.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseHeal : Base
{
    Transform transformParent;
    [SerializeField]
    GameObject healItem;
    CircleCollider2D circleCollider2D;
    ContactFilter2D contactFilter2D;
    GlowEffect glowEffect;


    /// <summary>
    /// These colors are passed to GlowEffect for the loading, down and ready states.
    /// </summary>
    readonly Color colorLoading = new Color(191, 98, 0);
    readonly Color down = new Color(255, 00, 00);
    readonly Color colorReady = new Color(2, 191,00);

    bool isLoading;

    bool isDown;

    private void Awake()
    {
        glowEffect = GetComponent<GlowEffect>();
        transformParent = GetComponentInParent<Transform>();
        circleCollider2D = GetComponent<CircleCollider2D>();

    }


    void Start()
    {
        SetContactFilter2D();
        glowEffect.StartGlowEffect(colorReady);
    }
    void Update()
    {
        GiveHealToPlayer();
    }


    /// <summary>
    /// The flag is passed by ref so one helper can set either isLoading or isDown and update the
    /// glow color at the same time.
    /// </summary>
    void Status(Color color ,ref bool status , bool statusvar)
    {
        status = statusvar;
        glowEffect.StartGlowEffect(color);
    }


    void GiveHealToPlayer()
    {
        // Both flags must be clear. Once a shot starts, isLoading stops further overlap checks
        // until YellowToGreen resets it.
        if (isLoading.Equals(false) && isDown.Equals(false))
        {
            List<Collider2D> results = new List<Collider2D>();
            // Overlap fills results only with colliders that match the player layer filter; if the
            // list is empty, nothing is fired.
            circleCollider2D.Overlap(contactFilter2D, results);

            foreach (var result in results)
            {
                StartCoroutine(Shoot(result));
                Status(colorLoading, ref isLoading, true);

                StartCoroutine(YellowToGreen());
            }
        }

    }

    void SetContactFilter2D()
    {
        contactFilter2D.useLayerMask = true;
        contactFilter2D.SetLayerMask(LayerMask.GetMask("player"));
    }

    System.Collections.IEnumerator YellowToGreen()
    {
        yield return new WaitForSecondsRealtime(20f);
        Status(colorReady, ref isLoading, false);
    }

    public void HealDown()
    {

        Status(down, ref isDown, true);
        StartCoroutine(RedToYellow());
    }
    /// <summary>
    /// After 30 real seconds the down flag clears, and the glow is left on the loading color.
    /// </summary>
    System.Collections.IEnumerator RedToYellow()
    {
        yield return new WaitForSecondsRealtime(30f);
        Status(colorLoading, ref isDown, false);
    }
   


    System.Collections. IEnumerator Shoot(Collider2D result)
    {
        GameObject healItemObject = Instantiate(healItem, transformParent.position, Quaternion.identity);
        Rigidbody2D rb = healItemObject.GetComponentInChildren<Rigidbody2D>();


        // This is the direction from the base to the target, normalized so the heal item travels
        // at 25 units per second whatever the distance.
        Vector2 shootDir = (result.transform.position - transformParent.position).normalized;
        rb.linearVelocity = shootDir * 25f;

        yield return null;
    }

}
