using UnityEngine;

/// <summary>
/// A place where enemies appear, set in the level (a doodad under Neo's object): once the level is
/// ready it is handed to the enemy strategy, which sends its waves from there (EnemySiege.OnRound).
/// </summary>
public class SpawnPoint : MonoBehaviour
{
	void OnLevelReady()
	{
		Strategy ennemi;
		if (Neo.strategies.TryGetValue(typeof(EnemyStrategy), out ennemi)) ennemi.AddSpawnPoint(transform.position);
	}
}
