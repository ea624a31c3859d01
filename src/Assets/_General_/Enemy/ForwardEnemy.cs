/*
 * An enemy that chases the player and charges at them once close enough. Update points its Light2D
 * at the player, and MoveDecider either steers at normal speed or starts the Forward coroutine.
 * That coroutine fixes the direction, waits for the wind-up animation, and dashes until a
 * distance, time or contact limit is reached. It then waits for the idle animation and a cooldown
 * before clearing isForward, which lets the next charge begin. Movement uses the base Enemy's
 * rigidbody2d, player and speed fields.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class ForwardEnemy : Enemy
{
    [SerializeField] public float forwardDistanceToTravel; // ileri gitme mesafesi
    [SerializeField] public float forwardAfterWaitSeconds;
    [SerializeField] private float forwardDistance;        //ileri gitmeye başladığında hedefle(oyuncu, base) aradaki mesafe 
    [SerializeField] private float forwardSpeed;           //her zamanki hızdan çok fazla bir hız, karşımızdakine saldıracak miktar
    [SerializeField] private Light2D light2D;

    private CircleCollider2D cldr2d;
    private Animator animator;
    private Rigidbody2D rb2d;
    private Player plyr;

    //init------------
    private LayerMask layerMask; // Layer adını burada belirleyebilirsiniz

    bool isForward = false;

    private new void Awake()
    {
        // base.Start runs here, ahead of this class's Start, which reads enemy.rigidbody2d and
        // enemy.player.
        base.Awake();
        base.Start();
        layerMask = LayerMask.GetMask("player");
        animator = GetComponent<Animator>();
        cldr2d = GetComponent<CircleCollider2D>();
    }

    void Start()
    {
        rb2d = enemy.rigidbody2d;
        plyr = enemy.player;
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
        if (!isForward)
        {
            LightDirection(Direction());
        }
        MoveDecider();
    }

    void LightDirection(Vector2 direction)
    {
        light2D.transform.up = direction;
    }

    private void MoveDecider()
    {
        float distance = Vector2.Distance(transform.position, getTargetLocation());
        // Beyond forwardDistance the enemy walks only while the base allows it through
        // isCanRoadTP. Inside that distance a charge starts, unless one is already running.
        if (distance > forwardDistance)
        {
            RoadToPlayer(enemy.enemySpeed);
        }

        if (!isForward && distance < forwardDistance)
        {
            StartCoroutine(Forward());
        }
    }
    private Vector2 getTargetLocation()
    {
        //karakter takibi
        // karakterin bulunduğu konumu (x,y) karakter kullanarak getir. 
        return plyr.playerLocation();
    }

    private void RoadToPlayer(float speed)
    {
        if (enemy.isCanRoadTP)
            rb2d.linearVelocity = Direction() * speed;
    }

    private void RoadToLocation(float speed, Vector2 direction)
    {
        // The deltaTime factors cancel out, so the velocity is simply direction times speed.
        rb2d.linearVelocity = direction * speed * Time.deltaTime / 1f / Time.deltaTime;
    }

    private Vector2 Direction()
    {
        return (getTargetLocation() - (Vector2)transform.position).normalized;
    }

    private IEnumerator Forward()
    {
        isForward = true;
        animator.SetBool("isForward", true);

        Vector2 direction = Direction();
        Vector2 target = getTargetLocation();
        Vector2 firstLocation = transform.position;

        // A normalizedTime above 1 means the state tagged "forward" has played through at least
        // once.
        yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && animator.GetCurrentAnimatorStateInfo(0).IsTag("forward"));
        LightDirection(direction);

        float forwardTime = 0f;
        // The charge stops at whichever limit comes first: forwardDistanceToTravel covered,
        // contact with the "player" layer, or the time that distance takes at forwardSpeed. For
        // example, 3 units at 10 per second allows 0.3 seconds.
        while (
            (Vector2.Distance(firstLocation, transform.position) < forwardDistanceToTravel) &&
            (!cldr2d.IsTouchingLayers(layerMask)) &&
            (forwardTime < forwardDistanceToTravel / forwardSpeed)
            )
        {
            RoadToLocation(forwardSpeed, direction);
            forwardTime += Time.deltaTime;
            yield return null;
        }

        rb2d.linearVelocity = Vector2.zero;
        animator.SetBool("isForward", false);

        yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && animator.GetCurrentAnimatorStateInfo(0).IsTag("idle"));

        // A cooldown in real time before the next charge may start.
        yield return new WaitForSecondsRealtime(forwardAfterWaitSeconds);
        isForward = false;
    }

}
