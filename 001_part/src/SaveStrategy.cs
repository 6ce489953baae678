using System;

/// <summary>
/// The SaveStrategy category's default strategy.
/// </summary>
public class SaveStrategy : Strategy
{
	public static new Type GetCategorie()
	{
		return typeof(SaveStrategy);
	}
}
