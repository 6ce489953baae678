/// <summary>
/// Survival's end of game (the game can be lost), in the EndStrategy category.
/// </summary>
public class LoseStrategy : EndStrategy
{
}
