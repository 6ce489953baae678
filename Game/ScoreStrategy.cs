using System;

/// <summary>
/// The ScoreStrategy category's default strategy.
/// </summary>
public class ScoreStrategy : Strategy
{
	public static new Type GetCategorie()
	{
		return typeof(ScoreStrategy);
	}
}
