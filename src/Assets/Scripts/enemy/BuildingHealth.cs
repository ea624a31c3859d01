/*
 * Tracks a building's health, starting from its Base value. When health reaches zero or below, a
 * plain building is destroyed, while a building with BaseHeal is kept and switched to its down
 * state.
 */
using UnityEngine;

public class BuildingHealth : MonoBehaviour
{
    public float Health;

    Base baseScript;

    BaseHeal baseHeal;
    void Start()
    {
        baseHeal = GetComponent<BaseHeal>();
        baseScript = GetComponent<Base>();
        Health = baseScript.buildingHealth;
    }

    // Update is called once per frame
    void Update()
    {


    }

    public void TakeDamage(float damage)
    {
        // If a BaseHeal is on the same object, damage goes to the overload, which disables healing
        // instead of destroying the building.
        if (baseHeal != null)
        {
            TakeDamage(damage, true);
            return;
        }
        Health -= damage;
        if (Health <= 0)
        {
            Destroy(gameObject);
        }
    }
    public void TakeDamage(float damage,bool isHealBase)
    {
        Health -= damage;
        if (Health <= 0)
        {
            baseHeal.HealDown();
            
        }
    }

}
