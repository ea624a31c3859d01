/*
 * Makes a sprite pulse. StartGlowEffect replaces any running pulse with a new endless loop that
 * sets the material's "_Color" to the given color divided by instensity. The loop then ramps
 * "_Amounth" from 0 to 1 and back, taking one second each way.
 */
using System.Collections;
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
    Color colorReady = new Color(2f, 191, 0);
    Color colorStop = new Color(255, 0, 0);
    Color colorLoading = new Color(191, 98, 0);

    [SerializeField] float instensity;

    SpriteRenderer spriteRenderer;
    Material material;
    Coroutine glowCoroutine;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Reading renderer.material gives this renderer its own material instance, so the glow
        // does not spread to other sprites that share the asset.
        material = spriteRenderer.material;
    }

    void Start()
    {
    }

    public void StartGlowEffect(Color color)
    {
        // Stopping the old loop first keeps a single pulse running on each object.
        if (glowCoroutine != null)
        {
            StopCoroutine(glowCoroutine);
        }
        glowCoroutine = StartCoroutine(ObjectGlowEffect(color));
    }

    IEnumerator ObjectGlowEffect(Color color)
    {
        while (true)
        {
            material.SetColor("_Color", color / instensity);

            float elapsedTime = 0;
            while (elapsedTime <= 1f)
            {
                elapsedTime += Time.deltaTime;
                material.SetFloat("_Amounth", Mathf.Lerp(0, 1, elapsedTime / 1f));
                yield return null;
            }

            elapsedTime = 0;
            while (elapsedTime <= 1f)
            {
                elapsedTime += Time.deltaTime;
                material.SetFloat("_Amounth", Mathf.Lerp(1, 0, elapsedTime / 1f));
                yield return null;
            }
        }
    }

}
