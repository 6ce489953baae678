using System;
using UnityEngine;

[Serializable]
public class CombatStrategy : Strategy
{
	/// <summary>
	/// Static and hidden with new, so callers get this category only by naming CombatStrategy.
	/// </summary>
	public static new Type GetCategorie()
	{ 
		return typeof(CombatStrategy); 
	}

	/***
	 * Instantiates the CombatStrategy
	 * Instatiates the CombatStrategy instance, registers the strategy with Neo
	 * and returns the instance of the created CombatStrategy
	 * @return the instance of the CombatStrategy created
	 */
	public static new CombatStrategy Instantiate(){
		return (CombatStrategy) Neo.AddStrategy(typeof(CombatStrategy));
	}
	
	/***
	 * Can operate the catapult, this strategy allows the player to use the various catapult control
	 * commands
	 * @return returns true if the various catapult modification command are permitted
	 */
	public virtual bool CanOperateCatapult()
	{
		// Default for all four checks is true, so a mode without its own combat rules never blocks
		// the catapult.
		return true;
	}

	/***
	 * Can load the catapult, this strategy allows the player to load the catapult with material
	 * @return returns true if the catapult can be loaded with material
	 */
	public virtual bool CanLoadCatapult()
	{
		return true;
	}
	
	/***
	 * Can aim the catapult, this strategy allows the player to aim the catapult up and down
	 * @return returns true if the catapult can be aimed by a the player
	 */	
	public virtual bool CanAimCatapult()
	{
		return true;
	}
	
	/***
	 * Can fire the catapult, this strategy allows the player to fire the catapult at the enemy
	 * @return returns true if the player can fire the catapult weapons at the enemy
	 */
	public virtual bool CanFireCatapult()
	{
		return true;
	}
}
