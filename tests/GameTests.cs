/*
 * Exercises the card battle end to end: each test builds the example's scenes through
 * Program.Start, advances time with Engine.Step or Program.RunUntilIdle, and plays cards by
 * dragging them, then checks health, energy, text and sprites. Battle seeds Random and opens scene
 * 1, returning the TurnManager singleton that the other helpers and assertions read. Play rewrites
 * a hand card to a named deck asset before dragging it, and Output captures console warnings.
 * Tests share static state such as Console.Out, Random, TurnManager.Instance and the engine's
 * object list, which is why the assembly attribute turns off parallel test runs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.VFX;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's jobs, run in the example's scenes with stepped frames and card drags.
/// </summary>
public class GameTests
{
    static TurnManager Battle(int seed = 1)
    {
        // Seeding before Program.Start fixes every Random draw made while the scene is built, so a
        // given seed gives the same battle on each run.
        Random.InitState(seed);
        Program.Start(1);
        return TurnManager.Instance;
    }

    /// <summary>
    /// Makes the first card of the hand the deck's card of that asset name, then drags it onto the
    /// play area.
    /// </summary>
    static GameObject Play(string asset)
    {
        // Overwriting the first hand card instead of searching for a matching one keeps these
        // tests independent of which cards the seed drew.
        GameObject card = TurnManager.Instance.hand.cardsInHand[0];
        CardDisplay display = card.GetComponent<CardDisplay>();
        display.cardData = TurnManager.Instance.deck.allCards.First(c => c.name == asset);
        // The face is refreshed so the card shows the new data before it is dragged.
        display.UpdatedCardDisplay();
        // A 200-unit drag plays the card here, whereas the refused-drag test expects a 100-unit
        // drag to leave the card in its slot.
        Program.Drag(1, 200f);
        return card;
    }

    static string Output(System.Action action)
    {
        // Console.Out is swapped for a StringWriter and put back in finally, so a throwing action
        // does not leave later tests writing into this buffer.
        var writer = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(writer);
        try { action(); }
        finally { System.Console.SetOut(console); }
        return writer.ToString();
    }

    [Fact]
    public void MenuFadesInAndLoadsTheBattleOnlyForAValidIndex()
    {
        Program.Start(0);
        LoadScene loader = Object.FindAnyObjectByType<LoadScene>();
        Assert.False(loader.panel.gameObject.activeSelf);

        // Index 7 is past the scene list, so the call only prints the warning: after running to
        // idle there is still no battle and the fade panel never turned on.
        Assert.Contains("Warning: Scene index 7 no es válido.", Output(() => loader.LoadSceneByIndex(7)));
        Program.RunUntilIdle();
        Assert.Null(Object.FindAnyObjectByType<TurnManager>());
        Assert.False(loader.panel.gameObject.activeSelf);

        loader.LoadSceneByIndex(1);
        // LoadScene only swaps at the end of a frame, so frames must run before the TurnManager
        // can be found.
        Program.RunUntilIdle();
        Assert.NotNull(Object.FindAnyObjectByType<TurnManager>());
    }

    [Fact]
    public void BattleOpensWithSixCardsTwoOfThemMasksAndTurnZero()
    {
        // Ten seeds check that the six-card opening hand always holds exactly two masks, whatever
        // the draw.
        for (int seed = 0; seed < 10; seed++)
        {
            TurnManager turns = Battle(seed);
            var hand = turns.hand.cardsInHand;
            Assert.Equal(6, hand.Count);
            Assert.Equal(2, hand.Count(c => c.GetComponent<CardDisplay>().cardData is MaskCard));
        }
        TurnManager turn = Battle();
        Assert.Equal(10, turn.deck.allCards.Count);
        // The leftmost of six fanned cards is tilted -12.5 degrees; with five cards the attack
        // test below expects -10.
        Assert.Equal(-12.5f, turn.hand.cardsInHand[0].transform.localRotation.eulerAngles.z);
        Assert.False(turn.uiShake.panel.gameObject.activeSelf);
        Assert.Equal(TurnManager.TurnState.PlayerTurn, turn.State);
        Assert.Equal("3", turn.energyText.text);
        Assert.Equal("30 / 30", turn.player.textHealth.text);
        Assert.Equal("50 / 50", turn.enemy.textHealth.text);
        Assert.Equal("0", turn.player.shieldAmount.text);
        Assert.Equal("Atacará 2 veces por 3 de daño", turn.enemyIntentText.text);

        // Reloading the battle and stepping two frames builds a fresh TurnManager; a 600-unit drag
        // in it must leave its energy at 3.
        SceneManager.LoadScene(1);
        Engine.Step(Program.FrameTime);
        Engine.Step(Program.FrameTime);
        Program.Drag(1, 600f);
        Assert.Equal(3, TurnManager.Instance.currentEnergy);
    }

    [Fact]
    public void CardFacesShowNameCostColourAndTypeArtAndMasksHideTheIcon()
    {
        foreach (GameObject card in Battle().hand.cardsInHand)
        {
            CardDisplay display = card.GetComponent<CardDisplay>();
            Card data = display.cardData;
            bool mask = data is MaskCard;
            Assert.Equal(data.cardName, display.nameText.text);
            Assert.Equal(data.cardText, display.cardText.text);
            Assert.Equal(data.energyCost.ToString(), display.energyCostText.text);
            Color[] colours = { display.ataqueColor, display.defensaColor, display.utilidadColor, display.mascaraColor };
            // The colour is picked by the integer value of the first damage type, so this array
            // must follow that enum's order: attack, defence, utility, mask.
            Assert.Equal(colours[(int)data.damageType[0]], display.cardImage.color);
            Assert.Equal("Arte" + data.cardType[0], display.spriteImage.sprite.name);
            Assert.Equal(!mask, display.typeIconImage.gameObject.activeSelf);
            Assert.Equal(!mask, display.cardTextImage.gameObject.activeSelf);
            if (!mask) Assert.Equal("Icono" + data.cardType[0], display.typeIconImage.sprite.name);
        }
    }

    [Fact]
    public void AttackCardHitsTheEnemySpendsEnergyAndFadesOut()
    {
        TurnManager turns = Battle();
        GameObject card = Play("Zarpazo");
        // Zarpazo deals 4 (50 to 46) and costs 1 energy (3 to 2); the card leaves the hand at once
        // and is destroyed only after its fade.
        Assert.Equal(46, turns.enemy.health);
        Assert.Equal(2, turns.currentEnergy);
        Assert.Equal("OnPlay", turns.player.visualEffectAttack.lastEvent);
        Assert.Same(turns.player.audioClipHit, turns.player.audioSource.lastPlayed);
        Assert.DoesNotContain(card, turns.hand.cardsInHand);

        Program.RunUntilIdle();
        Assert.Equal(0f, card.GetComponent<CanvasGroup>().alpha);
        Assert.DoesNotContain(card, Engine.Objects);
        Assert.Equal(-10f, turns.hand.cardsInHand[0].transform.localRotation.eulerAngles.z);
    }

    [Fact]
    public void AttackMaskAddsThreeToAttacksAndTwoToDamageTakenAfterTheShield()
    {
        TurnManager turns = Battle();
        Play("MascaraFuria");
        Program.RunUntilIdle();
        Play("Zarpazo");
        // With the attack mask on, Zarpazo deals 4 + 3 = 7, so 50 drops to 43.
        Assert.Equal(43, turns.enemy.health);

        Play("Guardia");
        // Guardia gives 4 shield; of 5 damage, 4 goes to the shield and the remaining 1 plus the
        // mask's 2 reach health, so 30 drops to 27.
        turns.player.TakeDamage(5);
        Assert.Equal(0, turns.player.shield);
        Assert.Equal(27, turns.player.health);
    }

    [Fact]
    public void DefenseCardGivesShieldWithItsSound()
    {
        TurnManager turns = Battle();
        Play("Guardia");
        Assert.Equal(4, turns.player.shield);
        Assert.Equal("4", turns.player.shieldAmount.text);
        Assert.Equal("Escudo", AudioManager.Instance.sfxSource.lastPlayed.name);
    }

    [Fact]
    public void DefenseMaskAddsOneAndReflectsUpToThreeShieldNextTurnOnce()
    {
        TurnManager turns = Battle();
        Play("MascaraPiedra");
        Program.RunUntilIdle();
        Play("Muro");
        // With the defence mask, 3 of the shield is held for conversion; on the next enemy turn
        // the enemy loses those 3 (50 to 47), and after one more turn it is still 47, so the
        // reflection happens only once.
        Assert.Equal(3, turns.player.PendingShieldConversion);
        Assert.Equal(5, turns.player.shield);

        Program.RunUntilIdle();
        Assert.Equal(47, turns.enemy.health);
        Assert.Equal(0, turns.player.PendingShieldConversion);
        Assert.Equal(29, turns.player.health);

        turns.EndPlayerTurn();
        Program.RunUntilIdle();
        Assert.Equal(47, turns.enemy.health);
    }

    [Fact]
    public void UtilityCardHealsUpToMaxHealthWithItsSound()
    {
        TurnManager turns = Battle();
        turns.player.health = 20;
        Play("Descanso");
        // Descanso heals 9 (20 to 29); Hierbas would go past 30, so health is capped at the
        // maximum.
        Assert.Equal(29, turns.player.health);
        Assert.Equal("Curacion", AudioManager.Instance.sfxSource.lastPlayed.name);
        Play("Hierbas");
        Assert.Equal(30, turns.player.health);
    }

    [Fact]
    public void UtilityMaskDoublesTheFirstHealOfATurnAndBurnsAtTheEnemyTurn()
    {
        TurnManager turns = Battle();
        Play("MascaraBosque");
        Program.RunUntilIdle();
        turns.player.health = 10;
        Play("Hierbas");
        // The utility mask doubles only the first heal of the turn: Hierbas gives 10, then 5.
        Assert.Equal(20, turns.player.health);
        Play("Hierbas");
        Assert.Equal(25, turns.player.health);

        Program.RunUntilIdle();
        // The enemy's two hits of 3 land first, then the mask's burn deals 2, leaving one burn
        // turn.
        Assert.Equal(25 - 3 - 3 - 2, turns.player.health);
        Assert.Equal(1, turns.player.BurnTurns);
    }

    [Fact]
    public void BurnStacksAddTakesTheLongerTurnsAndClearsWhenTheyRunOut()
    {
        Player player = Battle().player;
        player.ApplyBurn(2, 3);
        player.ApplyBurn(1, 2);
        // Stacks add (2 + 1 = 3) while turns take the longer of 3 and 2; three resolves deal 3
        // each (30 to 21), and the fourth finds the turns run out and clears the stacks.
        Assert.Equal(3, player.BurnStacks);
        Assert.Equal(3, player.BurnTurns);
        for (int i = 0; i < 4; i++) player.ResolveBurn();
        Assert.Equal(21, player.health);
        Assert.Equal(0, player.BurnStacks);
    }

    [Fact]
    public void MaskCardEquipsAtOnceChangesTheHeroAtTheFlashAndEndsTheTurnAfterTheCutscene()
    {
        TurnManager turns = Battle();
        // With energy 1 the mask uses the last point, so the turn ends on its own once the
        // cutscene is over.
        turns.currentEnergy = 1;
        Play("MascaraFuria");
        Assert.Equal("MascaraFuria", turns.player.currentMask.name);
        Assert.Equal("Normal", turns.player.playerImage.material.name);

        // Frames are stepped until the material changes, with a 600-frame cap so the test cannot
        // loop forever; the hero only changes at the flash and the turn is still the player's.
        for (int frame = 0; frame < 600 && turns.player.playerImage.material.name == "Normal"; frame++)
            Engine.Step(Program.FrameTime);
        Assert.Equal("ContornoAtaque", turns.player.playerImage.material.name);
        Assert.Equal("WolfAttack_0", turns.player.playerImage.sprite.name);
        Assert.True(turns.player.maskCutsceneController.flashImage.gameObject.activeSelf);
        Assert.Equal(TurnManager.TurnState.PlayerTurn, turns.State);

        Program.RunUntilIdle();
        // In the enemy turn each of the two 3-point hits gets the attack mask's 2 extra, so 30
        // drops by 5 twice.
        Assert.Equal(30 - 5 - 5, turns.player.health);
    }

    [Fact]
    public void RefusedAndShortDragsGoBackAndLockedCardsDoNotMove()
    {
        TurnManager turns = Battle();
        turns.currentEnergy = 1;
        // With energy 1 Mordisco is refused, so the card, energy and enemy health are all
        // unchanged.
        GameObject card = Play("Mordisco");
        Assert.Contains(card, turns.hand.cardsInHand);
        Assert.Equal(1, turns.currentEnergy);
        Assert.Equal(50, turns.enemy.health);
        Vector3 slot = card.transform.localPosition;

        Program.Drag(1, 100f);
        Assert.Equal(slot, card.transform.localPosition);
        Assert.Contains(card, turns.hand.cardsInHand);

        turns.EndPlayerTurn();
        Program.Drag(1, 200f);
        Assert.Equal(slot, card.transform.localPosition);
        // Unlocking one card's input during the enemy turn still does not let it be played.
        card.GetComponent<CardMovement>().UnlockInput();
        Program.Drag(1, 200f);
        Assert.Equal(slot, card.transform.localPosition);
        Assert.Contains(card, turns.hand.cardsInHand);
        Assert.Equal(1, turns.currentEnergy);
    }

    [Fact]
    public void TurnLoopAttacksAsShownRefillsTheHandAndAlternatesTheIntent()
    {
        TurnManager turns = Battle();
        Play("Zarpazo");
        Play("Zarpazo");
        Play("Zarpazo");
        // Spending all 3 energy hands the turn to the enemy without calling EndPlayerTurn.
        Assert.Equal(TurnManager.TurnState.EnemyTurn, turns.State);

        Program.RunUntilIdle();
        // The enemy's 2 hits of 3 take 30 to 24, after which the hand refills to six, energy
        // resets to 3 and the intent switches to one hit of 5.
        Assert.Equal(24, turns.player.health);
        Assert.Equal(6, turns.hand.cardsInHand.Count);
        Assert.Equal(3, turns.currentEnergy);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Atacará 1 vez por 5 de daño", turns.enemyIntentText.text);
        Play("Guardia");
        turns.EndPlayerTurn();
        Program.RunUntilIdle();
        // Guardia's 4 shield absorbs 4 of the 5, so health goes from 24 to 23.
        Assert.Equal(23, turns.player.health);
        Assert.Equal("Atacará 2 veces por 3 de daño", turns.enemyIntentText.text);
        Assert.Equal(TurnManager.TurnState.PlayerTurn, turns.State);
    }

    [Fact]
    public void BattleEndsOnGanasteOrPerdisteOnceAndStaysLocked()
    {
        TurnManager turns = Battle();
        // At 4 health one Zarpazo ends the battle as a win.
        turns.enemy.health = 4;
        Play("Zarpazo");
        Program.RunUntilIdle();
        Assert.Equal("GANASTE", turns.resultText.text);
        Assert.Same(turns.winSprite, turns.resultImage.sprite);
        Assert.Same(turns.musicEnd, turns.music.lastPlayed);
        Assert.True(turns.container.activeSelf);

        turns = Battle();
        Play("MascaraPiedra");
        Program.RunUntilIdle();
        Play("Guardia");
        // Two hits of 3 against the 5 shield leave 1 damage, enough to kill the player at 1
        // health.
        turns.player.health = 1;
        turns.EndPlayerTurn();
        Program.RunUntilIdle();
        Assert.Equal(50, turns.enemy.health);
        // A late enemy-defeat call must not turn the loss into a win, and the Busy state keeps the
        // remaining four cards from being played.
        turns.OnEnemyDefeatedFinalHit();
        Program.RunUntilIdle();
        Assert.Equal("PERDISTE", turns.resultText.text);
        Assert.Same(turns.loseSprite, turns.resultImage.sprite);
        Assert.Equal(TurnManager.TurnState.Busy, turns.State);
        Program.Drag(1, 200f);
        Assert.Equal(4, turns.hand.cardsInHand.Count);
    }

    [Fact]
    public void SpriteAnimationsPlaySortedFramesAtTheirFpsAndLoop()
    {
        TurnManager turns = Battle();
        turns.player.spriteAnimator.ChangeIdle(SpriteSequenceAnimator.WolfIdleState.Normal);
        turns.enemy.enemyImage.GetComponent<SpriteSequenceAnimatorEnemy>().ChangeState("Idle");
        foreach (int frame in new[] { 1, 2, 0 })
        {
            // Each 1/12 s step advances both animators by one sprite, so the test takes them to
            // run at 12 fps; after frame 2 the three-frame sequence wraps back to 0.
            Engine.Step(1f / 12f);
            Assert.Equal("WolfNormal_" + frame, turns.player.playerImage.sprite.name);
            Assert.Equal("EnemyIdle_" + frame, turns.enemy.enemyImage.sprite.name);
        }
    }

    [Fact]
    public void PlayEffectSendsItsEventPlaysWithoutOneAndWarnsWithoutEffect()
    {
        // The effect is built on a bare GameObject with no scene, so only PlayEffect's own logic
        // is exercised.
        PlayEffect effect = new GameObject("Efecto").AddComponent<PlayEffect>();
        effect.visualEffect = effect.gameObject.AddComponent<VisualEffect>();
        effect.eventName = "Golpe";
        effect.PlayVFX();
        Assert.Equal("Golpe", effect.visualEffect.lastEvent);
        // An empty event name falls back to Play, which sends OnPlay.
        effect.eventName = "";
        effect.PlayVFX();
        Assert.Equal("OnPlay", effect.visualEffect.lastEvent);
        effect.visualEffect = null;
        Assert.Contains("Warning: No hay VisualEffect asignado.", Output(effect.PlayVFX));
    }
}
