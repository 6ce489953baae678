global using SpawnerCristal = CrystalSpawner;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The players' crystal (SpawnerCristal is the same class under its French name). Once a
/// second it lets the gameplay strategy feed it from the bags and barrels brought near
/// (OnCrystalFeed), or gives the strategy its parameterless turn when crystals do not feed.
/// It stores what it absorbs, and it draws the souls of the dead. The siege marks it as the crystal
/// to break.
/// </summary>
public class CrystalSpawner : ObjetImportant
{
	/// <summary>Every crystal, by instance id.</summary>
	public static Dictionary<int, CrystalSpawner> dico = new Dictionary<int, CrystalSpawner>();
	/// <summary>Enemies appear within this radius of a spawn point.</summary>
	public static float rayonSpawn = 5;

	/// <summary>Materials it absorbs (mask of Contenants.txt bits): Tron stone, the energy.</summary>
	public int cherche = 4;
	public float periode = 1;
	public Contenant stoque;
	/// <summary>The souls taken in, by name (the fireflies that bring them send "AddAme").</summary>
	public HashSet<string> ames = new HashSet<string>();
	float prochain;

	void Awake()
	{
		gameObject.tag = "Cristal";
		stoque = new Contenant(cherche, int.MaxValue);
		dico[GetInstanceID()] = this;
		Luciole.pointsAttirants.Add(this);
		// It fills its cell as that cell's obstacle: the siege's search for a wall to break toward
		// it (Defoncer) ends at it, and Briser hits it ("Dommage") until its life is gone.
		Voxel cellule = Architecte.GetVoxel(GetCases()[0]);
		cellule.check = true;
		cellule.obstacle = this;
		vie = 5;
	}

	void OnDestroy()
	{
		dico.Remove(GetInstanceID());
		Luciole.pointsAttirants.Remove(this);
	}

	void AddAme(GameObject luciole)
	{
		if (ames.Add(luciole.name)) Architecte.logger.Info("CrystalSpawner: l'ame de " + luciole.name + " absorbee");
	}

	void Update()
	{
		GameplayStrategy regles = Neo.GetGameplayStrategy();
		if (Time.time < prochain || regles == null) return;
		prochain = Time.time + periode;
		if (regles.DoesCrystalFeeds()) regles.OnCrystalFeed(this);
		else regles.OnCrystalFeed();
	}

	public int GetCherche()
	{
		return cherche;
	}

	public void ViderUnSac(Contenant sac, Brixtron qui)
	{
		sac.Transvider(stoque);
		Architecte.logger.Info("CrystalSpawner: le sac de " + qui.titNom + " absorbe, stock " + stoque.Quantite(cherche));
	}

	/// <summary>Absorbs the barrel's content and the barrel; its carrier, if any, lets it go.</summary>
	public void ViderUnBaril(BarilScript baril, Brixtron qui)
	{
		baril.stoque.Transvider(stoque);
		if (qui)
		{
			qui.sac.Retrait(Contenant.exception, qui.sac.Quantite(Contenant.exception));
			qui.sac[Contenant.exception] = null;
		}
		Architecte.RemoveComponent(baril.gameObject);
		Architecte.logger.Info("CrystalSpawner: un baril absorbe, stock " + stoque.Quantite(cherche));
	}

	/// <summary>A walkable cell near centre, where an enemy can appear.</summary>
	public static Vector3 PigerUneCase(Vector3 centre)
	{
		return Architecte.PigerUneCase(centre, rayonSpawn);
	}
}
