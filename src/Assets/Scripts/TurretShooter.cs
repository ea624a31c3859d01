/*
 * Each frame counts down a cooldown, picks the nearest Enemy within fireRange and, once the
 * cooldown is spent, fires an ammo object straight at it at ammoSpeed. ShowCircle shows the range
 * object for one second.
 */
using System.Collections;
using UnityEngine;

public class TurretShooter : MonoBehaviour
{
    [SerializeField]
    GameObject ammoPrefab;
    [SerializeField]
    float ammoSpeed = 10f;
    [SerializeField]
    float timeToNextFire;
    [SerializeField]
    float fireRange;
    [SerializeField]
    GameObject rangeCircle;

    /// <summary>
    /// Starts at zero, so the first enemy in range is fired at on the first frame.
    /// </summary>
    float timeToFire;

    void Update()
    {
        timeToFire -= Time.deltaTime;

        Enemy target = null;
        foreach (Enemy enemy in FindObjectsByType<Enemy>(FindObjectsSortMode.None))
        {
            float distance = Vector2.Distance(enemy.transform.position, transform.position);
            if (distance <= fireRange && (target == null || distance < Vector2.Distance(target.transform.position, transform.position)))
            {
                target = enemy;
            }
        }

        if (target != null && timeToFire <= 0)
        {
            GameObject instance = Instantiate(ammoPrefab, transform.position, Quaternion.identity);
            Rigidbody2D rb = instance.GetComponent<Rigidbody2D>();

            Vector2 destination = (target.transform.position - transform.position).normalized;
            rb.linearVelocity = destination * ammoSpeed;

            timeToFire = timeToNextFire;
            // The lifetime is fireRange / ammoSpeed, for example 5 / 10 = 0.5 s, so at full speed
            // a shot is gone after travelling fireRange.
            Destroy(instance, fireRange / ammoSpeed);
        }
    }

    public IEnumerator ShowCircle()
    {
        rangeCircle.SetActive(true);
        yield return new WaitForSeconds(1f);
        rangeCircle.SetActive(false);
    }
}
