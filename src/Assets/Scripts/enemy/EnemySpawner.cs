/*
 * Runs numbered waves from one coroutine. Each wave picks prefabs by weighted random choice from
 * the active list, places each at a random child of spawnersObject, and waits spawnTime between
 * spawns. After a wave, the counter goes up and entries whose unlockWave equals the new number
 * move into the active list. The enemy count then grows by a factor of 1.7, rounded up, and the
 * delay shrinks by 10% down to a floor of 0.2 seconds. Each positive wave number that is a
 * multiple of five also spawns the first boss entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{

    [SerializeField]
    List<Enemy> allEnemies = new();
    [SerializeField]
    List<Enemy> activeEnemySpawnList = new();
    [SerializeField]
    List<Enemy> boosSpawnList = new();
    [SerializeField]
    TextMeshProUGUI waveCounterText;

    [SerializeField]
    Transform spawnersObject;

    [SerializeField]
    float spawnTime;
    float minSpawnTime = .2f;
    [SerializeField]
    int waveEnemyCount;
    [SerializeField]
    int maxWaveCount;
    [SerializeField]
    int waveCounter;
    List<Transform> Spawners = new List<Transform>();



    private void Start()
    {
        waveCounterText.text = "Wave: " + (waveCounter).ToString();
        StartCoroutine(SpawnEnemy());
    }

    void UpdateActiveList()
    {
        // Only entries whose unlockWave equals the current wave exactly are moved; the list is
        // built first so that removing from allEnemies does not disturb the enumeration.
        var unlockedEnemies = allEnemies.Where(e => e.unlockWave == waveCounter).ToList();

        foreach (var enemy in unlockedEnemies)
        {
            allEnemies.Remove(enemy);
            activeEnemySpawnList.Add(enemy);
        }
    }

    public void SetWaveCounter(int waveCounter)
    {
        waveCounterText.text = "Wave: " + waveCounter.ToString();
    }
    public int getWaveCounter()
    {
        return waveCounter;
    }

    public List<Transform> GetSpawner()
    {
        foreach (Transform spawner in spawnersObject)
        {
            Spawners.Add(spawner);
        }

        return Spawners;

    }

    GameObject SpawnEnemyWeight()
    {
        int totalWeight = 0;

        foreach (Enemy enemy in activeEnemySpawnList)
        {
            totalWeight += enemy.weight;
        }

        // The int overload of Range excludes its maximum. With weights 3 and 1 the roll is 0 to 3:
        // rolls 0 to 2 pick the first entry and 3 picks the second.
        int randomSpawnPosition = Random.Range(0, totalWeight);

        foreach (Enemy enemy in activeEnemySpawnList)
        {
            if (randomSpawnPosition < enemy.weight)
            {
                return enemy.enemyPrefabs;
            }
            randomSpawnPosition -= enemy.weight;
        }
        return activeEnemySpawnList[0].enemyPrefabs;
    }

    public int GetSpawnerCount()
    {
        return spawnersObject.childCount;
    }



    [System.Serializable]
    public class Enemy
    {
        public GameObject enemyPrefabs;
        public int weight;
        public int unlockWave;
    }




    GameObject GetSpawnBoss()
    {



        return boosSpawnList[0].enemyPrefabs;
    }

    IEnumerator SpawnEnemy()
    {
        UpdateActiveList();

        Spawners = GetSpawner();
        var spawnerCount = GetSpawnerCount();
        // Runs waves from waveCounter through maxWaveCount inclusive.
        while (waveCounter < maxWaveCount + 1)
        {
            SetWaveCounter(waveCounter);
            if(waveCounter %5 ==0 && waveCounter>0)
            {
                int spawnPostion = Random.Range(0, spawnerCount);

                Instantiate(GetSpawnBoss(), Spawners[spawnPostion].position, Quaternion.identity);
            }
            
            for (int i = 0; i < waveEnemyCount; i++)
            {
    
                int spawnPostion = Random.Range(0, spawnerCount);

                Instantiate(SpawnEnemyWeight(), Spawners[spawnPostion].position, Quaternion.identity);

                yield return new WaitForSeconds(spawnTime);
            }

            waveCounter++;

            UpdateActiveList();

            // For example, 10 enemies becomes 17, and then ceil(28.9) = 29.
            waveEnemyCount = Mathf.CeilToInt(waveEnemyCount * 1.7f);
            // With a spawnTime of 1, the delay goes 1, 0.9, 0.81 and so on, never dropping below
            // minSpawnTime.
            spawnTime = Mathf.Max(spawnTime * .9f, minSpawnTime);

            yield return new WaitForSeconds(.01f);
        }
    }
}
