/*
 * Gives screen feedback on the player's state. Each frame it reads the player's Health and turns
 * the global Volume's vignette and chromatic aberration on when health is below a third of the
 * maximum. On request it also zooms the Cinemachine camera out and back in, which Player triggers
 * when dodging.
 */
using System.Collections;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class PlayerFeedback : MonoBehaviour
{
    Volume globalVolume;
    ChromaticAberration chromaticAberration;
    Vignette vignette;

    Player player;
    [SerializeField] CinemachineCamera cvCamera;

    Coroutine zoomCoroutine;

    private void Awake()
    {
        player = FindFirstObjectByType<Player>();
        globalVolume = FindFirstObjectByType<Volume>();

        // Only overrides already present in the first Volume's profile are found; if one is
        // missing, its field stays null.
        if (globalVolume.profile.TryGet<ChromaticAberration>(out var aberration))
            chromaticAberration = aberration;
        if (globalVolume.profile.TryGet<Vignette>(out var vignettex))
            vignette = vignettex;
    }

    void Start()
    {

    }
    void Update()
    {
        LowHealthFeedBack();
    }

    void LowHealthFeedBack()
    {
        float health = player.gameObject.GetComponent<Health>().health;
        if (player.playerMaxHealth / 3 > health)
        {
            // Lerp with t = 1 returns its end value, so the effects switch straight to 0.42 and
            // 0.18 here and straight to 0 in the other branch.
            vignette.intensity.value = Mathf.Lerp(0, 0.42f, 1);
            chromaticAberration.intensity.value = Mathf.Lerp(0, 0.18f, 1);
        }
        else
        {
            vignette.intensity.value = Mathf.Lerp(0.42f, 0, 1);
            chromaticAberration.intensity.value = Mathf.Lerp(0.18f, 0, 1);

        }
    }

    public void CameraOutZoom()
    {
        // Stopping the running zoom lets a new dodge restart it from the current size, so two
        // coroutines never drive the lens at once.
        if (zoomCoroutine != null)
        {
            StopCoroutine(zoomCoroutine);
        }
        zoomCoroutine = StartCoroutine(STCameraOutZoom());
    }

    IEnumerator STCameraOutZoom()
    {
        //zoom out
        // zoom's starting value is cvCamera.Lens.OrthographicSize and end value is var(first)
        float elapsedTime = 0;
        while (elapsedTime <= .5f)
        {
            elapsedTime += Time.deltaTime;
            // The start value is read again each frame, so the size eases toward 5.53 over half a
            // second. It then holds for one real second and eases back to 5 over one second.
            cvCamera.Lens.OrthographicSize = Mathf.Lerp(cvCamera.Lens.OrthographicSize, 5.53f, elapsedTime / .5f);
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSecondsRealtime(1f);

        //zoom in
        elapsedTime = 0;
        while (elapsedTime <= 1f)
        {
            elapsedTime += Time.deltaTime;
            cvCamera.Lens.OrthographicSize = Mathf.Lerp(cvCamera.Lens.OrthographicSize, 5f, elapsedTime / 1f);
            yield return new WaitForEndOfFrame();
        }

    }
}
