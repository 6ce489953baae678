using System;
using UnityEngine;

[Serializable]
public class ArenaCombat : CombatStrategy
{
	/***
	 * Instantiates the ArenaCombat
	 * Instatiates the ArenaCombat instance, registers the strategy with Neo
	 * and returns the instance of the created ArenaCombat
	 * @return the instance of the ArenaCombat created
	 */
	public static new ArenaCombat Instantiate(){
		return (ArenaCombat) Neo.AddStrategy(typeof(ArenaCombat));
	}
	
	/***
	 * Can operate the catapult, this strategy allows the player to use the various catapult control
	 * commands
	 * @return returns true if the various catapult modification command are permitted
	 */
	public override bool CanOperateCatapult()
	{
		return true;
	}

	/***
	 * Can load the catapult, this strategy allows the player to load the catapult with material
	 * @return returns true if the catapult can be loaded with material
	 */
	public override bool CanLoadCatapult()
	{
		return true;
	}
	
	/***
	 * Can aim the catapult, this strategy allows the player to aim the catapult up and down
	 * @return returns true if the catapult can be aimed by a the player
	 */	
	public override bool CanAimCatapult()
	{
		return true;
	}

	/***
	 * Can fire the catapult, only during the combat phase of the arena round
	 * @return returns true if the player can fire the catapult weapons at the enemy
	 */
	public override bool CanFireCatapult()
	{	
		// Needs the round strategy to be an ArenaRound; with any other, round is null and the next
		// line throws.
		var round = Neo.GetRoundStrategy() as ArenaRound;
		return round.currentPhase == ArenaRound.ArenaPhase.CombatPhase;
	}
}
