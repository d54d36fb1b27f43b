// The start, doing the host's part of the engine: it loads scene 0 as Unity starts the first scene
// of the build list, then reads a command, steps frames of simulated time until no coroutine runs
// and prints what the screen shows.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
    public const float FrameTime = 1f / 60f;
    const int MaxFrames = 60 * 120;

    static void Main()
    {
        Start(0);
        PrintScreen();
        string line;
        while ((line = System.Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length != 2 || !int.TryParse(words[1], out int n) || (words[0] != "scene" && words[0] != "play"))
            {
                System.Console.WriteLine("Comandos: scene N, play N, quit");
                continue;
            }
            if (words[0] == "scene")
                Object.FindAnyObjectByType<LoadScene>().LoadSceneByIndex(n);
            else
                Drag(n, 200f);
            RunUntilIdle();
            PrintScreen();
        }
    }

    public static void Start(int scene)
    {
        SceneManager.scenes = new List<System.Action> { Scenes.Menu, Scenes.Battle };
        SceneManager.LoadScene(scene);
        RunUntilIdle();
    }

    public static void RunUntilIdle()
    {
        int frames = 0;
        do
        {
            Engine.Step(FrameTime);
        }
        while (Engine.Busy && ++frames < MaxFrames);
    }

    /// <summary>
    /// Presses the n-th card of the hand, drags it up by height and releases it, as the event
    /// system would.
    /// </summary>
    public static void Drag(int n, float height)
    {
        HandManager hand = Object.FindAnyObjectByType<HandManager>();
        if (hand == null || n < 1 || n > hand.cardsInHand.Count)
        {
            System.Console.WriteLine("No hay carta " + n);
            return;
        }
        var pointer = new PointerEventData { delta = new Vector2(0, height) };
        CardMovement movement = hand.cardsInHand[n - 1].GetComponent<CardMovement>();
        movement.OnPointerDown(pointer);
        movement.OnDrag(pointer);
        movement.OnPointerUp(pointer);
    }

    static void PrintScreen()
    {
        System.Console.WriteLine("----------");
        foreach (GameObject shown in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            TMP_Text text = shown.GetComponent<TMP_Text>();
            bool onCard = shown.transform.parent?.GetComponent<CardDisplay>() != null;
            if (text != null && !onCard && !string.IsNullOrEmpty(text.text))
                System.Console.WriteLine(shown.name + ": " + text.text);
        }
        HandManager hand = Object.FindAnyObjectByType<HandManager>();
        if (hand == null) return;
        System.Console.WriteLine("Mano: " + string.Join("  ", hand.cardsInHand
            .Select(card => card.GetComponent<CardDisplay>())
            .Select((display, i) => $"{i + 1}) {display.nameText.text} [{display.energyCostText.text}]")));
        BattleManager battle = BattleManager.Instance;
        System.Console.WriteLine($"Lobo: {battle.player.playerImage.sprite?.name}  Enemigo: {battle.enemy.enemyImage.sprite?.name}");
    }
}
