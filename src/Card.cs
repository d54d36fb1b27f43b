using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Card", menuName = "Scriptable Objects/Card")]
public class Card : ScriptableObject
{
    public string cardName;
    public string cardText;
    public int energyCost = 1;

    /// <summary>
    /// Only the first entry picks the art; deck checks find mask types anywhere.
    /// </summary>
    public List<CardType> cardType;       // Para la máscara
    public int damage;
    /// <summary>
    /// Only the first entry picks the card colour.
    /// </summary>
    public List<DamageType> damageType;   // Para el color

    // Enum para el tipo de máscara
    public enum CardType
    {
        Ataque,
        Defensa,
        Utilidad,
        MascaraAtaque,
        MascaraDefensa,
        MascaraUtilidad,
        None
    }

    // Enum para el color de la carta
    public enum DamageType
    {
        Ataque,
        Defensa,
        Utilidad,
        Mascara
    }

    /// <summary>
    /// HandManager calls this overload; subclasses override it.
    /// </summary>
    public virtual void OnPlay(GameContext context, CardDisplay display)
    {
        Debug.Log("Se jugó carta base: " + cardName);
    }
    public virtual void OnPlay()
    {
        Debug.Log("Se jugó la carta: " + cardName);
    }
}
