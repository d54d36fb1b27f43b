/// <summary>
/// Bundle of player, enemy and hand references passed to card OnPlay.
/// </summary>
public class GameContext
{
    public Player player;
    public Enemy enemy;
    public HandManager hand;
}
