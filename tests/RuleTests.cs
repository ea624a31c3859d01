/*
 * Checks single rules of the game on a fresh game from Play: the XP curve, the heal cap, the wave
 * that first brings each enemy kind, the turret's choice of target, and the mortar missing a
 * player who moves away.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules and branches the game rests on.
public class RuleTests : Play
{
    [Fact]
    public void NextLevelNeedsTwiceTheXp()
    {
        Quiet();
        LevelUp();
        Do("click Upgrade1");
        UnityEngine.Object.Instantiate(Game.prefabs["XP"], Find("Player").transform.position, Quaternion.identity);
        Do("wait 0.1");
        // Level 1 took three pickups, so level 2 takes six: one pickup fills 1/6 of the bar, shown
        // as 0.17.
        Assert.Contains("fill 0.17", Line("LevelBar"));
        Assert.Equal("1", Text("Level"));
    }

    [Fact]
    public void HealStopsAtMaxHealth()
    {
        Quiet();
        PlayerHealth.TakeDamage(5);
        Do("move 0 -1", "wait 1");
        // Healing from 95 stops at 100, which is a bar of 200.
        Assert.Equal(100, PlayerHealth.health);
        Assert.Equal(200, Width("HealthBar"));
    }

    [Fact]
    public void WavesUnlockNewKindsAndTheFifthBringsTheBoss()
    {
        Do("click PlayButton");
        EnemySpawner spawner = Find("EnemySpawner").GetComponent<EnemySpawner>();
        // Short waves of one enemy each; the loop records the wave counter on the frame each enemy
        // name is first seen.
        Game.Set(spawner, "spawnTime", 0.2f);
        Game.Set(spawner, "waveEnemyCount", 1);
        var firstWave = new Dictionary<string, int>();
        for (int frame = 0; frame < 500 && Text("Wave") != "Wave: 5"; frame++)
        {
            Engine.Frame();
            foreach (Enemy enemy in UnityEngine.Object.FindObjectsByType<Enemy>(FindObjectsSortMode.None))
                firstWave.TryAdd(enemy.gameObject.name, spawner.getWaveCounter());
        }
        Assert.Equal(0, firstWave["Follower(Clone)"]);
        Assert.InRange(firstWave["Shooter(Clone)"], 1, 4);
        Assert.InRange(firstWave["Charger(Clone)"], 3, 4);
        Assert.Equal(5, firstWave["Boss(Clone)"]);
    }

    [Fact]
    public void TurretFiresAtTheNearestEnemy()
    {
        Quiet();
        Spawn("Follower", -3, -2);
        Spawn("Follower", -3, 4);
        Do("wait 0.02");
        Vector2 shot = Find("Ammo(Clone)").GetComponent<Rigidbody2D>().linearVelocity;
        // From the turret at (-3, 1.5) the followers are 3.5 and 2.5 away, so the upper one is the
        // target and the shot flies up.
        Assert.True(shot.y > 7);
    }

    [Fact]
    public void MortarSparesAPlayerWhoLeftTheLight()
    {
        Quiet();
        Spawn("Boss", 4, 0);
        // The player walks out of the light before the mortar lands, so the bar stays at 200.
        Do("wait 0.1", "move -1 0", "wait 1.5");
        Assert.Equal(200, Width("HealthBar"));
    }
}
