/*
 * When played, gives the player its shield amount and plays its clip through AudioManager.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Cards/DefenseCard")]
public class DefenseCard : Card
{
    public int shield;
    public AudioClip clip;
    public override void OnPlay(GameContext context, CardDisplay display)
    {
        context.player.ActivateShield(shield);
        AudioManager.Instance.PlaySFX(clip);
    }
}
