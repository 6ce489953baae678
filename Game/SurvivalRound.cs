/// <summary>
/// Survival's rounds: the default round clock, with the survival mode's lengths.
/// </summary>
public class SurvivalRound : RoundStrategy
{
}
