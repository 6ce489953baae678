/// <summary>
/// State of the mouse picking in the game view. actif: the player is in the world (no menu or
/// text field holds the input), so the camera keys work. prioriteAuxPersonnages: clicks go to the
/// units first, so selecting a build group keeps its last block tool.
/// </summary>
public class Picking
{
	public static bool actif = true;
	public static bool prioriteAuxPersonnages;
}
