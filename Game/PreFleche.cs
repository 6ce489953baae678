using UnityEngine;

/// <summary>
/// An arrow queued in Projectile.flechesEnAttente: the bow's arrow model (source, cleared to
/// cancel), a unit or a point aimed at, and the angle (radians) added above the straight line.
/// onCheck hears what the shot would hit and answers whether to release it.
/// </summary>
public class PreFleche
{
	public GameObject source;
	public GameObject cible;
	public Vector3 point;
	public float angle;
	public float temps = Time.time;
	public bool verifiee;
	public System.Func<GameObject, bool> onCheck;

	public PreFleche(GameObject source, GameObject cible, float angle)
	{
		this.source = source;
		this.cible = cible;
		this.angle = angle;
	}

	public PreFleche(GameObject source, Vector3 point, float angle)
	{
		this.source = source;
		this.point = point;
		this.angle = angle;
	}
}
