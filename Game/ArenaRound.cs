/// <summary>
/// Arena rounds: the round clock, each round switching between building and fighting. Catapults
/// fire only in the combat phase (ArenaCombat).
/// </summary>
public class ArenaRound : RoundStrategy
{
	public enum ArenaPhase { BuildPhase, CombatPhase }

	public ArenaPhase currentPhase = ArenaPhase.BuildPhase;

	void OnRound()
	{
		currentPhase = currentPhase == ArenaPhase.BuildPhase ? ArenaPhase.CombatPhase : ArenaPhase.BuildPhase;
	}
}
