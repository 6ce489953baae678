/// <summary>
/// The taskbar's tool buttons. OutilActif is the id of the tool in hand: a block tool (see
/// Outil.isBloc) or 4, the default tool (no block) that groups also start with.
/// </summary>
public class BoutonOutil
{
	public static int OutilActif = 4;
}
