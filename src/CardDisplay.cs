/*
 * Writes a Card asset's name, text and energy cost into UI text, tints the frame by its first
 * damage type, and picks the main art and type icon from typeSprites by its first card type. Start
 * refreshes once, and UpdatedCardDisplay can be called again after cardData changes. Mask card
 * types hide the type icon and the text background but still swap the main art.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inspector-editable pairing of a card type with its main art and its small type icon.
/// </summary>
[Serializable]
public class CardSprite
{
    public Card.CardType type;
    public Sprite sprite;
    public Sprite spriteIcon;
}

public class CardDisplay : MonoBehaviour
{
    public Card cardData;
    public Image cardImage; // Color o marco de la carta
    public Image spriteImage; // Imagen principal de la carta
    public Image typeIconImage; // Ícono de tipo de máscara
    public Image cardTextImage; // Fondo del texto de la carta
    public TMP_Text nameText;
    public TMP_Text cardText;
    public TMP_Text healthText;
    public TMP_Text energyCostText;

    [Header("Type Sprites")]
    public List<CardSprite> typeSprites;

    [Header("Damage Type Colors")]
    public Color ataqueColor = new Color(0.5f, 0.1f, 0.1f);
    public Color defensaColor = new Color(0.2f, 0.3f, 0.5f);
    public Color utilidadColor = new Color(0.2f, 0.5f, 0.2f);
    public Color mascaraColor = new Color(0.6f, 0.5f, 0.2f);

    void Start()
    {
        UpdatedCardDisplay();
    }

    public void UpdatedCardDisplay()
    {
        nameText.text = cardData.cardName;
        cardText.text = cardData.cardText;
        energyCostText.text = cardData.energyCost.ToString();

        UpdateCardColor();
        UpdateTypeIcons();
    }

    private void UpdateCardColor()
    {
        // Only the first damage type decides the color; with a null or empty list the frame keeps
        // whatever color it already had.
        if (cardData.damageType == null || cardData.damageType.Count == 0) return;

        switch (cardData.damageType[0])
        {
            case Card.DamageType.Ataque:
                cardImage.color = ataqueColor;
                break;
            case Card.DamageType.Defensa:
                cardImage.color = defensaColor;
                break;
            case Card.DamageType.Utilidad:
                cardImage.color = utilidadColor;
                break;
            case Card.DamageType.Mascara:
                cardImage.color = mascaraColor;
                break;
        }
    }

    private void UpdateTypeIcons()
    {
        // With no card type the icon image is disabled and the cost text shown; when a type
        // exists, the cost text visibility is not changed here.
        if (cardData.cardType == null || cardData.cardType.Count == 0)
        {
            typeIconImage.enabled = false;
            energyCostText.gameObject.SetActive(true);
            return;
        }

        var cardTypeValue = cardData.cardType[0];
        bool isMask = IsMascara(cardTypeValue);

        typeIconImage.gameObject.SetActive(!isMask);
        cardTextImage.gameObject.SetActive(!isMask);

        // The first entry whose type matches wins; if none matches, both sprites keep their
        // previous values.
        foreach (var typeSprite in typeSprites)
        {
            if (typeSprite.type == cardTypeValue)
            {
                spriteImage.sprite = typeSprite.sprite; // La imagen principal SIEMPRE cambia
                if (!isMask) typeIconImage.sprite = typeSprite.spriteIcon;
                break;
            }
        }
    }

    /// <summary>
    /// Only the three Mascara types count as masks; Ataque, Defensa, Utilidad and None do not.
    /// </summary>
    private bool IsMascara(Card.CardType type)
    {
        return type == Card.CardType.MascaraAtaque ||
               type == Card.CardType.MascaraDefensa ||
               type == Card.CardType.MascaraUtilidad;
    }
}
