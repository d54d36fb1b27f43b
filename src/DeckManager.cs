using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeckManager : MonoBehaviour
{
    public List<Card> allCards = new List<Card>(); // Todas las cartas posibles
    private int currentIndex = 0; // Índice actual para "robar"
    private HandManager hand;

    void Start()
    {
        // Inspector contents are discarded; the deck is whatever lives under Resources/Cards.
        allCards.Clear();
        allCards.AddRange(Resources.LoadAll<Card>("Cards"));

        // Guardamos referencia al HandManager ANTES de robar
        hand = FindAnyObjectByType<HandManager>();

        // Robamos mano inicial válida
        StartCoroutine(GenerateValidOpeningHand());
    }


    void ShuffleDeck()
    {
        // Fisher–Yates shuffle; Random.Range's int max is exclusive, so i + 1 lets a card stay
        // put.
        for (int i = allCards.Count - 1; i > 0; i--)
        {
            int randomIndex = Random.Range(0, i + 1);
            (allCards[i], allCards[randomIndex]) = (allCards[randomIndex], allCards[i]);
        }
    }

    /// <summary>
    /// allCards never shrinks, so after a full pass it reshuffles and a card already in hand can be
    /// drawn again.
    /// </summary>
    public void DrawCard()
    {
        if (allCards.Count == 0) return;

        // Roba la carta y envíala directamente a la mano
        Card card = allCards[currentIndex];
        hand.AddCardToHand(card);

        // Avanza al siguiente índice
        currentIndex++;

        // Si llegamos al final, volvemos al inicio y barajamos
        if (currentIndex >= allCards.Count)
        {
            currentIndex = 0;
            ShuffleDeck();
        }
    }
    public IEnumerator GenerateValidOpeningHand()
    {
        hand.LockAllCards();
        // 1. Seguimos robando hasta encontrar una combinación válida
        bool validHand = false;

        // Needs at least maxHandSize cards and at least two mask cards, or this never ends or
        // throws.
        while (!validHand)
        {
            ShuffleDeck(); // Barajeamos antes de probar la mano

            // Simulación: tomamos las primeras cartas del mazo sin moverlas
            List<Card> testHand = new List<Card>();
            for (int i = 0; i < hand.maxHandSize; i++)
            {
                testHand.Add(allCards[i]);
            }

            validHand = IsValidOpeningHand(testHand);
        }

        // 2. Si llegamos aquí, tenemos una mano válida → ahora sí añadimos con delay
        for (int i = 0; i < hand.maxHandSize; i++)
        {
            hand.AddCardToHand(allCards[i]);
            yield return new WaitForSeconds(hand.drawDelay);
        }

        // Actualizamos currentIndex para continuar "robando" el mazo
        currentIndex = hand.maxHandSize;
        hand.UnLockAllCards();
    }

    private bool IsValidOpeningHand(List<Card> testHand)
    {
        int maskCount = 0;
        foreach (Card card in testHand)
        {
            // A card counts once even if it lists several mask types.
            if (card.cardType.Contains(Card.CardType.MascaraAtaque) ||
                card.cardType.Contains(Card.CardType.MascaraDefensa) ||
                card.cardType.Contains(Card.CardType.MascaraUtilidad))
            {
                maskCount++;
            }
        }

        // Exactamente 2 máscaras en la mano inicial
        return maskCount <= 2 && maskCount > 1;
    }

    /// <summary>
    /// DrawCard adds nothing when allCards is empty, so this only finishes with a nonempty deck.
    /// </summary>
    public IEnumerator FillHandToMax()
    {
        while (hand.cardsInHand.Count < hand.maxHandSize)
        {
            DrawCard();
            yield return new WaitForSeconds(hand.drawDelay);
        }
        hand.UnLockAllCards();
    }
}
