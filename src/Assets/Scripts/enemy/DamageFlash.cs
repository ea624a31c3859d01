/*
 * Fades a _FlashAmount material value from 1 to 0 over a quarter second. Without isBones it fades
 * this object's SpriteRenderer; with isBones it fades every SpriteRenderer on the object and its
 * children.
 */
using System.Collections;
using UnityEngine;

public class DamageFlash : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    SpriteRenderer[] spriteRenderers;
    [SerializeField]
    bool isBones ;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
    }

    public void DamageFlasherCaller()
    {
        if (!isBones)
        {
            StartCoroutine(DamageFlasher());
        }
        else
        {
            if (spriteRenderers is not null)
            {
                StartCoroutine(DamageFlasherBones());
            }
        }

    }




    public IEnumerator DamageFlasherBones()
    {
        float elapsedTime = 0f;
        while (elapsedTime < .25f)
        {
            elapsedTime += Time.deltaTime;
            foreach (var item in spriteRenderers)
            {
                // At 0.1 seconds the amount is Lerp(1, 0, 0.4) = 0.6. Lerp clamps t, so the last
                // frame sets exactly 0 even if elapsedTime overshoots 0.25.
                item.material.SetFloat("_FlashAmount", Mathf.Lerp(1f, 0f, elapsedTime / .25f));
            }
            yield return null;
        }
    }
    public IEnumerator DamageFlasher()
    {
        float elapsedTime = 0f;
        while (elapsedTime < .25f)
        {
            elapsedTime += Time.deltaTime;

            spriteRenderer.material.SetFloat("_FlashAmount", Mathf.Lerp(1f, 0f, elapsedTime / .25f));
            yield return null;
        }
    }
}
