/*
 * On Awake, publishes itself as the static instance and bundles the assigned player, enemy and
 * hand into the GameContext passed to cards when played.
 */
using UnityEngine;

public class BattleManager : MonoBehaviour
{
    public Player player;
    public Enemy enemy;
    public HandManager hand;

    public static BattleManager Instance;

    public GameContext Context { get; private set; }

    void Awake()
    {
        Instance = this;

        Context = new GameContext
        {
            player = player,
            enemy = enemy,
            hand = hand
        };
    }
}
