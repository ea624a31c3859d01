/*
 * Plays the game through Play's commands, one test per feature: menus and pause, moving, dodging,
 * XP, turrets, each enemy kind, bases, healing, bars and screen effects. xUnit makes a new
 * instance, and so a new game, for every test. Most tests call Quiet to stop the spawner, then
 * step time with wait commands or Engine.Frame and check names, positions, texts, bar widths and
 * text-view lines.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using Xunit;

// One test for each thing the game does, played through the start's scenes and commands.
public class GameTests : Play
{
    [Fact]
    public void PlayButtonLoadsTheGameScene()
    {
        Assert.Contains("shown: PlayButton", Line("MainMenu"));
        Do("click PlayButton");
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        Assert.NotNull(Find("Player"));
    }

    [Fact]
    public void EscapePausesResumesRestartsAndQuits()
    {
        Quiet();
        Do("key escape");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("shown: ResumeButton RestartButton QuitButton", Line("PauseMenu"));
        Do("key escape");
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("hidden", Line("PauseMenu"));
        Do("key escape", "click ResumeButton");
        Assert.Equal(1, Time.timeScale);
        // Restarting after a second of moving right must put the player back at x 0 with time
        // running.
        Do("move 1 0", "wait 1", "key escape", "click RestartButton", "wait 0.1");
        Assert.Equal(0, At("Player").x);
        Assert.Equal(1, Time.timeScale);
        Do("key escape", "click QuitButton");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void MoveSetsTheVelocityAndTheFacing()
    {
        Quiet();
        Do("move 1 0", "wait 1");
        Assert.Equal(2.55f, At("Player").x, 2);
        // A move of 1 gives a velocity of 2.5, and the sign of the input sets localScale.x, which
        // is the facing.
        Assert.Equal(new Vector2(2.5f, 0), Find("Player").GetComponent<Rigidbody2D>().linearVelocity);
        Assert.Equal(1, Find("Player").transform.localScale.x);
        Do("move -1 0");
        Assert.Equal(-1, Find("Player").transform.localScale.x);
    }

    [Fact]
    public void DodgeSpendsStaminaDashesZoomsAndRegenerates()
    {
        Quiet();
        Rigidbody2D body = Find("Player").GetComponent<Rigidbody2D>();
        // A dodge while moving right sets the x velocity to 12; 0.2 s later it is back at the
        // walking 2.5 and the lens has grown to 5.5.
        Do("move 1 0", "dodge");
        Assert.Equal("1", Text("Stamina"));
        Assert.Equal(12, body.linearVelocity.x);
        Do("wait 0.2");
        Assert.Equal(2.5f, body.linearVelocity.x);
        Assert.Contains("lens size 5.5", Line("CinemachineCamera"));

        // With one stamina left, two dodges give 0, not -1, and the empty counter leaves (-800,
        // 480); 3 s later it is refilled to 2 and back in place.
        Do("dodge", "dodge");
        Assert.Equal("0", Text("Stamina"));
        Assert.NotEqual(new Vector2(-800, 480), At("Stamina"));

        Do("wait 3");
        Assert.Equal("2", Text("Stamina"));
        Assert.Equal(new Vector2(-800, 480), At("Stamina"));
        Assert.Contains("lens size 5", Line("CinemachineCamera"));
    }

    [Fact]
    public void XpLevelsUpAndTheChosenUpgradeApplies()
    {
        Quiet();
        // Moving up crosses the three XP pickups above the start. Two of them by 0.8 s fill 2/3 of
        // the bar, shown as 0.67; the third gives level 1, a turret, an empty bar and a pause for
        // the upgrade panel.
        Do("move 0 1", "wait 0.8");
        Assert.Contains("fill 0.67", Line("LevelBar"));
        Do("wait 0.4");
        Assert.Equal("1", Text("Level"));
        Assert.Equal("1", Text("Turrets"));
        Assert.Contains("fill 0", Line("LevelBar"));
        Assert.Equal(0, Time.timeScale);
        string[] labels = Enumerable.Range(1, 3).Select(i => Find("Upgrade" + i).GetComponentInChildren<TMPro.TextMeshProUGUI>().text).ToArray();
        Assert.Equal(3, labels.Distinct().Count());

        Player player = Find("Player").GetComponent<Player>();
        Do("click Upgrade1");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Find("LevelUpPanel"));
        // Maps the first button's label to the stat it must have raised; any other label means max
        // health.
        Assert.True(labels[0] switch
        {
            "Speed" => player.moveSpeed > 2.5f,
            "Damage" => player.playerDamage > 10,
            "Stamina regen" => player.stanimaReTime < 1,
            _ => player.playerMaxHealth > 100,
        });
    }

    [Fact]
    public void TurretShowsItsRangeWhereOneStandsAndIsPlacedElsewhere()
    {
        Quiet();
        LevelUp();
        Do("click Upgrade1");
        // On the scene turret at (-3, 1.5), the command shows the range circle for about a second
        // and keeps the turret in stock.
        Find("Player").transform.position = new Vector3(-3, 1.5f);
        Do("wait 0.1", "turret");
        Assert.NotNull(Find("RangeCircle"));
        Assert.Equal("1", Text("Turrets"));
        Do("wait 1.1");
        Assert.Null(Find("RangeCircle"));

        // A mortar light falls on the turret one stands on: the last trigger the player stayed in has no TurretShooter.
        Spawn("MortarLight", -3, 1.5f);
        Do("wait 0.1", "turret");
        Assert.Equal("1", Text("Turrets"));

        // Away from turrets, the command spends the turret and places one at the player's
        // position.
        Do("move 1 0", "wait 1", "move 0 0", "turret");
        Assert.Equal("0", Text("Turrets"));
        Assert.Equal(At("Player"), At("Turret(Clone)"));
    }

    [Fact]
    public void SpawnerSendsWavesFromItsSpawnPoints()
    {
        Do("click PlayButton", "wait 0.1");
        Assert.Equal("Wave: 0", Text("Wave"));
        Vector2 first = At("Follower(Clone)");
        // The first follower appears within 0.3 of a SpawnPoints child.
        Assert.Contains(Find("SpawnPoints").transform.Cast<Transform>(), p => Vector2.Distance(p.position, first) < 0.3f);
        Do("wait 6");
        Assert.Equal("Wave: 1", Text("Wave"));
    }

    [Fact]
    public void FollowerChasesFacesAndHitsThePlayer()
    {
        Quiet();
        Find("Turret").SetActive(false);
        GameObject follower = Spawn("Follower", -3, 0);
        Do("wait 1.6");
        Assert.Equal(-1, follower.transform.localScale.x);
        // The bar is 200 at full health, so any smaller width shows a hit; 0.5 s later it is
        // exactly 10 narrower.
        float hit = Width("HealthBar");
        Assert.True(hit < 200);
        Do("wait 0.5");
        Assert.Equal(hit - 10, Width("HealthBar"));
    }

    [Fact]
    public void ChargerClosesInChargesAlongItsLightAndRests()
    {
        Quiet();
        GameObject charger = Spawn("Charger", 6, 0);
        Rigidbody2D body = charger.GetComponent<Rigidbody2D>();
        int charged = -1;
        // Steps frames until the x velocity falls below -7, the charge toward the player at the
        // origin, which must start between frames 100 and 150.
        for (int frame = 0; frame < 200 && charged < 0; frame++)
        {
            Engine.Frame();
            if (body.linearVelocity.x < -7) charged = frame;
        }
        Assert.InRange(charged, 100, 150);
        Assert.Contains("isForward=True", Line("Charger(Clone)"));
        Assert.Contains("rotation 90", Line("Light"));
        Do("wait 0.5");
        Assert.Equal(Vector2.zero, body.linearVelocity);
        Assert.Contains("isForward=False", Line("Charger(Clone)"));
    }

    [Fact]
    public void BlockedChargerGivesUpAndChargesAgain()
    {
        Quiet();
        GameObject charger = Spawn("Charger", 6, 0);
        Rigidbody2D body = charger.GetComponent<Rigidbody2D>();
        int charges = 0;
        bool charging = false;
        Vector3 wall = Vector3.zero;
        for (int frame = 0; frame < 400; frame++)
        {
            Engine.Frame();
            // Counts each frame where the charge speed starts, and records where the first charge
            // began.
            if (!charging && body.linearVelocity.x < -7 && ++charges == 1) wall = charger.transform.position;
            charging = body.linearVelocity.x < -7;
            // A wall holds the charger where its first charge began.
            if (charges > 0) charger.transform.position = wall;
        }
        // Although it is held at that spot, the charger must charge more than once in 400 frames.
        Assert.True(charges > 1);
    }

    [Fact]
    public void ShooterStopsInRangeAndShootsThePlayer()
    {
        Quiet();
        GameObject shooter = Spawn("Shooter", 3.5f, 0);
        Do("wait 0.1");
        // Spawned 3.5 away, the shooter is in range at once: it stops and fires, and a second
        // later the bar has lost 10.
        Assert.Equal(Vector2.zero, shooter.GetComponent<Rigidbody2D>().linearVelocity);
        Assert.Contains("isFire=True", Line("Shooter(Clone)"));
        Assert.NotNull(Find("EnemyBullet(Clone)"));
        Do("wait 1");
        Assert.Equal(190, Width("HealthBar"));
    }

    [Fact]
    public void BossDropsAMortarOnThePlayer()
    {
        Quiet();
        GameObject boss = Spawn("Boss", 4, 0);
        Do("wait 0.1");
        Assert.Equal(Vector2.zero, boss.GetComponent<Rigidbody2D>().linearVelocity);
        // The mortar light falls on the player at the origin, and within 1.5 s the bar loses 40.
        Assert.Equal(Vector2.zero, At("MortarLight(Clone)"));
        Do("wait 1.5");
        Assert.Equal(160, Width("HealthBar"));
    }

    [Fact]
    public void AttackerWalksToABaseAndDestroysIt()
    {
        Quiet();
        // With Base1 and HealBase off, Base2 is the only target: the attacker reaches it within 5
        // s and destroys it within 10 more.
        Find("Base1").SetActive(false);
        Find("HealBase").SetActive(false);
        GameObject attacker = Spawn("Attacker", 9, 5);
        Do("wait 5");
        Assert.True(Vector2.Distance(attacker.transform.position, At("Base2")) < 2);
        Assert.Contains("walk=False", Line("Attacker(Clone)"));
        Do("wait 10");
        Assert.Null(Find("Base2"));
    }

    [Fact]
    public void HealBaseHealsThePlayerThenLoads()
    {
        Quiet();
        PlayerHealth.TakeDamage(50);
        // After 50 damage the bar is 100. A walk onto the heal tile and back raises it to 140 and
        // changes the base's color, which changes again 20 s later.
        Do("move 0 -1", "wait 1", "move 0 1", "wait 1", "move 0 0");
        Assert.Equal(140, Width("HealthBar"));
        Assert.Contains("_Color=RGB(1.91, 0.98, 0)", Line("HealBase"));
        Do("wait 20");
        Assert.Contains("_Color=RGB(0.02, 1.91, 0)", Line("HealBase"));
    }

    [Fact]
    public void HealBaseGoesDownUnderAttackAndComesBack()
    {
        Quiet();
        Find("Base1").SetActive(false);
        Find("Base2").SetActive(false);
        GameObject attacker = Spawn("Attacker", 9, -5);
        // With only the HealBase left, the attacker downs it within 12 s; it stays in the scene
        // with a new color.
        Do("wait 12");
        Assert.NotNull(Find("HealBase"));
        Assert.Contains("_Color=RGB(2.55, 0, 0)", Line("HealBase"));

        attacker.GetComponent<Health>().TakeDamage(30);
        PlayerHealth.TakeDamage(50);
        // Standing on the downed base gives no heal for 20 s; 10 s later it heals again.
        Do("move 0 -1", "wait 1", "move 0 0", "wait 20");
        Assert.Equal(100, Width("HealthBar"));
        Do("wait 10");
        Assert.Equal(140, Width("HealthBar"));
    }

    [Fact]
    public void HitsFlashAndKillAndThePlayerDies()
    {
        Quiet();
        Spawn("Follower", -3, 4.5f);
        Do("wait 0.4");
        // The turret hits the follower within 0.4 s, leaving a 40-wide bar and a flash. By 1.9 s
        // the follower is dead, its bar is gone, and one XP pickup has joined the three already
        // laid.
        Assert.Equal(40, Bars.Last().sizeDelta.x);
        Assert.Contains("_FlashAmount", Line("Follower(Clone)"));
        Do("wait 1.5");
        Assert.Null(Find("Follower(Clone)"));
        Assert.Single(Bars);
        Assert.NotNull(Find("DeathEffect(Clone)"));
        Assert.Equal(4, UnityEngine.Object.FindObjectsByType<pickXP>(FindObjectsSortMode.None).Length);

        // Bars are twice the health, so 120 means 60 left; 60 more damage kills the player and
        // pauses the game under the pause menu.
        PlayerHealth.TakeDamage(40);
        Assert.Equal(120, Width("HealthBar"));
        PlayerHealth.TakeDamage(60);
        Do("wait 0.1");
        Assert.Null(Find("Player"));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("shown", Line("PauseMenu"));
    }

    [Fact]
    public void EveryBoneEndsItsFlash()
    {
        Quiet();
        GameObject bones = new GameObject("Bones");
        // A parent with five SpriteRenderer bones is copied and flashed, and a second later all
        // five flash lines must end at 0.
        for (int i = 0; i < 5; i++) new GameObject("Bone").AddComponent<SpriteRenderer>().transform.SetParent(bones.transform);
        Game.Set(bones.AddComponent<DamageFlash>(), "isBones", true);
        UnityEngine.Object.Instantiate(bones, Vector3.zero, Quaternion.identity).GetComponent<DamageFlash>().DamageFlasherCaller();
        Do("wait 1");
        string[] flashes = Engine.Show().Split('\n').Where(l => l.Contains("_FlashAmount")).ToArray();
        Assert.Equal(5, flashes.Length);
        Assert.All(flashes, l => Assert.EndsWith("_FlashAmount=0", l));
    }

    [Fact]
    public void EnemyBarFollowsItsEnemyAndShrinks()
    {
        Quiet();
        GameObject follower = Spawn("Follower", 3, 0);
        Do("wait 0.5");
        Vector3 screen = Camera.main.WorldToScreenPoint(follower.transform.position + new Vector3(0, 0.7f));
        // The bar must sit within 5 pixels of the screen point 0.7 above the follower.
        Assert.InRange(Vector2.Distance(screen, Bars.Last().position), 0, 5);
        follower.GetComponent<Health>().TakeDamage(15);
        Do("wait 0.1");
        Assert.Equal(30, Bars.Last().sizeDelta.x);
    }

    [Fact]
    public void BaseBarFollowsItsBaseAndShrinksUnderAttack()
    {
        Quiet();
        Find("Base1").SetActive(false);
        Find("HealBase").SetActive(false);
        RectTransform bar = Bars.Single();
        // One bar is left, placed exactly on Base2's screen point 1.2 above it and 60 wide.
        Assert.Equal(Camera.main.WorldToScreenPoint(Find("Base2").transform.position + new Vector3(0, 1.2f)), bar.position);
        Assert.Equal(60, bar.sizeDelta.x, 3);
        Spawn("Attacker", 9, 5);
        Do("wait 6");
        Assert.InRange(bar.sizeDelta.x, 1, 50);
    }

    [Fact]
    public void ExploderBurstsIntoFourProjectiles()
    {
        Quiet();
        Spawn("Exploder", 2, 0);
        for (int frame = 0; frame < 100 && Find("Exploder(Clone)") != null; frame++) Engine.Frame();
        Assert.Null(Find("Exploder(Clone)"));
        Vector2[] flying = UnityEngine.Object.FindObjectsByType<enemyDamage>(FindObjectsSortMode.None).Select(b => b.GetComponent<Rigidbody2D>().linearVelocity).ToArray();
        // The velocities are compared in the order FindObjectsByType returns them: up, down, left,
        // right, each at 6.
        Assert.Equal(new[] { Vector2.up * 6, Vector2.down * 6, Vector2.left * 6, Vector2.right * 6 }, flying);
    }

    [Fact]
    public void LowHealthTurnsTheVignetteOnAndOff()
    {
        Quiet();
        PlayerHealth.TakeDamage(70);
        Do("wait 0.1");
        // At 30 health the vignette and chromatic aberration are on; healing 50 turns both off.
        Assert.Contains("Vignette 0.42 ChromaticAberration 0.18", Line("Global Volume"));
        PlayerHealth.getHeal(50);
        Do("wait 0.1");
        Assert.Contains("Vignette 0 ChromaticAberration 0", Line("Global Volume"));
    }

    [Fact]
    public void HealTileIsSetOnOneCellOfTheGround()
    {
        Do("click PlayButton", "wait 0.1");
        Tilemap heal = Find("HealTiles").GetComponent<Tilemap>();
        BoundsInt ground = Find("Ground").GetComponent<Tilemap>().cellBounds;
        int tiles = 0;
        // Counts the set heal tiles over every cell in the Ground tilemap's bounds.
        for (int x = ground.xMin; x < ground.xMax; x++)
            for (int y = ground.yMin; y < ground.yMax; y++)
                if (heal.GetTile(new Vector3Int(x, y, 0)) != null) tiles++;
        Assert.Equal(1, tiles);
    }
}
