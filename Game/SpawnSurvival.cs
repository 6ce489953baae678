/// <summary>
/// Survival's spawn rules, in the SpawnStrategy category.
/// </summary>
public class SpawnSurvival : SpawnStrategy
{
}
