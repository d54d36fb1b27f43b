/*
 * Handles two jobs on one object. At scene start it covers the screen with an opaque panel in
 * fadeColor, waits two seconds, fades the panel's alpha to zero over fadeDuration and disables it.
 * On request it jitters the object's local position around the spot recorded in Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIShake : MonoBehaviour
{
    /// <summary>
    /// Rest position recorded in Awake. Each shake routine ends by snapping back to it.
    /// </summary>
    Vector3 originalPos;

    [Header("Panel de Fade")]
    public Image panel;

    [Header("Opciones de Fade")]
    public Color fadeColor = Color.black;

    [Range(0.1f, 5f)]
    public float fadeDuration = 1f;

    void Start()
    {
        if (panel != null)
        {
            panel.gameObject.SetActive(true);

            panel.color = new Color(
                fadeColor.r,
                fadeColor.g,
                fadeColor.b,
                1f
            );

            StartCoroutine(FadeInStart(2f));
        }
    }

    IEnumerator FadeInStart(float delay = 0f)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        float elapsed = 0f;

        Color startColor = panel.color;
        Color targetColor = new Color(
            fadeColor.r,
            fadeColor.g,
            fadeColor.b,
            0f
        );

        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            panel.color =
                Color.Lerp(startColor, targetColor, elapsed / fadeDuration);

            yield return null;
        }

        panel.color = targetColor;
        panel.gameObject.SetActive(false);
    }

    private void Awake()
    {
        originalPos = transform.localPosition;
    }

    public void Shake(float duration, float strength)
    {
        StartCoroutine(ShakeRoutine(duration, strength));
    }

    /// <summary>
    /// Each frame picks a random offset in the x-y plane with a length of up to strength. Separate
    /// calls run as separate routines at the same time.
    /// </summary>
    IEnumerator ShakeRoutine(float duration, float strength)
    {
        float elapsed = 0f;

        while (elapsed < duration)
        {
            Vector3 offset = Random.insideUnitCircle * strength;
            transform.localPosition = originalPos + offset;

            elapsed += Time.deltaTime;
            yield return null;
        }

        transform.localPosition = originalPos;
    }
}
