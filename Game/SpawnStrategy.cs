using System;

/// <summary>
/// The SpawnStrategy category's default strategy.
/// </summary>
public class SpawnStrategy : Strategy
{
	public static new Type GetCategorie()
	{
		return typeof(SpawnStrategy);
	}
}
