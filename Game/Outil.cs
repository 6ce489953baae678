/// <summary>
/// The player's tools, by id.
/// </summary>
public class Outil
{
	/// <summary>True for a tool that places a ghost block, i.e. one with a block type.</summary>
	public static bool isBloc(int outil)
	{
		return CubeFantome.GetTypeDeBloc(outil) != 0;
	}
}
