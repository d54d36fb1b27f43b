/*
 * Holds the player's combat state and applies the game's damage, healing, shield and burn rules,
 * with the equipped mask card changing the numbers. An attack mask adds damage both dealt and
 * taken, a defense mask adds shield and turns part of it into delayed damage, and a utility mask
 * doubles one heal per turn. Most changes refresh the UI through TurnManager.Instance. EquipMask
 * sets the mask at once, so its rules apply immediately, and hands ApplyMask to the cutscene so
 * the sprite, material and idle animation change at the flash peak.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.VFX;
using System.Collections.Generic;


/// <summary>
/// Per mask type, the outline material and sprite that ApplyMask puts on the player image, plus
/// bonus values.
/// </summary>
[System.Serializable]
public class MaskEffect
{
    public Card.CardType maskType;

    [Header("Visual")]
    public Material outlineMaterial;
    public Sprite playerSprite;

    [Header("Stats")]
    public int attackBonus;
    public int defenseBonus;
    public int utilityBonus;

}
public class Player : MonoBehaviour
{
    public MaskCard currentMask;


    [Header("Player Visuals")]
    public Image playerImage;

    [Header("Base")]
    public Material normalMat;
    public Sprite normalSprite;
    public Sprite originalSprite;

    [Header("Mask Effects")]
    public List<MaskEffect> maskEffects;


    [Header("VFX a reproducir")]
    public VisualEffect visualEffectAttack;

    public VisualEffect visualEffectGotAttack;

    [Header("Sound SFX")]
    public AudioSource audioSource;
    public AudioClip audioClipHit;
    public AudioClip audioClipEnemyHit;


    [Header("UI")]
    public TMP_Text textHealth;
    public TMP_Text shieldAmount;
    public MaskCutsceneController maskCutsceneController;

    public int health = 30;
    public int maxHealth = 30;
    private bool blueHealUsedThisTurn = false;
    public int burnStacks = 0;
    private int burnTurnsRemaining = 0;

    public int BurnStacks => burnStacks;
    public int BurnTurns => burnTurnsRemaining;

    public int shield = 0;

    private int shieldGeneratedThisTurn = 0;
    /// <summary>
    /// Damage stored by the defense mask conversion and dealt on the next
    /// ResolvePendingShieldDamage.
    /// </summary>
    private int pendingShieldDamage = 0;
    public int PendingShieldConversion => pendingShieldDamage;

    private void Start()
    {
        // Both effects are stopped at start so they only show when a hit lands.
        visualEffectGotAttack.Stop();
        visualEffectAttack.Stop();
    }

    public void ApplyBurn(int amount, int turns)
    {
        burnStacks += amount;
        // Stacks add up while the duration keeps the longer value: burn 2 for 3 turns, then 1 for
        // 2 turns, gives 3 stacks for 3 turns.
        burnTurnsRemaining = Mathf.Max(burnTurnsRemaining, turns);

        Debug.Log($"Player recibe Burn {amount} por {turns} turnos");
    }

    public bool IsMask(Card.CardType type)
    {
        if (currentMask == null) return false;

        return currentMask.cardType.Contains(type);
    }

    public void TakeDamage(int amount)
    {
        int incomingDamage = amount;

        // The attack mask also raises damage taken by 2.
        if (IsMask(Card.CardType.MascaraAtaque))
            incomingDamage += 2;

        // Shield absorbs first: 5 damage with the attack mask becomes 7, a shield of 4 takes 4,
        // and health loses 3.
        if (shield > 0)
        {
            int damageToShield = Mathf.Min(shield, incomingDamage);
            shield -= damageToShield;
            incomingDamage -= damageToShield;            
        }

        if (incomingDamage > 0)
            health -= incomingDamage;

        health = Mathf.Max(health, 0);

        visualEffectGotAttack.Play();
        audioSource.PlayOneShot(audioClipEnemyHit);
        StartCoroutine(StopVFXAfterSeconds(visualEffectGotAttack, 1f));
        
        Debug.Log($"Jugador recibe daño: {amount} | Shield restante: {shield} | Vida restante: {health}");

        TurnManager.Instance.UpdateUI();

        if (health <= 0)
            TurnManager.Instance.OnPlayerDefeated();
    }

    public void DoDamage(int amount)
    {
        visualEffectAttack.Play();
        audioSource.PlayOneShot(audioClipHit);
        StartCoroutine(StopVFXAfterSeconds(visualEffectAttack, 1f));
        TurnManager.Instance.enemy.TakeDamage(amount);
        Debug.Log("Enemy recibe daño: " +  amount);
        TurnManager.Instance.UpdateUI();
    }

    private System.Collections.IEnumerator StopVFXAfterSeconds(VisualEffect vfx, float time)
    {
        yield return new WaitForSeconds(time);
        vfx.Stop();
    }

    public void Heal(int amount)
    {
        int healAmount = amount;

        // Only the first heal each turn is doubled, and ResetTurnStats clears the flag. With the
        // mask, Heal(4) adds 8, then the total is capped at maxHealth.
        if (IsMask(Card.CardType.MascaraUtilidad) && !blueHealUsedThisTurn)
        {
            healAmount *= 2;
            blueHealUsedThisTurn = true;
            Debug.Log("Máscara utilidad duplica la curación!");
        }

        health += healAmount;
        health = Mathf.Min(health, maxHealth);

        Debug.Log("Player se cura: " + healAmount);

        TurnManager.Instance.UpdateUI();
    }

    public void ResetTurnStats()
    {
        shieldGeneratedThisTurn = 0;
        blueHealUsedThisTurn = false;
    }

    public void ResolveBurn()
    {
        if (burnTurnsRemaining <= 0 || burnStacks <= 0)
            return;

        Debug.Log($"Burn hace {burnStacks} daño");

        // Burn damage goes through TakeDamage, so shield absorbs it and the attack mask adds 2 to
        // it.
        TakeDamage(burnStacks);

        burnTurnsRemaining--;

        // Stacks are cleared only when the last turn runs out.
        if (burnTurnsRemaining <= 0)
        {
            burnStacks = 0;
            Debug.Log("Burn terminado");
        }
    }

    public void ResolveDefenseMaskConversion()
    {
        if (!IsMask(Card.CardType.MascaraDefensa))
            return;

        // At most 3 of the shield gained this turn is converted: 5 generated moves 3 from shield
        // into pending damage, while 2 generated moves 2.
        int maxConvertible = Mathf.Min(3, shieldGeneratedThisTurn);

        if (maxConvertible <= 0)
            return;

        shield -= maxConvertible;

        // Adds to any damage already pending.
        pendingShieldDamage += maxConvertible;

        Debug.Log($"Máscara Verde prepara {maxConvertible} daño para el próximo turno");

        TurnManager.Instance.ShowShieldReflectUI(pendingShieldDamage);
    }    
        
    public void ResolvePendingShieldDamage()
    {   
        if (pendingShieldDamage <= 0)
            return;
        
        Debug.Log($"Escudo refleja {pendingShieldDamage} daño");
        
        // Goes through DoDamage rather than ResolveAttack, so the attack mask's +3 is not added.
        DoDamage(pendingShieldDamage);
        
        pendingShieldDamage = 0;

        TurnManager.Instance.HideShieldReflectUI();
    }

    public void ActivateShield(int amount)
    {
        int finalShield = amount;

        if (IsMask(Card.CardType.MascaraDefensa))
            finalShield += 1;
        
        shield += finalShield;
        // The defense mask's extra point also counts as generated shield for the conversion.
        shieldGeneratedThisTurn += finalShield;

        Debug.Log($"Player gana {finalShield} de escudo");
        TurnManager.Instance.UpdateUI();
    }

    public SpriteSequenceAnimator spriteAnimator;

    void Awake()
    {
        // Captured before any mask changes the sprite; EquipMask passes it as the player picture
        // in the cutscene.
        originalSprite = playerImage.sprite;

    }

    public void EquipMask(MaskCard mask, CardDisplay display)
    {
        currentMask = mask;
        // BeginActionResolution and EndActionResolution bracket the cutscene, with
        // OnMaskAnimationFinished as its finish callback.
        TurnManager.Instance.BeginActionResolution();
        maskCutsceneController.PlayCutscene(
            originalSprite,
            display.spriteImage.sprite,
            display.cardImage.color,
            ApplyMask,
            OnMaskAnimationFinished);
    }

    void OnMaskAnimationFinished()
    {
        TurnManager.Instance.EndActionResolution();
    }

    public void ResolveAttack(int baseDamage)
    {
        int finalDamage = baseDamage;

        if (IsMask(Card.CardType.MascaraAtaque))
            finalDamage += 3;

        DoDamage(finalDamage);
    }

    void ApplyMask()
    {
        // Resetting first means a null mask, or one with no matching MaskEffect, leaves the normal
        // look.
        ResetToNormal();

        if (currentMask == null)
            return;
        foreach (var effect in maskEffects)
        {
            // The first entry in maskEffects whose type the mask contains wins, and later matches
            // are ignored. With no match, the idle animation is left unchanged.
            if (currentMask.cardType.Contains(effect.maskType))
            {
                ApplyEffect(effect);
                ChangeIdleByMask(effect.maskType);
                break;
            }
        }

    }
    
    void ChangeIdleByMask(Card.CardType type)
    {
        switch (type)
        {
            case Card.CardType.MascaraAtaque:
                spriteAnimator.ChangeIdle(SpriteSequenceAnimator.WolfIdleState.Attack);
                break;

            case Card.CardType.MascaraDefensa:
                spriteAnimator.ChangeIdle(SpriteSequenceAnimator.WolfIdleState.Defense);
                break;

            case Card.CardType.MascaraUtilidad:
                spriteAnimator.ChangeIdle(SpriteSequenceAnimator.WolfIdleState.Utility);
                break;

            // Any other type falls back to the normal idle.
            default:
                spriteAnimator.ChangeIdle(SpriteSequenceAnimator.WolfIdleState.Normal);
                break;
        }
    }

    void ApplyEffect(MaskEffect effect)
    {
        // Null fields are skipped, so they keep the normal material or sprite set by
        // ResetToNormal.
        if (effect.outlineMaterial != null)
            playerImage.material = effect.outlineMaterial;

        if (effect.playerSprite != null)
            playerImage.sprite = effect.playerSprite;


    }

    void ResetToNormal()
    {
        playerImage.material = normalMat;
        playerImage.sprite = normalSprite;
    }
}
