/*
 * An enemy that runs the shared Enemy update each frame and then sets its rigidbody velocity
 * straight at the player at enemySpeed, or to zero while isCanRoadTP on the enemy reference is
 * false.
 */
using System;
using Unity.Mathematics;
using UnityEngine;

public class FallowerEnemy : Enemy
{

    private void Update()
    {
        base.Update();
        RoadToPlayer(enemySpeed);
    }



    /// <summary>
    /// This variant moves the transform directly with MoveTowards instead of setting velocity; any
    /// exception while reading the player position destroys this object.
    /// </summary>
    public void RoadToPlayer()
    {
        if (isCanRoadTP)
        {
            try
            {
                enemy.transform.position = Vector2.MoveTowards(enemy.transform.position, player.playerLocation(), enemySpeed * Time.deltaTime);
            }
            catch (Exception e)
            {
                Destroy(gameObject);
            }
        }
    }



    void RoadToPlayer(float speed)
    {
        if (enemy.isCanRoadTP)
            rigidbody2d.linearVelocity = (player.transform.position - transform.position).normalized * speed;
        else
        {
            rigidbody2d.linearVelocity = Vector2.zero;
        }
    }


    /// <summary>
    /// Aims at a point distance units ahead of the player along its normalized velocity; for
    /// example, a player moving right with distance 2 gives a target two units to its right.
    /// </summary>
    public void RoadToPlayer(float speed, float distance)
    { 
        if (enemy.isCanRoadTP)
            rigidbody2d.linearVelocity = (player.transform.position + new Vector3(player.playerVelocity.linearVelocity.normalized.x , player.playerVelocity.linearVelocity.normalized.y,0) * distance - transform.position).normalized * speed;
        else
        {
            rigidbody2d.linearVelocity = Vector2.zero;
        }
    }
}
