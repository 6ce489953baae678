using System;

/// <summary>
/// The TerrainStrategy category's default strategy.
/// </summary>
public class TerrainStrategy : Strategy
{
	public static new Type GetCategorie()
	{
		return typeof(TerrainStrategy);
	}
}
