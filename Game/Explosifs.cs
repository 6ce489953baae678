using UnityEngine;

/// <summary>
/// The charge of an explosive object (a barrel): Clique blows it up, emptying the cells within
/// rayon and removing the object.
/// </summary>
public class Explosifs : MonoBehaviour
{
	public float rayon = 4;

	public void Clique()
	{
		Architecte.ExplosionSimple(Voxel.GetScalaire(transform.position), rayon);
		Architecte.RemoveComponent(gameObject);
	}
}
