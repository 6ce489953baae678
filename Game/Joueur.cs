using System.Collections.Generic;

/// <summary>
/// A player (AIGlobal.joueur): the ghost blocks it planned, and what the entities it owns carry,
/// as told to the other players (view id → mode, material or kind, quantity or object id).
/// </summary>
public class Joueur
{
	public UnityScript.Lang.Array cubeFantome = new UnityScript.Lang.Array();
	public Dictionary<int, int[]> equipements = new Dictionary<int, int[]>();

	public void EquipEntity(int viewID, int mode, int a, int b)
	{
		equipements[viewID] = new int[] { mode, a, b };
	}

	public void UnequipEntity(int viewID, int a, int b)
	{
		equipements.Remove(viewID);
	}
}
