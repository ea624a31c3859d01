/*
 * Drives the player character: movement, a short stamina-limited dodge, turret placement and
 * XP-based levelling, with UI fields mirroring stamina, turret count, level and XP. Input arrives
 * through OnMove, OnDodge and OnTurret, which store input or trigger actions, and Update turns the
 * stored input into Rigidbody2D velocity and starts stamina refills. The dodge, the stamina refill
 * and the stamina-text shake run as coroutines that share flags with Update. Gaining enough XP
 * raises the level, which adds a turret and opens LevelUP, and each dodge asks PlayerFeedback for
 * a camera zoom.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    [SerializeField] private GameObject turretGameObject;
    [SerializeField] private Tilemap tileMap;
    [SerializeField] private Image levelBar;


    [SerializeField] private TextMeshProUGUI levelCounter;



    [SerializeField] private TextMeshProUGUI playerStaminaTEXT;
    [SerializeField] private TextMeshProUGUI playerTurretPlacement;



    [SerializeField] private float xpPerLevel = 15f;
    [SerializeField] public float playerStamina = 2f;
    [SerializeField] public float moveSpeed = 2.5f;
    [SerializeField] public float playerDamage;
    [SerializeField] float dodgeSpeed = 4.5f;

    [SerializeField] public float health;
    [SerializeField] public float stanimaReTime = 1f;
    [SerializeField] float ShakeEffectDıration = 0.5f;
    [SerializeField] int rangeShake1 = 10;
    [SerializeField] int rangeShake2 = 10;
    [SerializeField] public float playerMaxHealth;

    [SerializeField] public LevelUP levelUP;

    int level;
    int turretCount;
    float currentXP;
    bool dodgeBoost;
    bool isRegen;

    /// <summary>
    /// Resting position of the stamina text, captured in Start so the shake can put the text back
    /// where it was.
    /// </summary>
    Vector2 textCurrentLocataion;
    Vector2 rawInput;
    Vector2 dodgeDirection;
    public Rigidbody2D playerVelocity;

    Player player;
    Collider2D playerCollider2D;//taban paneli algılama için tutuldu
    /// <summary>
    /// Last collider reported by OnTriggerStay2D; it is never cleared, so it can still refer to an
    /// object the player has already left.
    /// </summary>
    Collider2D otherColiider2D;//turret paneli için tutulacak
    PlayerFeedback playerFeedback;

    void Awake()
    {
        playerFeedback = GetComponent<PlayerFeedback>();
        playerCollider2D = GetComponent<Collider2D>();
        player = GetComponent<Player>();
        playerVelocity = GetComponent<Rigidbody2D>();
    }

    void Start()
    {

        playerStaminaTEXT.text = playerStamina.ToString();
        textCurrentLocataion = playerStaminaTEXT.rectTransform.localPosition;
        levelCounter.text = 0.ToString();
        playerTurretPlacement.text = 0.ToString();
        playerVelocity.angularVelocity = 0;
        playerVelocity.freezeRotation = true;

    }

    void Update()
    {
        Move();
        StartStanaminaRegen();
    }

    /// <summary>
    /// The bar fill is currentXP / xpPerLevel, so with 15 per level, 5 XP fills a third of it.
    /// Reaching the threshold levels up, doubles the threshold (15, 30, 60...) and resets XP to 0,
    /// so any XP beyond the threshold is dropped.
    /// </summary>
    public void increaseXP(float xPpoint)
    {

        //1/15
        currentXP += xPpoint;
        float deger = 1f / xpPerLevel;
        float barUpdate = currentXP * deger;
        levelBar.fillAmount = barUpdate;


        if (currentXP >= xpPerLevel)
        {
            increaseLevel();
            xpPerLevel *= 2;
            currentXP = 0;
            levelBar.fillAmount = currentXP;
        }

    }

    void increaseLevel()
    {
        level++;
        levelCounter.text = level.ToString();
        addTurret(1);
        // Opening the level-up choice sets time scale to 0 until an upgrade is picked.
        levelUP.setActiveTrueLevelUpGameobject();
    }

    void scalePlayer()
    {
        if (rawInput.x != 0)
        {
            // Copies the sign of the horizontal input onto the X scale and keeps its size; with no
            // horizontal input the last facing stays.
            player.transform.localScale = new Vector3(Mathf.Sign(rawInput.x) * Mathf.Abs(player.transform.localScale.x), player.transform.localScale.y);
        }
    }

    private void StartStanaminaRegen()
    {
        // The isRegen flag allows only one refill coroutine at a time, so stamina climbs one point
        // per stanimaReTime until it is back at 2.
        if (playerStamina < 2 && !isRegen)
        {
            StartCoroutine(refreshStamina());
        }
    }

    private void textStanima(float value)
    {
        playerStaminaTEXT.text = value.ToString();
    }

    public Vector2 playerLocation()
    {
        return player.transform.position;
    }

    #region Turret
    public void addTurret(int add)
    {
        turretCount += add;
        TurretUI();
    }

    void SpawnTurret()
    {
        if (turretCount > 0)
        {
            // Turrets can only be dropped off the "base" layer. On it, if the last trigger
            // collider has a TurretShooter, that turret shows its circle instead and no turret is
            // spent.
            if (!playerCollider2D.IsTouchingLayers(LayerMask.GetMask("base")))
            {
                Instantiate(turretGameObject, playerLocation(), Quaternion.identity);
                turretCount--;
                TurretUI();
            }
            else if (otherColiider2D != null && otherColiider2D.GetComponent<TurretShooter>() != null)
            {
                StartCoroutine(otherColiider2D.GetComponent<TurretShooter>().ShowCircle());
            }
        }
    }


    void TurretUI()
    {
        playerTurretPlacement.text = turretCount.ToString();
    }
    #endregion

    #region  Movemnt
    void Move()
    {
        //Vector2 elde edilir , -1 ve 1 arasında
        //rawInput.normalizeddiye yazılırsak direction çarpanı aynı hız ile gidilir
        scalePlayer();
        // Update writes the velocity every frame, so the dodge lasts only while DodgeStart keeps
        // dodgeBoost set; after that, plain input velocity takes over again.
        if (dodgeBoost)
        {
            playerVelocity.linearVelocity = dodgeDirection;
        }
        else
        {


            playerVelocity.linearVelocity = rawInput * moveSpeed;
        }
    }

    #endregion
    #region inputSystem
    /// <summary>
    /// Named for PlayerInput's message callbacks, this handler only stores the input, and Update
    /// applies it.
    /// </summary>
    void OnMove(InputValue value)
    {
        rawInput = value.Get<Vector2>();
    }

    void OnDodge(InputValue value)
    {

        // Each dodge costs one point, and with none left the stamina text shakes instead. With no
        // movement input the normalized direction is zero, so the dodge still costs stamina but
        // moves nothing.
        if (playerStamina > 0)
        {
            playerStamina -= 1;
            textStanima(playerStamina);
            dodgeDirection = rawInput.normalized * dodgeSpeed;
            StartCoroutine(DodgeStart());
        }
        else
        {
            StartCoroutine(ShakeTextMeshPro());
        }

    }

    IEnumerator ShakeTextMeshPro()
    {
        float elapsedTime = 0;
        while (elapsedTime < ShakeEffectDıration)
        {
            // Integer Random.Range leaves out its upper bound, so with 10 each offset falls
            // between -10 and 9 units.
            float x = Random.Range(-rangeShake1, rangeShake1);
            float y = Random.Range(-rangeShake2, rangeShake2);

            playerStaminaTEXT.rectTransform.localPosition = new Vector2(textCurrentLocataion.x + x, textCurrentLocataion.y + y);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        playerStaminaTEXT.rectTransform.localPosition = textCurrentLocataion;
    }

    //yemi eklediğimiz playerstamina 2 den asağı düştüğünde çalışır.
    IEnumerator refreshStamina()
    {
        isRegen = true;
        // The wait uses real time, so the refill keeps counting while the level-up screen has
        // paused the game.
        yield return new WaitForSecondsRealtime(stanimaReTime);
        playerStamina += 1;
        textStanima(playerStamina);
        isRegen = false;
    }

    // dash boost için coroutine
    IEnumerator DodgeStart()
    {
        dodgeBoost = true;
        playerFeedback.CameraOutZoom();
        // The boost lasts 0.1 real seconds; at a dodgeSpeed of 4.5 that covers about 0.45 units.
        yield return new WaitForSecondsRealtime(0.1f);
        dodgeBoost = false;
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        otherColiider2D = other;
    }

    void OnTurret(InputValue value)
    {

        SpawnTurret();

    }
    #endregion
}
