/*
 * Arena gameplay that turns crystal feeding off: DoesCrystalFeeds answers false and OnCrystalFeed
 * does nothing.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

[Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class ArenaGameplay : GameplayStrategy
{
	public ArenaGameplay ()
	{}
	public static new ArenaGameplay Instantiate()
	{
		ArenaGameplay strategy = (ArenaGameplay) Neo.instance.gameObject.AddComponent(typeof(ArenaGameplay));
		Debug.Log("AddStrategy " + typeof(ArenaGameplay) + " " + GameplayStrategy.GetCategorie());
		// Stored under the GameplayStrategy category, the key that gameplay strategies are
		// registered with.
		Neo.strategies.Add(GameplayStrategy.GetCategorie(), strategy);
		return strategy;
	}

	override
	public void OnCrystalFeed()
	{

	}
	override
	public bool DoesCrystalFeeds()
	{
		return false;
	}

}
