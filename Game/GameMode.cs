/*
 * Holds a game mode's tunable numbers (round lengths, round count, costs, refunds, rock
 * generation) as JSON-serialized fields on a component. Start registers a strategy of each default
 * type with Neo if it is missing, then sends a Sandbox message. OnSave copies Neo's registered
 * strategies into the strategies array so they are saved alongside the numbers.
 */
using UnityEngine;
using System.Collections;
using System;
using Path = System.IO.Path;
using System.IO;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
[Serializable]
public class GameMode : MonoBehaviour
{
	[JsonProperty]
	public string gameVersion = "0.5";
	[JsonProperty]
	public float roundLength = 600;
	[JsonProperty]
	public float firstRoundLength = 1200;
	[JsonProperty]
	public int numberOfRounds = 4; 
	[JsonProperty]
	public int enemeyIncreasePerRound;	
	[JsonProperty]
	public int BricktronCostIncreasePerSpawn = 1;
	[JsonProperty]
	public int wallResistence = 1;
	[JsonProperty]
	public float energyRefundForBricktronSoul;
	[JsonProperty]
	public float energyRefundForCorruptronSoul;
	[JsonProperty]
	public float rockGenerationFactor = 1;
	[JsonProperty]
	public float deathRockGenerationFactor = 1;
	[JsonProperty]
	public int bonusHitPointsForDoors;	
	[JsonProperty]
	public int minimumTimeForCrystalSoulAbsorption = 60;
	[JsonProperty]
	public UnityScript.Lang.Array strategies = new UnityScript.Lang.Array();
	
	public virtual void Start()
	{
		RemplireStrategieParDefaut();
		// The array is emptied after the defaults are added; only OnSave fills it again.
		strategies = new UnityScript.Lang.Array();
		RelaisData.AddMessage(Architecte.garsQuiFaitLeSon,"MessageGenerique",
			new Hashtable {
				{"Msg_Nom", "Sandbox"},
				{"Msg_Emetteur",Camera.main.gameObject}});
	}
	
	public static GameMode Instantiate()
	{
		// The mode lives as a component on the same object as Neo.
		return (GameMode)Neo.instance.gameObject.AddComponent(typeof(GameMode));
	}
	
	public static void SetMode(Type t)
	{
		Neo.AddStrategy (t);
	}	
	
	public static void RemplireStrategieParDefaut()
	{
		Type[] lesStrategies = 
			{typeof (SpawnStrategy),
				typeof(LoadStrategy),
				typeof(BuildStrategy),
				typeof(EnemyStrategy),
				typeof(GameplayStrategy),
				typeof(RoundStrategy),
				typeof(TerrainStrategy),
				typeof(ScoreStrategy),
				typeof(EndStrategy),
				typeof(CombatStrategy),
				typeof(SaveStrategy)};
		
		foreach (Type strategie in lesStrategies)
		{
			Neo.AddStrategyIfMissing(strategie);
		}
	}
	
	public virtual void OnSave()
	{
		// Cleared first so repeated saves hold one entry per registered strategy rather than
		// piling up.
		strategies.Clear();
		
		foreach (Strategy strategy in Neo.strategies.Values)
		{
			strategies.Add(strategy);
		}
	}
}
