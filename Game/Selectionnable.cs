/// <summary>
/// Something the player can pick: ghosts and groups. Groupe also derives from IntClasse, hence an
/// interface.
/// </summary>
public interface Selectionnable
{
}
