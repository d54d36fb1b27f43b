/*
 * Runs a card battle's turn cycle between one player and one enemy through a scene-wide singleton
 * set in Awake. Start opens the first player turn. Spending energy to zero, or calling
 * EndPlayerTurn directly, hands control to EnemyTurnRoutine, which waits, lets the enemy attack
 * and then opens the next player turn. The enemy intent text shown at the start of a player turn
 * uses the same turnCount formula as the later attack, so the two must stay in step. Defeat
 * callbacks set gameEnded once, lock the hand and play fade-based end screens, while UpdateUI
 * refreshes every bound label from player, enemy and energy state.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TurnManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, and other components reach the manager through this static reference.
    /// </summary>
    public static TurnManager Instance;

    public enum TurnState
    {
        PlayerTurn,
        EnemyTurn,
        Busy
    }

    public HandManager hand;
    public DeckManager deck;
    /// <summary>
    /// True while a played card's action is running. SpendEnergy then leaves the turn open, and
    /// EndActionResolution closes it once the action finishes.
    /// </summary>
    bool isResolvingAction = false;
    public int currentEnergy;

    [Header("Energy")]
    public int maxEnergy = 3;

    [Header("References")]
    public Enemy enemy;
    public Player player;

    [Header("Camera Shake")]
    public UIShake uiShake; // el de la cámara
    public float shakeDuration = 0.15f;
    public float shakeStrength = 0.15f;

    /// <summary>
    /// Set by the first end-of-battle callback, so later defeat calls and a pending enemy routine
    /// do nothing.
    /// </summary>
    bool gameEnded = false;
    [Header("End Game UI")]
    public CanvasGroup fadeCanvas;
    public GameObject container;
    public Image resultImage;
    public TMP_Text resultText;
    public Sprite winSprite;
    public Sprite loseSprite;

    [Header("UI")]
    public TMP_Text energyText;
    public TMP_Text turnText;
    public TMP_Text enemyIntentText;
    public Image turnUI;

    [Header("UI Mascara Daño")]
    public GameObject PlusDañoJugadorUI;
    public GameObject PlusDañoEnemyUI;

    [Header("UI Defensa")]
    public GameObject DañoRelejoEnemyContainer;
    public TMP_Text DañoRelejoEnemyUI;

    [Header("UI Burn")]
    public GameObject BurnUI;
    /// <summary>
    /// Busy marks transitions and end screens. Only PlayerTurn allows spending energy or ending the
    /// turn.
    /// </summary>
    public TurnState State { get; private set; }

    [Header("Audio")]
    public AudioSource music;
    public AudioClip musicEnd;

    /// <summary>
    /// Stays 0 through the first player turn and grows by one on each later one, so its parity
    /// decides the enemy's attack pattern.
    /// </summary>
    int turnCount = 0;
    /// <summary>
    /// Lets the opening turn skip both the increment and the hand refill.
    /// </summary>
    bool firstTurnPlayed = false;

    public void OnEnemyDefeated()
    {
        if (gameEnded) return;
        gameEnded = true;

        StartCoroutine(EndGameRoutine(true));
    }

    public void OnEnemyDefeatedFinalHit()
    {
        if (gameEnded) return;
        gameEnded = true;

        StartCoroutine(FinalHitRoutine(true));
    }

    public void OnPlayerDefeatedFinalHit()
    {
        if (gameEnded) return;
        gameEnded = true;

        StartCoroutine(FinalHitRoutine(false));
    }

    /// <summary>
    /// The final-blow sequence is a double-strength shake and a quarter-second freeze, then a quick
    /// flash in and out of the fade canvas before the result screen. The pauses use real-time
    /// waits.
    /// </summary>
    IEnumerator FinalHitRoutine(bool playerWon)
    {
        State = TurnState.Busy;
        hand.LockAllCards();

        ShakeCamera(2f);

        yield return StartCoroutine(HitStop(0.25f));

        fadeCanvas.gameObject.SetActive(true);
        fadeCanvas.alpha = 0f;

        yield return StartCoroutine(Fade(0f, 1f, 0.15f));

        yield return new WaitForSecondsRealtime(0.1f);

        yield return StartCoroutine(Fade(1f, 0f, 0.15f));

        yield return new WaitForSecondsRealtime(0.2f);

        yield return StartCoroutine(ShowEndGameUI(playerWon));
    }

    /// <summary>
    /// Shows the result panel and switches to the ending clip at normal pitch when both audio
    /// references are set. It then pulses the fade canvas: half a second to opaque, a 0.3 s hold,
    /// and half a second back to clear.
    /// </summary>
    IEnumerator ShowEndGameUI(bool playerWon)
    {
        container.SetActive(true);

        if (playerWon)
        {
            resultImage.sprite = winSprite;
            resultText.text = "GANASTE";
        }
        else
        {
            resultImage.sprite = loseSprite;
            resultText.text = "PERDISTE";
        }

        if (music != null && musicEnd != null)
        {
            music.Stop();
            music.clip = musicEnd;
            music.pitch = 1f;
            music.Play();
        }

        fadeCanvas.alpha = 0f;

        yield return StartCoroutine(Fade(0f, 1f, 0.5f));

        yield return new WaitForSecondsRealtime(0.3f);

        yield return StartCoroutine(Fade(1f, 0f, 0.5f));
    }

    /// <summary>
    /// Player defeat goes through the same flash-and-result sequence as the final hit.
    /// </summary>
    public void OnPlayerDefeated()
    {
        if (gameEnded) return;

        OnPlayerDefeatedFinalHit();
    }

    /// <summary>
    /// Ending without hit effects: fade to opaque over half a second, set the result art and ending
    /// music behind the cover, enable the panel, then reveal it over one second.
    /// </summary>
    IEnumerator EndGameRoutine(bool playerWon)
    {
        State = TurnState.Busy;
        hand.LockAllCards();

        yield return StartCoroutine(Fade(0f, 1f, 0.5f));

        if (playerWon)
        {
            resultImage.sprite = winSprite;
            resultText.text = "GANASTE";
            music.clip = musicEnd;
        }
        else
        {
            // Only the losing ending slows the music.
            music.pitch = 0.8f; 
            music.clip = musicEnd;
            resultImage.sprite = loseSprite;
            resultText.text = "PERDISTE";
        }
        music.Play();

        container.SetActive(true);
        resultImage.gameObject.SetActive(true);
        resultText.gameObject.SetActive(true);

        // Mostrar pantalla
        yield return StartCoroutine(Fade(1f, 0f, 1f));
    }
    /// <summary>
    /// Linear alpha tween driven by scaled Time.deltaTime. For example, 0 to 1 over 0.5 s at 60 fps
    /// reaches about 0.5 after 15 frames. The last assignment lands exactly on the target, and a
    /// zero duration skips the loop and jumps straight there.
    /// </summary>
    IEnumerator Fade(float from, float to, float duration)
    {
        float elapsed = 0f;
        fadeCanvas.alpha = from;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            fadeCanvas.alpha = Mathf.Lerp(from, to, elapsed / duration);
            yield return null;
        }

        fadeCanvas.alpha = to;
    }

    public void ShowShieldReflectUI(int amount)
    {
        DañoRelejoEnemyContainer.SetActive(true);
        DañoRelejoEnemyUI.text = amount.ToString();
    }

    public void HideShieldReflectUI()
    {
        DañoRelejoEnemyContainer.SetActive(false);
    }

    /// <summary>
    /// Call this before a card's effect spends energy and pair it with EndActionResolution, so the
    /// turn cannot end partway through the effect.
    /// </summary>
    public void BeginActionResolution()
    {
        isResolvingAction = true;
    }

    public void EndActionResolution()
    {
        isResolvingAction = false;

        // Performs the end of turn that SpendEnergy held back when energy reached zero while an
        // action was still resolving.
        if (currentEnergy <= 0 && State == TurnState.PlayerTurn)
        {
            EndPlayerTurn();
        }
    }

    public void ShakeCamera()
    {
        uiShake.Shake(shakeDuration, shakeStrength);
    }

    /// <summary>
    /// Scales both duration and strength. With the defaults, a multiplier of 2 gives 0.3 s at
    /// strength 0.3.
    /// </summary>
    public void ShakeCamera(float multiplier)
    {
        uiShake.Shake(
            shakeDuration * multiplier,
            shakeStrength * multiplier
        );
    }

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        StartPlayerTurn();
    }

    /// <summary>
    /// Opens a player turn. It starts the burn tick, applies pending shield damage, resets per-turn
    /// stats, refills the hand after the first turn, restores energy and announces the enemy's next
    /// attack.
    /// </summary>
    void StartPlayerTurn()
    {
        // Runs alongside the rest of this method, so the burn lands about 0.6 s after the turn has
        // already opened.
        StartCoroutine(ResolveBurnWithDelay());

        player.ResolvePendingShieldDamage();
        // A battle ended by reflect damage gets no new turn.
        if (gameEnded) return;
        player.ResetTurnStats();

        if (firstTurnPlayed)
        {
            turnCount++;
            StartCoroutine(deck.FillHandToMax());
        }
        else
        {
            firstTurnPlayed = true;
        }

        State = TurnState.PlayerTurn;

        currentEnergy = maxEnergy;

        // An even turnCount means two half-strength hits and an odd one means one full hit. With
        // attackDamage 5, the first turn (turnCount 0) announces 2 hits of CeilToInt(2.5) = 3.
        int attacks = (turnCount % 2 == 0) ? 2 : 1;

        int damage = enemy.attackDamage;

        if (attacks == 2)
            damage = Mathf.CeilToInt(enemy.attackDamage / 2f);

        enemyIntentText.text =
            attacks == 2
            ? $"Atacará 2 veces por {damage} de daño"
            : $"Atacará 1 vez por {damage} de daño";

        UpdateUI();

        Debug.Log("Turno del jugador: " + turnCount);
    }

    /// <summary>
    /// The state guard stops the turn from ending twice, because both SpendEnergy and
    /// EndActionResolution can reach this method.
    /// </summary>
    public void EndPlayerTurn()
    {
        if (State != TurnState.PlayerTurn)
            return;

        State = TurnState.Busy;
        UpdateUI();

        // The coroutine runs immediately up to its first wait. Cards are therefore locked, the
        // state becomes EnemyTurn and any utility-mask burn is applied before the defense mask
        // conversion below.
        StartCoroutine(EnemyTurnRoutine());

        player.ResolveDefenseMaskConversion();
    }

    IEnumerator EnemyTurnRoutine()
    {
        hand.LockAllCards();

        State = TurnState.EnemyTurn;

        if (player.IsMask(Card.CardType.MascaraUtilidad))
        {
            player.ApplyBurn(2, 2);
        }

        UpdateUI();

        yield return new WaitForSeconds(2f);

        // Same formula as the intent text. turnCount has not changed since that player turn began.
        int attacks = (turnCount % 2 == 0) ? 2 : 1;

        int damage = enemy.attackDamage;

        if (attacks == 2)
            damage = Mathf.CeilToInt(enemy.attackDamage / 2f);

        yield return StartCoroutine(
            enemy.PerformAnimatedAttack(damage, attacks == 2)
        );

        yield return new WaitForSeconds(2f);

        // Stops the cycle if the enemy's attack ended the battle.
        if (gameEnded) yield break;
        StartPlayerTurn();
    }

    /// <summary>
    /// Freezes scaled time. The wait is real-time, so it still finishes while timeScale is 0,
    /// whereas scaled waits and Fade stall during the freeze.
    /// </summary>
    public IEnumerator HitStop(float duration)
    {
        Time.timeScale = 0f;
        yield return new WaitForSecondsRealtime(duration);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Energy cannot be spent outside the player's turn, even when enough remains.
    /// </summary>
    public bool CanSpendEnergy(int cost)
    {
        return State == TurnState.PlayerTurn &&
               currentEnergy >= cost;
    }

    /// <summary>
    /// Ticks burn only when stacks exist: a 0.6 s delay, a brief freeze, the burn itself, then a
    /// half-strength shake.
    /// </summary>
    IEnumerator ResolveBurnWithDelay()
    {
        if (player.BurnStacks > 0)
        {
            yield return new WaitForSeconds(0.6f);

            yield return StartCoroutine(HitStop(0.05f));

            player.ResolveBurn();

            ShakeCamera(0.5f);
        }
    }

    /// <summary>
    /// Does not check affordability, which CanSpendEnergy covers. Reaching zero or below ends the
    /// turn unless an action is resolving.
    /// </summary>
    public void SpendEnergy(int cost)
    {
        currentEnergy -= cost;
        UpdateUI();

        if (currentEnergy <= 0 && !isResolvingAction)
        {
            EndPlayerTurn();
        }
    }

    /// <summary>
    /// Each binding is null-checked, so a scene can leave any label unassigned.
    /// </summary>
    public void UpdateUI()
    {
        if (player.textHealth != null)
            player.textHealth.text =
                $"{player.health} / {player.maxHealth}";

        if (enemy.textHealth != null)
            enemy.textHealth.text =
                $"{enemy.health} / {enemy.maxHealth}";

        if (player.shieldAmount != null)
            player.shieldAmount.text = $"{player.shield}";

        if (energyText != null)
            energyText.text =
                $"{currentEnergy}";

        // Busy shows an empty label and the enemy turn shows dots.
        if (turnText != null)
            turnText.text =
                State == TurnState.PlayerTurn
                ? "Tu turno"
                : State == TurnState.EnemyTurn
                ? "........"
                : "";

        if (turnUI != null)
        {
            turnUI.color =
                State == TurnState.PlayerTurn
                ? Color.white
                : State == TurnState.EnemyTurn
                ? Color.red
                : Color.white;
        }

        if (BurnUI != null)
        {
            if (player.BurnStacks > 0)
            {
                BurnUI.SetActive(true);

                // Shows stacks and remaining turns, such as 2 x 3.
                TMP_Text text=BurnUI.GetComponentInChildren<TMP_Text>();
                text.text = $"{player.BurnStacks} x {player.BurnTurns}";
            }
            else
            {
                BurnUI.SetActive(false);
            }
        }

        if (DañoRelejoEnemyUI != null)
        {
            if (player.PendingShieldConversion > 0)
            {
                // Toggles the label's parent object rather than the label itself.
                DañoRelejoEnemyUI.transform.parent.gameObject.SetActive(true);
                DañoRelejoEnemyUI.text =
                    $"{player.PendingShieldConversion}";
            }
            else
            {
                DañoRelejoEnemyUI.transform.parent.gameObject.SetActive(false);
            }
        }

        if (PlusDañoJugadorUI != null && PlusDañoEnemyUI != null)
        {
            // Both damage-bonus markers follow whether the attack mask is worn.
            bool active =
                player.IsMask(Card.CardType.MascaraAtaque);

            PlusDañoJugadorUI.SetActive(active);
            PlusDañoEnemyUI.SetActive(active);
        }
    }
}
