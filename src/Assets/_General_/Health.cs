/*
 * Tracks hit points for both the player and enemies, with isPlayer choosing the mode. Damage and
 * healing change health and resize the player's health bar. Reaching zero runs Die, which drops XP
 * and destroys an enemy, or removes the player and opens the pause menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class Health : MonoBehaviour
{
    [SerializeField] ParticleSystem deathEffectParticle;

    [SerializeField] public float health;
    [SerializeField] RectTransform rectTransform;
    [SerializeField] bool isPlayer;
    [SerializeField] bool partecule;
    [SerializeField] public float healthDiskHealth;

    ParticleSystem deathEffectParticleInstance;
    Image healthBarColor;
    Player player;
    Enemy enemy;
    DamageFlash damageFlash;
    float fullBarWidth;

    void Start()
    {
        damageFlash = GetComponent<DamageFlash>();

        if (isPlayer)
        {
            healthBarColor = rectTransform.GetComponent<Image>();
            player = GetComponent<Player>();
            // In player mode, health starts from Player.health and the bar's full width is
            // recorded for scaling.
            health = player.health;
            fullBarWidth = rectTransform.rect.width;
            updateHealthUI();
        }
        else
        {
            enemy = GetComponent<Enemy>();
        }
    }

    public void TakeDamage(float damage)
    {
        health -= damage;
        updateHealthUI();
        if (health <= 0)
        {
            if (partecule)
            {
                deathEffectSpawn();
            }
            Die();
        }
        else
        {
            damageFlash.DamageFlasherCaller();
        }
    }

    public void getHeal(float hp)
    {
        // The result is capped at playerMaxHealth: with a max of 100 and health of 90, healing 20
        // gives 100.
        if ((player.playerMaxHealth != health) && (health + hp < player.playerMaxHealth))
        {
            health += hp;
        }
        else
        {
            health = player.playerMaxHealth;
        }
        updateHealthUI();
    }

    private void updateHealthUI()
    {
        if (isPlayer)
        {
            // The bar width is proportional to health: a bar 200 wide, with a max of 100 and
            // health of 40, becomes 80 wide.
            float barOran = fullBarWidth / player.playerMaxHealth;
            float barMiktar = health * barOran;
            rectTransform.sizeDelta = new Vector2(barMiktar, rectTransform.sizeDelta.y);
        }
        else
        {
            return;
        }
    }

    public void Die()
    {
        if (gameObject.CompareTag("enemy"))
        {
            enemy.dropXP(transform.position);
            EnemyHealtBar enemyHealtBar = GetComponent<EnemyHealtBar>();
            if (enemyHealtBar != null)
            {
                enemyHealtBar.deleteBar();
            }

            Destroy(gameObject);
        }
        else if (isPlayer)
        {
            Destroy(player.gameObject);
            PauseMenuController pause = FindFirstObjectByType<PauseMenuController>();
            // Clearing isDisplay first makes OnPauseMenu's toggle always open the menu, which also
            // sets time scale to 0.
            pause.isDisplay = false;
            pause.OnPauseMenu();
        }
    }

    private void deathEffectSpawn()
    {
        deathEffectParticleInstance = Instantiate(deathEffectParticle, transform.position, Quaternion.identity);
    }
}
