/*
 * When played, passes the card's damage to the player's ResolveAttack.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "Cards/AttackCard")]
public class AttackCard : Card
{
    public override void OnPlay(GameContext context, CardDisplay display)
    {
       context.player.ResolveAttack(damage);
    }
}
