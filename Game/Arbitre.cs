using UnityEngine;

/// <summary>Settles melee exchanges between units.</summary>
public class Arbitre
{
	/// <summary>
	/// The damage of one blow: a roll from 1 to the attacker's pv, doubled when critique. The
	/// caller compares it with the defender's pv to see whether the guard breaks.
	/// </summary>
	public static int Dommage(Brixtron attaquant, Brixtron defenseur, bool critique)
	{
		int coup = Random.Range(1, attaquant.aptitudes.pv + 1);
		return critique ? 2 * coup : coup;
	}
}
