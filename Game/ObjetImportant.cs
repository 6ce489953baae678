using UnityEngine;

/// <summary>
/// An object the enemy must know of (a crystal...): on its start it is announced to the enemy
/// strategy, which tells it apart by its tag.
/// </summary>
public class ObjetImportant : GameComponent
{
	public override void Start()
	{
		Strategy ennemi;
		if (Neo.strategies.TryGetValue(typeof(EnemyStrategy), out ennemi))
			((EnemyStrategy)ennemi).ObjetImportant_Spawn(this);
	}
}
