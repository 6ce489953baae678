/// <summary>
/// Modes of Joueur.EquipEntity besides 0 (a material and its quantity) and 1 (an object, by its
/// view id): EquipModeType, a material and its quantity put into a container.
/// </summary>
public static class EquipMode
{
	public const int EquipModeType = 2;
}
