using UnityEngine;
using System;

/// <summary>
/// The round clock: the first round comes firstRoundLength seconds after the start, then one every
/// roundLength seconds, numberOfRounds in all (the game mode's settings). Each round is signalled
/// as "OnRound" while number still counts the rounds before it.
/// </summary>
public class RoundStrategy : Strategy
{
	public int number;
	float debut;

	public static new Type GetCategorie()
	{
		return typeof(RoundStrategy);
	}

	public override void Start()
	{
		base.Start();
		debut = Time.time;
	}

	public virtual void Update()
	{
		GameMode mode = Neo.gameMode;
		if (number >= mode.numberOfRounds || Time.time - debut < (number == 0 ? mode.firstRoundLength : mode.roundLength)) return;
		debut = Time.time;
		Neo.Signal("OnRound");
		number++;
	}
}
