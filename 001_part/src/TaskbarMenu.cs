/// <summary>
/// The taskbar at the bottom of the game view: the tool buttons and the group buttons.
/// </summary>
public class TaskbarMenu
{
	/// <summary>Nothing is selected any more: the hand goes back to the default tool.</summary>
	public static void ToutDeSelectionner()
	{
		BoutonOutil.OutilActif = 4;
	}
}
