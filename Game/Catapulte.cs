using UnityEngine;

/// <summary>
/// A catapult: a unit loads it (Armer) with a carried block or rock, a pilot drives it from the
/// cell behind it, it turns toward its aim (Viser, Rotation) and throws its load (Declancher).
/// The CombatStrategy, when there is one, allows or forbids each of these.
/// </summary>
public class Catapulte : ObjetDynamique
{
	const float angleTir = Mathf.PI / 4;
	static readonly Vector3 godet = new Vector3(0, 1, -1);

	public int index, dir;
	public GameObject boulet, pilote;
	public Groupe groupe;
	public Vector3 visee;

	public static Catapulte Nouvelle(int index, int dir)
	{
		var objet = (GameObject)Instantiate(Resources.Load("Prefabs/ObjetsDynamiques/Catapulte/Catapulte"), Voxel.GetVecteur(index), Calcule.ConfigToRotation(Calcule.FaceIndexToConfig(dir + 1)));
		var catapulte = objet.AddComponent<Catapulte>();
		catapulte.index = index;
		catapulte.dir = dir;
		catapulte.groupe = Groupe.Nouveau("Catapulte");
		return catapulte;
	}

	public override void Start()
	{
		Placer(index, dir, true);
		base.Start();
	}

	static CombatStrategy Regles()
	{
		Neo.strategies.TryGetValue(typeof(CombatStrategy), out Strategy regles);
		return regles as CombatStrategy;
	}

	public bool PeutArmer()
	{
		return boulet == null && (Regles() == null || Regles().CanLoadCatapult());
	}

	public bool PeutDesarmer()
	{
		return boulet != null && (Regles() == null || Regles().CanLoadCatapult());
	}

	/// <summary>Puts the load in the bucket; null empties it (the unit took the load).</summary>
	public void Armer(GameObject projectile)
	{
		boulet = projectile;
		if (projectile == null) return;
		projectile.transform.parent = transform;
		projectile.transform.localPosition = godet;
	}

	/// <summary>The cell behind the catapult, where its pilot stands.</summary>
	public int GetPositionPilotage()
	{
		return index - Calcule.FaceIndexToScalaire(dir + 1);
	}

	public void Piloter(GameObject pilote)
	{
		if (Regles() == null || Regles().CanOperateCatapult()) this.pilote = pilote;
	}

	public void Viser(Vector3 cible)
	{
		if (Regles() == null || Regles().CanAimCatapult()) visee = cible;
	}

	/// <summary>Turns at most 5 degrees toward the cell; true once facing it.</summary>
	public bool Rotation(int cible)
	{
		Vector3 ecart = Voxel.GetVecteur(cible) - transform.position;
		ecart.y = 0;
		if (Vector3.Angle(transform.forward, ecart) < 1) return true;
		transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, ecart, 5 * Mathf.Deg2Rad, 0));
		return false;
	}

	/// <summary>Throws the load at 45 degrees so that it lands on the aimed point.</summary>
	public void Declancher()
	{
		if (boulet == null || Regles() != null && !Regles().CanFireCatapult()) return;
		GameObject projectile = boulet;
		boulet = null;
		Neo.PrendCetteMerde(projectile);
		Vector3 ecart = visee - projectile.transform.position;
		float force = Projectile.CalculerForce(angleTir, new Vector2(ecart.x, ecart.z).magnitude, ecart.y);
		Projectile.Lancer(projectile, Projectile.CalculerArc(ecart, force, angleTir));
	}
}
