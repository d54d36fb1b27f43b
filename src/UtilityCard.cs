/*
 * Card asset that, when played, heals the player by healAmount through the context and plays
 * healClip.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Cards/UtilityCard")]
public class UtilityCard : Card
{
    public int healAmount = 6;
    public AudioClip healClip;

    public override void OnPlay(GameContext context, CardDisplay display)
    {
        context.player.Heal(healAmount);
        AudioManager.Instance.PlaySFX(healClip);
    }
}
