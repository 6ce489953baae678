using UnityEngine;
using System;
using Newtonsoft.Json;

/// <summary>
/// The arena: the corners copied and turned for each player (ArenaLoad), no crystal feeding
/// (ArenaGameplay), rounds switching between building and combat (ArenaRound), catapults that fire
/// only in combat (ArenaCombat); the defaults fill the other categories.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
[Serializable]
public class ArenaMode : GameMode
{
	public static new GameMode Instantiate()
	{
		GameMode gameMode = (ArenaMode)Neo.instance.gameObject.AddComponent(typeof(ArenaMode));
		// Registered at once: the boot starts reading the level before the mode's Start runs.
		ArenaLoad.Instantiate();
		ArenaGameplay.Instantiate();
		SetMode(typeof(ArenaRound));
		ArenaCombat.Instantiate();
		return gameMode;
	}

	public override void Start()
	{
		Neo.gameMode = this;
		RemplireStrategieParDefaut();
	}
}
