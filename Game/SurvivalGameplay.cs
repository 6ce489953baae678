/// <summary>
/// Survival's gameplay rules, in the GameplayStrategy category.
/// </summary>
public class SurvivalGameplay : GameplayStrategy
{
}
