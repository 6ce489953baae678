/*
 * Configures and starts survival. Instantiate adds a SurvivalMode component to Neo's object and
 * overwrites the inherited tuning. Start makes it Neo's game mode, sends a Survival message,
 * registers the survival strategies and then the defaults.
 */
using UnityEngine;
using System.Collections;
using System;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
[Serializable]
public class SurvivalMode: GameMode 
{
	
	public static new GameMode Instantiate()
	{
		float wallResistence = 2.5f;
		Architecte.logger.Info ("SurvivalMode.Instantiate() SurvivalMode to be created");
		GameMode gameMode = (SurvivalMode)Neo.instance.gameObject.AddComponent(typeof(SurvivalMode));
		
		gameMode.rockGenerationFactor = 0;
		gameMode.deathRockGenerationFactor = 0.5f;
		// The cast truncates, so 2.5f becomes a wall resistance of 2.
		gameMode.wallResistence = (int)wallResistence;
		gameMode.roundLength = 600;
		gameMode.firstRoundLength = 900;
		gameMode.enemeyIncreasePerRound = 3;
		gameMode.energyRefundForBricktronSoul = 0.5f;
		gameMode.energyRefundForCorruptronSoul = 0.25f;
		
		gameMode.BricktronCostIncreasePerSpawn = 1;
		
		return gameMode;
	}
	
	/// <summary>
	/// Does not call base.Start, so the strategies array keeps its value and no Sandbox message is
	/// sent.
	/// </summary>
	public override void Start()
	{
		Neo.gameMode = this;
		RelaisData.AddMessage(Architecte.garsQuiFaitLeSon,"MessageGenerique",
			new Hashtable {
				{"Msg_Nom", "Survival"},
				{"Msg_Emetteur",Camera.main.gameObject}});
		Neo.AddStrategyIfMissing(typeof(SpawnSurvival));
		Neo.AddStrategyIfMissing(typeof(BuildCreusePas));
		Neo.AddStrategyIfMissing(typeof(LoadStrategy));
		Neo.AddStrategyIfMissing(typeof(SurvivalRound));
		Neo.AddStrategyIfMissing(typeof(EnemySiege));
		Neo.AddStrategyIfMissing(typeof(SurvivalGameplay));
		Neo.AddStrategyIfMissing(typeof(LoseStrategy));
		RemplireStrategieParDefaut();
	}
}
