/*
 * Stores the building health that BuildingHealth reads as its starting value.
 */
using UnityEngine;

public class Base : MonoBehaviour
{
    [SerializeField]
    public float buildingHealth;
    void Start()
    {
        
    }


    void Update()
    {
        
    }
}
