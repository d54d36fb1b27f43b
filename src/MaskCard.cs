/*
 * When played, equips itself and its display on the player and plays its clip.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Cards/Mask Card")]
public class MaskCard : Card
{
    public AudioClip clip;
    public override void OnPlay(GameContext context, CardDisplay display)
    {
        context.player.EquipMask(this,display);
        AudioManager.Instance.PlaySFX(clip);
    }
}
