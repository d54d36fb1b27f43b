/*
 * Owns the card objects in hand. AddCardToHand instantiates the prefab, binds its Card and
 * animates it from drawStartOffset and a reduced scale to the hand origin; when that animation
 * ends the whole hand is laid out as a fan. PlayCard asks TurnManager whether the cost is
 * affordable, runs the card's OnPlay with the battle context, spends the energy, removes it from
 * the list and fades it out. LockAllCards and UnLockAllCards toggle input on every listed card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HandManager : MonoBehaviour
{
    public DeckManager deckManager;
    public GameObject cardPrefab; // Prefab de la carta
    public Transform handTransform; // Parent donde se instancian las cartas
    public float fanSpread = 5f; // Ángulo entre cartas
    public float cardSpacing = 5f; // Separación horizontal
    public float verticalSpacing = 10f;

    /// <summary>
    /// List order is fan order, left to right; drawn cards are appended and played ones removed.
    /// </summary>
    public List<GameObject> cardsInHand = new List<GameObject>();

    [Header("Draw Animation")]
    [Range(0.1f, 1f)]
    public float spawnScaleFactor = 0.75f;

    public float drawMoveTime = 0.25f;
    public AnimationCurve drawCurve;
    public float drawDelay = 0.15f;
    public Vector2 drawStartOffset = new Vector2(0, -300);


    void Start() { }

    void Update() { }

    [Header("Hand Settings")] public int maxHandSize = 6;

    public void AddCardToHand(Card cardData)
    {
        GameObject cardInstance = Instantiate(cardPrefab, handTransform);
        cardsInHand.Add(cardInstance);

        CardDisplay display = cardInstance.GetComponent<CardDisplay>();
        display.cardData = cardData;

        RectTransform rt = cardInstance.GetComponent<RectTransform>();

        // The prefab's scale is the final size; the card starts at spawnScaleFactor of it, e.g.
        // 0.75 of full size.
        Vector3 targetScale = rt.localScale;
        Vector3 startScale = targetScale * spawnScaleFactor;

        rt.localScale = startScale;
        rt.localPosition = drawStartOffset;

        StartCoroutine(AnimateCardDraw(rt, startScale, targetScale));
    }

    private IEnumerator AnimateCardDraw(
        RectTransform rt,
        Vector3 startScale,
        Vector3 targetScale)
    {
        Vector3 startPos = rt.localPosition;
        Vector3 endPos = Vector3.zero; // posición final en la mano

        float t = 0f;

        // LerpUnclamped lets drawCurve overshoot; the snap after the loop lands exactly on the
        // origin and target scale.
        while (t < 1f)
        {
            t += Time.deltaTime / drawMoveTime;
            float curveT = drawCurve.Evaluate(t);

            Vector3 pos = Vector3.LerpUnclamped(startPos, endPos, curveT);
            Vector3 scale = Vector3.LerpUnclamped(startScale, targetScale, curveT);

            rt.localPosition = pos;
            rt.localScale = scale;

            yield return null;
        }

        rt.localPosition = endPos;
        rt.localScale = targetScale;

        // Layout runs when each draw animation ends and covers every listed card, including ones
        // still animating.
        UpdateHandVisuals();
    }


    private void UpdateHandVisuals()
    {
        int count = cardsInHand.Count;

        // Handled apart because the height formula below divides by count − 1; with no cards the
        // loop does nothing.
        if (count == 1)
        {
            // Una sola carta → centro perfecto
            cardsInHand[0].transform.localRotation = Quaternion.identity;
            cardsInHand[0].transform.localPosition = Vector3.zero;
            return;
        }

        for (int i = 0; i < count; i++)
        {
            // Ángulo del abanico
            float angle = fanSpread * (i - (count - 1) / 2f);
            cardsInHand[i].transform.localRotation = Quaternion.Euler(0, 0, angle);

            // Separación horizontal centrada
            float x = cardSpacing * (i - (count - 1) / 2f);

            // Curva parabólica normalizada [-1 → 1]
            float normalized = (2f * i) / (count - 1) - 1f;

            // Altura de la carta (parábola)
            float y = verticalSpacing * (1f - normalized * normalized);

            // Aplicar posición
            cardsInHand[i].transform.localPosition = new Vector3(x, y, 0);
        }
    }


    public void PlayCard(GameObject cardObject)
    {
        CardDisplay display = cardObject.GetComponent<CardDisplay>();
        CardMovement movement = cardObject.GetComponent<CardMovement>();
        Card cardData = display.cardData;

        // NO HAY ENERGÍA → regresar carta
        if (!TurnManager.Instance.CanSpendEnergy(cardData.energyCost))
        {
            // Si la carta NO se jugó, regresa a la posición original
            movement.TransitionToState0();
            // An unaffordable card stays in cardsInHand and its movement component sends it back.
            return;
        }

        // OnPlay runs before energy is spent and while the card is still in cardsInHand.
        cardData.OnPlay(BattleManager.Instance.Context, display);
        TurnManager.Instance.SpendEnergy(cardData.energyCost);

        cardsInHand.Remove(cardObject);

        // Detener input
        if (movement != null)
            movement.enabled = false;

        // Reparentar sin mover
        RectTransform rt = cardObject.GetComponent<RectTransform>();
        // worldPositionStays keeps the card where it is on screen while taking it out of the fan
        // layout.
        rt.SetParent(handTransform.parent, true);
        rt.localRotation = Quaternion.identity;

        // Reorganizar mano
        UpdateHandVisuals();

        // Fade + destroy
        StartCoroutine(FadeAndDestroy(cardObject));
    }

    public void LockAllCards()
    {
        foreach (GameObject card in cardsInHand)
        {
            card.GetComponent<CardMovement>().LockInput();
        }
    }

    public void UnLockAllCards()
    {
        foreach (GameObject card in cardsInHand)
        {
            card.GetComponent<CardMovement>().UnlockInput();
        }
    }
    
    /// <summary>
    /// Fades alpha to 0 over 0.4 s through a CanvasGroup, adding one if missing, then destroys the
    /// card.
    /// </summary>
    private IEnumerator FadeAndDestroy(GameObject card)
    {
        CanvasGroup canvasGroup = card.GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = card.AddComponent<CanvasGroup>();
        }

        float duration = 0.4f;
        float t = 0f;

        while (t < duration)
        {
            t += Time.deltaTime;
            float k = t / duration;

            // Fade hacia transparente
            canvasGroup.alpha = Mathf.Lerp(1f, 0f, k);

            yield return null;
        }

        canvasGroup.alpha = 0f;
        Destroy(card);
    }
}
