/// <summary>
/// Values of the navigator's options: OptionAcces says when a route has reached its target (DESSUS:
/// standing on it, PLACABLE: close enough to act on it); OptionChoix says what to do when the
/// target cannot be reached (INEXACTE: stop at the nearest cell, TROUVER_MUR: stop at the nearest
/// cell and choose a solid voxel there that bars the way).
/// </summary>
public static class TouchOption
{
	public const int DESSUS = 1;
	public const int PLACABLE = 2;
	public const int INEXACTE = 1;
	public const int TROUVER_MUR = 2;
}
