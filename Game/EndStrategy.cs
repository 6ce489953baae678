using System;

/// <summary>
/// The EndStrategy category's default strategy.
/// </summary>
public class EndStrategy : Strategy
{
	public static new Type GetCategorie()
	{
		return typeof(EndStrategy);
	}
}
