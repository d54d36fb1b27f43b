/*
 * Card asset type whose OnPlay override has an empty body.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "Cards/AttackCard2")]
public class AttackCard2 : Card
{
    public override void OnPlay(GameContext context, CardDisplay display)
    {
        
    }
}
