/*
 * Fades a full-screen panel. On Start the panel is shown opaque, waits 2 s, fades to transparent
 * and is deactivated. LoadSceneByIndex validates the build index, makes the panel visible but
 * transparent, fades it to opaque over fadeDuration and then loads the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadScene : MonoBehaviour
{
    [Header("Panel de Fade")]
    public Image panel;

    [Range(0.1f, 5f)]
    public float fadeDuration = 1f;
    [Header("Opciones de Fade")]
    public Color fadeColor = Color.black;

    void Start()
    {
        if (panel != null)
        {
            panel.gameObject.SetActive(true);
            panel.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, 1f); // opaco al aparecer
            StartCoroutine(FadeInStart(2f));

        }
    }

    public void LoadSceneByIndex(int sceneIndex)
    {
        // Valid indices are 0 to sceneCountInBuildSettings − 1; anything else only logs a warning.
        if (sceneIndex < 0 || sceneIndex >= SceneManager.sceneCountInBuildSettings)
        {
            Debug.LogWarning($"Scene index {sceneIndex} no es válido.");
            return;
        }

        if (panel == null)
        {
            Debug.LogError("No hay panel asignado para el fade!");
            return;
        }

        panel.gameObject.SetActive(true);
        // Starting from alpha 0 makes FadeAndLoad go from clear to fadeColor regardless of the
        // panel's previous state.
        panel.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, 0f); // transparente
        StartCoroutine(FadeAndLoad(sceneIndex));
    }

    private IEnumerator FadeInStart(float delay = 0f)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        float elapsed = 0f;
        Color startColor = panel.color;
        Color targetColor = new Color(fadeColor.r, fadeColor.g, fadeColor.b, 0f);

        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            // Color.Lerp clamps its parameter, so an elapsed overshoot on the last frame still
            // yields at most the target color.
            panel.color = Color.Lerp(startColor, targetColor, elapsed / fadeDuration);
            yield return null;
        }

        panel.color = targetColor;
        panel.gameObject.SetActive(false); // ya no tapa todo
    }

    private IEnumerator FadeAndLoad(int sceneIndex)
    {
        float elapsed = 0f;
        Color startColor = panel.color;
        Color targetColor = new Color(fadeColor.r, fadeColor.g, fadeColor.b, 1f);

        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            panel.color = Color.Lerp(startColor, targetColor, elapsed / fadeDuration);
            yield return null;
        }

        panel.color = targetColor;

        // The load happens only after the panel is fully opaque, so the switch is hidden behind
        // it.
        SceneManager.LoadScene(sceneIndex);
    }
}
