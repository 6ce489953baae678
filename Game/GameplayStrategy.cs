/*
 * Default gameplay rules: crystals feed, and every instruction, group and mode is accepted for any
 * Brixtron. OnCrystalFeed empties into a crystal what nearby carriers and loose barrels hold.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

[Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class GameplayStrategy : Strategy
{
	public GameplayStrategy ()
	{}
	public static GameplayStrategy Instantiate()
	{
		return (GameplayStrategy) Neo.AddStrategy(typeof(GameplayStrategy));
	}

	public static Type GetCategorie()
	{
		return typeof(GameplayStrategy);
	}

	override
	public void OnCrystalFeed(CrystalSpawner crystal) 
	{
		Architecte.logger.Debug("GameplayStrategy.OnCrystalFeed() crystal: " + crystal);
		// A Brixtron within 10 gives up its bag when the bag's content mask overlaps the crystal's
		// sought mask. Otherwise, if bit 32 is set and slot 32 holds a BarilScript, that barrel is
		// emptied. The foreach casts each hit to Brixtron, so any other type throws.
		object[] contenus = Detective.CheckSphere(Voxel.GetScalaire(crystal.transform.position), 10);
		foreach (Brixtron porteur in contenus)
		{
			if ((porteur.sac.contenu & crystal.GetCherche()) != 0)
			{
				crystal.ViderUnSac(porteur.sac, porteur);
			}
			else if ((porteur.sac.contenu & 32) != 0)
			{
				if (porteur.sac[32].GetType() == typeof(BarilScript))
				{
					BarilScript baril = (BarilScript) porteur.sac[32];
					crystal.ViderUnBaril(baril, porteur);
				}
			}
		}
		// Barrels within 20 are emptied with no carrier.
		contenus = BarilScript.detecteur.CheckSphere(Voxel.GetScalaire(crystal.transform.position), 20);
		foreach (BarilScript b in contenus)
		{
			crystal.ViderUnBaril(b, null);
		}
	}

	override
	public bool DoesCrystalFeeds()
	{
		return true;
	}

	override
	public bool AcceptInstruction(Brixtron brixtron, string instruction)
	{
		return true;
	}
	override
	public bool AcceptGroupe(Brixtron brixtron, string instruction)
	{
		return true;
	}
	override
	public bool AcceptMode(Brixtron brixtron, string instruction)
	{
		return true;
	}

}
