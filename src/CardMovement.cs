using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a card from the hand; released above playLineY it is played through HandManager,
/// otherwise it goes back to where it was picked up.
/// </summary>
public class CardMovement : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [Header("Play Area")]
    public float playLineY = 150f; // Altura sobre la mano a partir de la cual se juega la carta

    private RectTransform rectTransform;
    private HandManager handManager;
    private int currentState = 0; // 0 = en la mano, 1 = arrastrando
    private bool inputLocked = true; // Hasta que el mazo termine de repartir

    private Vector3 originalPosition;
    private Quaternion originalRotation;
    private Vector3 originalScale;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    void Start()
    {
        handManager = FindAnyObjectByType<HandManager>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (inputLocked) return;

        // Guardamos el estado de reposo para poder volver
        originalPosition = rectTransform.localPosition;
        originalRotation = rectTransform.localRotation;
        originalScale = rectTransform.localScale;
        currentState = 1;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (inputLocked || currentState != 1) return;

        rectTransform.anchoredPosition += eventData.delta;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (currentState != 1) return;

        if (rectTransform.anchoredPosition.y > playLineY)
        {
            currentState = 0;
            // PlayCard sends it back with TransitionToState0 if it can't be paid for.
            handManager.PlayCard(gameObject);
        }
        else
        {
            TransitionToState0();
        }
    }

    public void TransitionToState0()
    {
        currentState = 0;
        rectTransform.localPosition = originalPosition;
        rectTransform.localRotation = originalRotation;
        rectTransform.localScale = originalScale;
    }

    public void LockInput()
    {
        inputLocked = true;
    }

    public void UnlockInput()
    {
        inputLocked = false;
    }
}
