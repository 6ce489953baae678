using System;
using System.Collections.Generic;

/// <summary>
/// The extra links leaving one cell.
/// </summary>
[Serializable]
public class EnsembleQuatuor : List<Quatuor>
{
	/// <summary>
	/// Removes the links made by an object on one of the given cells (sorted ascending).
	/// </summary>
	public void RemoveLinksBy(int[] cases)
	{
		RemoveAll(q => Array.BinarySearch(cases, q.d) >= 0);
	}
}
