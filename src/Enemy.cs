/*
 * Holds the enemy's health and animates its attacks by moving its image's RectTransform relative
 * to the anchored position captured in Start. PerformAnimatedAttack runs a single lunge or a
 * two-hit combo; each hit damages the player through BattleManager, waits on TurnManager's hit
 * stop and shakes the camera. TakeDamage clamps health and reports zero health to TurnManager.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    public int health = 50;
    public int maxHealth = 50;
    public int attackDamage = 5;

    [Header("UI")]
    public TMP_Text textHealth;
    public Image enemyImage;

    [Header("Attack Animation")]
    public float strongBackDistance = 80f;
    public float strongForwardDuration = 0.15f;
    public float strongBackDuration = 0.25f;

    public float quickBackMultiplier = 0.25f;    // etapa muy pequeña
    public float quickSpeedMultiplier = 2f;     // mucho más rápido

    /// <summary>
    /// Captured once in Start; each attack starts from and ends at it, even if the image was moved
    /// elsewhere beforehand.
    /// </summary>
    private Vector3 originalPos;
    private RectTransform rect;

    void Start()
    {
        rect = enemyImage.rectTransform;
        originalPos = rect.anchoredPosition; // FIJO, NO local
    }

    public IEnumerator PerformAnimatedAttack(int damage , bool isDoubleAttack)
    {
        if (isDoubleAttack)
        {
            yield return StartCoroutine(DoubleAttackRoutine(damage));
        }
        else
        {
            yield return StartCoroutine(StrongAttackRoutine(damage));
        }
    }

    private IEnumerator StrongAttackRoutine(int damage)
    {
        Vector2 start = originalPos;
        // The wind-up goes right by strongBackDistance (80 by default) and the lunge only returns
        // to start, so damage lands at the base position.
        Vector2 back = start + Vector2.right * strongBackDistance;

        // Backstep
        yield return MoveOverTime(start, back, strongBackDuration);

        // Ataque + retorno
        yield return MoveOverTime(back, start, strongForwardDuration);

        // Daño
        BattleManager.Instance.player.TakeDamage(damage);
        yield return TurnManager.Instance.StartCoroutine(
            TurnManager.Instance.HitStop(0.07f)
        );

        TurnManager.Instance.ShakeCamera(1.5f);
    }

    private IEnumerator DoubleAttackRoutine(int damage)
    {
        Vector2 start = originalPos;

        // With defaults: a 20-unit step right (80 × 0.25), moves of 0.075 s (0.15 / 2), and
        // impacts fixed at 60 and 80 units left of base.
        float backDistance = strongBackDistance * quickBackMultiplier;
        float duration = strongForwardDuration / quickSpeedMultiplier;

        Vector2 back = start + Vector2.right * backDistance;

        // Impactos FIJOS desde la posición real
        Vector2 firstImpact = start - Vector2.right * (strongBackDistance * 0.75f);
        Vector2 secondImpact = start - Vector2.right * strongBackDistance;

        // Salida
        yield return MoveOverTime(start, back, duration);

        // Dash inicial
        yield return MoveOverTime(back, firstImpact, duration);
        // Each of the two hits deals the full damage argument, so the combo deals twice the value
        // passed in.
        BattleManager.Instance.player.TakeDamage(damage);
        yield return TurnManager.Instance.StartCoroutine(
            TurnManager.Instance.HitStop(0.03f)
        );
        TurnManager.Instance.ShakeCamera();

        // Pausa SUAVE (NO soltar golpe)
        yield return new WaitForSeconds(0.15f);

        // Micro-recoil (simula backstep)
        Vector2 smallRecoil =
            firstImpact + Vector2.right * (strongBackDistance * 0.3f);

        // Recoils 30% of strongBackDistance right of the first impact, e.g. 36 units left of base
        // with 80, at 80% of the dash duration.
        yield return MoveOverTime(firstImpact, smallRecoil, duration * 0.8f);

        // Segundo impacto
        yield return MoveOverTime(smallRecoil, secondImpact, duration);
        BattleManager.Instance.player.TakeDamage(damage);
        yield return TurnManager.Instance.StartCoroutine(
            TurnManager.Instance.HitStop(0.03f)
        );
        TurnManager.Instance.ShakeCamera();

        // Última pausa justo después del impacto
        yield return new WaitForSeconds(0.1f);

        // RETORNO A POSICIÓN BASE (CRÍTICO)
        yield return MoveOverTime(secondImpact, start, duration);
    }



    /// <summary>
    /// SmoothStep eases the motion and the loop ends with a snap to the target, so a zero or
    /// negative duration jumps there without waiting a frame.
    /// </summary>
    private IEnumerator MoveOverTime(Vector2 from, Vector2 to, float duration)
    {
        float time = 0f;

        while (time < duration)
        {
            float t = time / duration;
            t = Mathf.SmoothStep(0f, 1f, t);

            rect.anchoredPosition = Vector2.Lerp(from, to, t);

            time += Time.deltaTime;
            yield return null;
        }

        rect.anchoredPosition = to;
    }


    public void PerformAction(int customDamage)
    {
        Debug.Log("Enemigo ataca por " + customDamage);
        BattleManager.Instance.player.TakeDamage(customDamage);
    }

    public void PerformAction()
    {
        PerformAction(attackDamage);
    }

    public void TakeDamage(int amount)
    {
        // Clamped to 0..maxHealth, so a negative amount heals but never past the maximum.
        health -= amount;
        health = Mathf.Clamp(health, 0, maxHealth);
        TurnManager.Instance.UpdateUI();

        // Fires on every call made while health is zero, not only on the hit that first reaches
        // it.
        if (health <= 0)
        {
            TurnManager.Instance.OnEnemyDefeatedFinalHit();
        }
    }
}
