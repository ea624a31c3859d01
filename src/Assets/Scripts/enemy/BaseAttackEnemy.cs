/*
 * An enemy that picks one random Base the first time it moves. Each frame it walks its transform
 * toward that base until isNearToBase is set, flipping to face the base by its x position.
 */
using System;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class BaseAttackEnemy : Enemy
{
    List<Base> bases;
    public bool isNearToBase;

    [SerializeField]
    GameObject attakCollider;
    Collider2D attakCollider2D;

    Vector2 basePosition;

    bool baseFound;


    public float damage;

    private void Start()
    {
        // Copies the configured hit damage into the public damage field that bossTrigger reads.
        damage = enemyHITDamage;

        base.Start();
        bases = new(FindObjectsByType<Base>(FindObjectsSortMode.None));
    }
    private void Update()
    {
        base.Update();
        RoadToBase();
    }


    public Vector2 BaseFinder(List<Base> bases)
    {
        System.Random r = new();

        // The upper bound of Next is exclusive, so with three bases the index is 0, 1 or 2.
        int index = r.Next(0, bases.Count);

        return bases[index].transform.position;
    }


    public void RoadToBase()
    {
        if (!isNearToBase)
        {
            if (!baseFound)
            {
                // The choice is made once and kept, so the enemy does not switch targets between
                // frames.
                basePosition = BaseFinder(bases);
                baseFound = true;
            }
                
            scaleEnemy(basePosition.x);

            enemy.transform.position = Vector2.MoveTowards(enemy.transform.position, basePosition, enemySpeed* Time.deltaTime);
        }

    }







}
