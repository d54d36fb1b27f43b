/*
 * Plays a short UI cutscene for equipping a mask. The player, mask and banner images slide from
 * configured offsets to their targets, then a full-screen flash fades in. A caller-supplied
 * callback runs while the flash is fully opaque, and the flash fades out before a finish callback
 * runs. PlayCutscene stores both callbacks and starts CutsceneRoutine, which chains the movement,
 * a hold, Flash and EndCutscene. ResetVisuals is used both at the start and at the flash peak,
 * hiding every image and restoring unit scale.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MaskCutsceneController : MonoBehaviour
{
    [Header("References")]
    public Image playerImage;
    public Image maskImage;
    public Image bannerImage;
    public Image flashImage;

    [Header("Timing")]
    public float bannerInTime = 0.25f;
    public float charactersMoveTime = 0.5f;
    public float holdBeforeFlashTime = 0.2f;
    public float flashInTime = 0.1f;
    public float flashOutTime = 0.2f;

    [Header("Positions")]
    public Vector2 playerStartOffset;
    public Vector2 maskStartOffset;
    public Vector2 bannerStartOffset;
    /// <summary>
    /// Set to zero in Awake and not changed here, so the banner and player end at the local origin
    /// while the mask ends at centerForMask.
    /// </summary>
    private Vector2 center;
    public Vector2 centerForMask;

    [Header("Scale")]
    public float cutsceneScale = 1.8f;
    public float cutsceneScaleMask = 1.8f;

    [Header("Curves")]
    public AnimationCurve bannerCurve;
    public AnimationCurve moveCurve;
    public AnimationCurve flashCurve;

    private System.Action onFlashPeak;
    private System.Action onFinished;

    void Awake()
    {
        flashImage.gameObject.SetActive(false);
        center = Vector2.zero;
    }

    public void PlayCutscene(Sprite playerSprite, Sprite maskSprite, Color bannerColor, System.Action onFlashPeakCallback, System.Action onFinishedCallback)
    {
        onFlashPeak = onFlashPeakCallback;
        onFinished = onFinishedCallback;

        // Clears scale and visibility left from a previous run before the images are reactivated;
        // SetupInitialState then applies the cutscene scale.
        ResetVisuals();

        playerImage.gameObject.SetActive(true);
        maskImage.gameObject.SetActive(true);
        bannerImage.gameObject.SetActive(true);

        playerImage.sprite = playerSprite;
        bannerImage.color = bannerColor;
        maskImage.sprite = maskSprite;

        StartCoroutine(CutsceneRoutine());
    }

    IEnumerator CutsceneRoutine()
    {
        SetupInitialState();

        // The banner and player animations run alongside and are not waited for; only the mask's
        // movement is awaited. With the default times (banner 0.25 s, characters 0.5 s), all three
        // have arrived when the hold begins.
        StartCoroutine(AnimatePosition(bannerImage.rectTransform, bannerStartOffset, center, bannerInTime, bannerCurve));
        StartCoroutine(AnimatePosition(playerImage.rectTransform, playerStartOffset, center, charactersMoveTime, moveCurve));
        yield return AnimatePosition(maskImage.rectTransform, maskStartOffset, centerForMask, charactersMoveTime, moveCurve);

        yield return new WaitForSeconds(holdBeforeFlashTime);

        yield return Flash();

        EndCutscene();
    }

    void SetupInitialState()
    {
        playerImage.rectTransform.localPosition = playerStartOffset;
        maskImage.rectTransform.localPosition = maskStartOffset;
        bannerImage.rectTransform.localPosition = bannerStartOffset;
        playerImage.rectTransform.localScale = Vector3.one * cutsceneScale;
        maskImage.rectTransform.localScale = Vector3.one * cutsceneScaleMask;
        SetAlpha(flashImage, 0f);
    }

    /// <summary>
    /// t grows by deltaTime/time each frame, so it passes 1 after about `time` seconds; at 60 fps
    /// with time 0.5 each step is about 0.033, roughly 30 frames. LerpUnclamped lets curve values
    /// outside 0..1 overshoot the target.
    /// </summary>
    IEnumerator AnimatePosition(RectTransform rt, Vector2 from, Vector2 to, float time, AnimationCurve curve)
    {
        float t = 0f;

        while (t < 1f)
        {
            t += Time.deltaTime / time;
            float eval = curve.Evaluate(t);

            rt.localPosition = Vector2.LerpUnclamped(from, to, eval);
            yield return null;
        }

        // The last t usually lands past 1, so the position is snapped to the exact target.
        rt.localPosition = to;
    }

    IEnumerator Flash()
    {
        flashImage.gameObject.SetActive(true);

        yield return AnimateAlpha(flashImage, 0f, 1f, flashInTime);
        onFlashPeak?.Invoke();
        // Everything is hidden while the flash is fully opaque, so the sprite swap in onFlashPeak
        // and the disappearance of the cutscene images are masked. ResetVisuals also deactivates
        // flashImage, so it is shown again for the fade-out.
        ResetVisuals();
        flashImage.gameObject.SetActive(true);
        yield return AnimateAlpha(flashImage, 1f, 0f, flashOutTime);

        flashImage.gameObject.SetActive(false);
    }

    IEnumerator AnimateAlpha(Image img, float from, float to, float time)
    {
        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / time;
            // Both fades use flashCurve; Mathf.Lerp clamps, so alpha stays between from and to
            // even if the curve overshoots.
            float a = Mathf.Lerp(from, to, flashCurve.Evaluate(t));
            SetAlpha(img, a);
            yield return null;
        }

        SetAlpha(img, to);
    }

    void SetAlpha(Image img, float a)
    {
        Color c = img.color;
        c.a = a;
        img.color = c;
    }

    void EndCutscene()
    {
        onFinished?.Invoke();
        // Cleared so the finish callback runs only once for each PlayCutscene.
        onFinished = null;
    }

    void ResetVisuals()
    {
        playerImage.gameObject.SetActive(false);
        maskImage.gameObject.SetActive(false);
        bannerImage.gameObject.SetActive(false);
        flashImage.gameObject.SetActive(false);

        playerImage.rectTransform.localScale = Vector3.one;
        maskImage.rectTransform.localScale = Vector3.one;
    }
}
